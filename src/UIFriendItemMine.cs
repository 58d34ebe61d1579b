/*
 * Row for an existing friend. It shows online state and last login time, lets the player send a
 * gift, and opens a check panel with the friend's data. InitItem must run before SetData, and
 * SetCheckPanel must run before the check button is clicked, because OnCheckPlayer uses that panel
 * directly.
 */
using UnityEngine;
using System;

[Serializable]
public class UIFriendItemMine : UIFriendItemBase
{
    public UILabel m_offLineTime;
    public GameObject m_offLineObject;

    public GameObject m_giftObject;
    public GameObject m_noGiftObject;

    public UIButton m_giveGiftBtn;
    public UIButton m_checkBtn;

    //当前数据
    public FriendDataMine m_data;
    UIFriendPanelCheck m_checkPanel;

    GameObject m_go;
    public void InitItem()
    {
        m_go = gameObject;
        EventDelegate.Add(m_giveGiftBtn.onClick, OnGiveGift);
        EventDelegate.Add(m_checkBtn.onClick, OnCheckPlayer);
    }
    public void SetItemActive(bool active)
    {
        m_go.SetActive(active);
    }
    public void SetCheckPanel(UIFriendPanelCheck panel)
    {
        m_checkPanel = panel;
    }
    public void SetData(FriendDataMine data, string objName)
    {
        m_data = data;
        m_go.SetActive(true);
        m_go.name = objName;

        SetName(m_data.m_name);
        // Offline friends get a grayed head icon.
        SetFaceIcon(m_data.m_faceIcon, m_data.m_isOffLine);
        SetLevel(m_data.m_level);
        SetPrower(m_data.m_prower);
        SetVipLevel(m_data.m_vipLevel);

        m_offLineObject.SetActive(m_data.m_isOffLine);
        // Only offline friends get the last-login line, formatted from the login DateTime's ticks.
        if (m_data.m_isOffLine)
        {
            m_offLineObject.SetActive(true);
            m_offLineTime.text = StrUtil.GetStr("最后上线时间：{0}", StringUtils.TicksToStr(m_data.m_offLineDate.Ticks, 20, 1));
        }
        else
        {
            m_offLineObject.SetActive(false);
        }

        // The gift button area follows m_hasGift, which is true only for gift state 0.
        SetGiftActive(m_data.m_hasGift);
    }

    public void SetGiftActive(bool active)
    {
        m_giftObject.SetActive(active);
        m_noGiftObject.SetActive(!active);
    }

    void OnGiveGift()
    {
        // Local state changes before the request is sent, so the gift option disappears at once.
        // State 1 with m_hasGift cleared matches the parser's rule that only state 0 means a gift
        // is available.
        SetGiftActive(false);
        m_data.m_giftState = 1;
        m_data.m_hasGift = false;
        NGUIManager.instance.friendAgent.SendGiveFriendGiftReq(m_data.m_uuid);
    }
    void OnCheckPlayer()
    {
        // The whole data object is passed, not just the id.
        m_checkPanel.OpenWindow(m_data);
    }
}
