/*
 * Shows one player entry in a ring list. SetItem picks a visual state from the player data's
 * m_state and protection, fills head icon, name and power, and starts a countdown. While
 * protected, the countdown runs to the protect end, and endProtect then switches the item to state
 * 2 and restarts it toward the occupy end. Clicking the button, wired in Start, asks the ring
 * agent for this entry's ring number.
 */
using UnityEngine;

public class UIRingNewPlayerItem : MonoBehaviour
{
    public UIItemEx m_itemState;
    public GameObject m_selfPlayerObj;
    public UILabel m_nameLable;
    public UIButton m_itemBtn;
    public UILabel m_name;
    public UILabel m_fight;
    public UILabel m_time;
    public UITimeCountDown m_timeCutDown;
    public UISprite m_icon;
    private RingNewPlayerData m_playerData;

    #region 事件
    private void OnShowPlayer()
    {
        if (m_playerData == null)
        {
            return;
        }
        NGUIManager.instance.ringNewAgent.SendGetRingInfoByNum(m_playerData.m_ringNum);
    }
    #endregion

    #region 方法
    public void SetItem(RingNewPlayerData data)
    {
        m_playerData = data;
        // Resets the self marker and name color first so a later SetItem call does not keep them
        // from earlier data.
        m_selfPlayerObj.SetActive(false);
        m_nameLable.color = Color.white;
        if (data == null)
        {
            // Null data and any m_state other than 1 or 2 both show state 3.
            m_itemState.SetState(3, false, true);
            return;
        }

        if(m_playerData.IsMe())
        {
            m_nameLable.color = Color.green;
            m_selfPlayerObj.SetActive(true);
        }
        if(m_playerData.m_state==1)
        {
            string headPic = SummonerHeadPictrue.GetHeadPictureName(m_playerData.m_playerIcon, 0);
            UIHelper.SetUISpriteTexture(m_icon, headPic);
            m_name.text = m_playerData.m_playerName;
            m_fight.text = m_playerData.m_playerFight.ToString();
            if (m_playerData.IsOnProtect())
            {
                m_timeCutDown.Init(m_playerData.m_protectEndTime, endProtect);
                m_itemState.SetState(1, false, true);
            }
            else
            {
                m_timeCutDown.Init(m_playerData.m_occupyEndTime, endNormal);
                m_itemState.SetState(2, false, true);
            }
            
        }
        else if(m_playerData.m_state==2)
        {
            string headPic = SummonerHeadPictrue.GetHeadPictureName(m_playerData.m_playerIcon, 0);
            UIHelper.SetUISpriteTexture(m_icon, headPic);
            m_name.text = m_playerData.m_playerName;
            m_fight.text = m_playerData.m_playerFight.ToString();
            // State 2 counts down to the occupy end with no callback.
            m_timeCutDown.Init(m_playerData.m_occupyEndTime);
            m_itemState.SetState(0, false, true);
        }
        else
        {
            m_itemState.SetState(3, false, true);
        }
    }
    #endregion

    private void endProtect()
    {
        // Ignores the timer when the item now holds no data, or data that is no longer in state 1.
        if (m_playerData == null || m_playerData.m_state != 1)
        {
            return;
        }
        m_itemState.SetState(2, false, true);
        m_timeCutDown.Init(m_playerData.m_occupyEndTime, endNormal);
    }

    private void endNormal()
    {

    }
    #region mono
	// Use this for initialization
	void Start ()
    {
        // The handler is registered in Start, and OnShowPlayer does nothing while no data is set.
        EventDelegate.Add(m_itemBtn.onClick, OnShowPlayer);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    #endregion
}
