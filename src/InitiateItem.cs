/*
 * Fills one list row from an InitiateData record, and lets the row's select button flip its
 * toggle. Every widget reference is optional, and any that is missing is skipped.
 */
using UnityEngine;


public class InitiateItem : MonoBehaviour{
    [SerializeField]
    public UILabel m_lblName;                       //名称
    [SerializeField]
    public UILabel m_lblLevel;                      //等级
    [SerializeField]
    public UILabel m_lblCapacity;                   //战斗力
    [SerializeField]
    public UISprite m_sreIcon;                      //头像
    [SerializeField]
    public GameObject m_objInitiate;                //发起人标记
    [SerializeField]
    public UIToggle m_tgeInitiate;                  //选择发起人按钮
    [SerializeField]
    public UIButton m_btnSelect;                    //选择按键

    private UIPanelTeammate m_uiTeamate;
    public void init(InitiateData data, UIPanelTeammate teammate){
        if(m_lblName != null){
            m_lblName.text = data.name;
        }
        if(m_lblLevel != null){
            // For example, level 12 is shown as "Lv 12".
            m_lblLevel.text = "Lv "+data.level;
        }
        if(m_lblCapacity != null){
            m_lblCapacity.text = data.capacity.ToString();
        }
        if(m_objInitiate != null){
            m_objInitiate.SetActive(data.isInitiating);
        }
        if(m_sreIcon != null){
            // The portrait comes from heroIcon, not from the icon field.
            UIHelper.SetUISpriteTexture(m_sreIcon, data.heroIcon);
        }
        if(m_btnSelect != null){
            // EventDelegate.Set replaces any earlier handler, so calling init again on a reused
            // row does not stack click handlers.
            EventDelegate.Set(m_btnSelect.onClick, onSelectChange);
        }
        if(m_tgeInitiate != null){
            // Every init starts the row unselected, whatever state it had before.
            m_tgeInitiate.value = false;
        }
        m_uiTeamate = teammate;


        
    }
    
    /// <summary>
    /// Flips the toggle rather than setting it, so a second click clears the selection.
    /// </summary>
    void onSelectChange(){
        if(m_tgeInitiate != null){
            m_tgeInitiate.value = !m_tgeInitiate.value;
        }
    }
}
