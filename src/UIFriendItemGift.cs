/*
 * Row for one received gift entry. Claiming first checks a limit through the friend agent, then
 * sends the claim with the friend id and the gift timestamp, then asks the owning list to remove
 * the row. InitItem must run before SetData or SetItemActive, since both use the cached
 * GameObject.
 */
using UnityEngine;
using System;

[Serializable]
public class UIFriendItemGift : UIFriendItemBase
{
    public GameObject m_giftObject;
    public GameObject m_noGiftObject;

    public UILabel m_giftPassTime;
    public UIButton m_getGiftBtn;

    //当前数据
    public FriendDataGift m_data;

    GameObject m_go;

    private Action<UIFriendItemGift> RemoveFriendItemCallback;
    public void SetRemoveItemCallback(Action<UIFriendItemGift> removeCallback)
    {
        RemoveFriendItemCallback = removeCallback;
    }

    public void InitItem()
    {
        m_go = gameObject;
        EventDelegate.Add(m_getGiftBtn.onClick, OnGetGift);
    }
    public void SetItemActive(bool active)
    {
        m_go.SetActive(active);
    }
    public void SetData(FriendDataGift data, string objName)
    {
        m_data = data;
        m_go.SetActive(true);
        m_go.name = objName;

        SetName(m_data.m_name);
        SetFaceIcon(m_data.m_faceIcon);
        SetLevel(m_data.m_level);
        SetPrower(m_data.m_prower);
        SetVipLevel(m_data.m_vipLevel);

        // The elapsed-time text is built from the gift DateTime's ticks by StringUtils.TicksToStr.
        m_giftPassTime.text = StringUtils.TicksToStr(m_data.m_giftDate.Ticks, 15, 5);

        // A freshly bound gift row always shows the gift-present object and hides the no-gift one.
        SetGiftActive(true);
    }
    private void SetGiftActive(bool active)
    {
        m_giftObject.SetActive(active);
        m_noGiftObject.SetActive(!active);
    }

    void OnGetGift()
    {
        // When the limit is reached, a hint is shown and nothing is sent or removed.
        if (!NGUIManager.instance.friendAgent.CanGetGift())
        {
            ClientCodeMessage.DefaultHint("friend_getgift_limit");
            return;
        }

        NGUIManager.instance.friendAgent.SendGetFriendGiftReq(m_data.m_uuid, m_data.m_giftTime);
        // The row is removed right after the request is sent, without waiting for a server reply.
        if (RemoveFriendItemCallback != null)
            RemoveFriendItemCallback(this);
    }
}
