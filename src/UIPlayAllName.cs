/*
 * Draws one title entry in the list: its icon, a state marker taken from the shared title data,
 * and a new marker. The new marker is shown once for titles the agent has queued as newly gained.
 */
using UnityEngine;

public class UIPlayAllName : MonoBehaviour 
{
    public UISpriteEx m_iconSprite;
    public UIItemEx m_nowEx;
    public GameObject m_newGo;

    private TitileNameInfo m_info;
    private UITtileNamePanelShow m_main;

    public void Init(TitileNameInfo info, UITtileNamePanelShow main)
    {
        m_info = info;
        m_main = main;
        // The info is stored before this check, so a null info leaves the previous visuals in
        // place.
        if (info == null) return;
        if (info.titleURL != null)
        {
            UIHelper.SetUISpriteAtlas(m_iconSprite, info.titleURL);
        }
        SetState();
        IsShowNew();
            
    }

    private void SetState()
    {
        int state = m_main.m_titleData.ReturnTitleState(m_info.titleId);
        
        // Title states 1, 2 and 3 map to marker states 0, 1 and 2; state 0 leaves the marker
        // unchanged.
        switch (state)
        {
            case 1:
                m_nowEx.SetState(0, true, true);
                break;
            case 2:
                m_nowEx.SetState(1, true, true);
                break;
            case 3:
                m_nowEx.SetState(2, true, true);
                break;
        }
    }

    void ChangeColor(bool isChange = false)
    {
        if (isChange)
        {
            m_iconSprite.color=new Color(0.1f,0.1f,0.1f);
        }else
        {
            m_iconSprite.color=Color.white;
        }
    }

    private void IsShowNew()
    {
        for (int i = 0; i < m_main.m_titleAgent.m_lastLockTitle.Count; i++)
        {
            if (m_info.titleId == m_main.m_titleAgent.m_lastLockTitle[i])
            {
                m_newGo.SetActive(true);
                // Removing the id means only the first entry built for it shows the marker;
                // building it again later hides the marker.
                m_main.m_titleAgent.m_lastLockTitle.RemoveAt(i);
                return;
            }
        }
        m_newGo.SetActive(false);
    }

}
