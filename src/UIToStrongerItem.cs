/*
 * Binds one entry view to a ToStrongerItem. Init fills the label and icon and greys the icon when
 * the entry is locked. Start hooks the button so a click forwards to GoToPanel.
 */
using UnityEngine;

public class UIToStrongerItem : MonoBehaviour
{
    public UIButton m_moduleBtn;
    public UISpriteEx m_moduleIcon;
    public UILabel m_moduleName;
    public GameObject m_go;

    private ToStrongerItem m_itemData;

    public UIToStrongerItem()
    {
    }

    public void Init(ToStrongerItem data, string name)
    {
        m_itemData = data;
        m_go.name = name;
        SetItemActive(true);
        m_moduleName.text = m_itemData.m_moduleName;
        UIHelper.SetUISpriteTexture(m_moduleIcon, data.m_moduleIcon, false, null);
        // Reads m_isActive as it stands at the time of the call, so RefreshState must already have
        // run. Calling Init again is how the grey look gets updated.
        if (!m_itemData.m_isActive)
        {
            m_moduleIcon.ReplaceShader = Shader.Find("Unlit/Transparent Colored Gray");
        }
        else
        {
            m_moduleIcon.ReplaceShader = null;
        }
    }

    public void SetItemActive(bool active)
    {
        m_go.SetActive(active);
    }

    private void OnOpenModule()
    {
        // Guards against clicks that arrive before Init has supplied the data.
        if (m_itemData != null)
        {
            m_itemData.GoToPanel();
        }
    }
	// Use this for initialization
	void Start () 
    {
        
        EventDelegate.Add(m_moduleBtn.onClick, OnOpenModule);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
