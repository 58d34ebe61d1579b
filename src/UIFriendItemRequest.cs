/*
 * Row for an incoming friend request with accept and refuse buttons. Both send the same agree
 * request with a one-id list and a true or false flag, then remove the request from the agent's
 * shared friend data.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class UIFriendItemRequest : UIFriendItemBase
{
    public UIButton m_acceptBtn;
    public UIButton m_refuseBtn;

    //当前数据
    public FriendDataRequest m_data;

    GameObject m_go;

    private Action<UIFriendItemRequest> RemoveFriendItemCallback;
    public void SetRemoveItemCallback(Action<UIFriendItemRequest> removeCallback)
    {
        RemoveFriendItemCallback = removeCallback;
    }

    public void InitItem()
    {
        m_go = gameObject;
        EventDelegate.Add(m_acceptBtn.onClick, OnAcceptRequest);
        EventDelegate.Add(m_refuseBtn.onClick, OnRefuseRequset);
    }
    public void SetItemActive(bool active)
    {
        m_go.SetActive(active);
    }
    public void SetData(FriendDataRequest data, string objName)
    {
        m_data = data;
        m_go.SetActive(true);
        m_go.name = objName;

        SetName(m_data.m_name);
        SetFaceIcon(m_data.m_faceIcon);
        SetLevel(m_data.m_level);
        SetPrower(m_data.m_prower);
        SetVipLevel(m_data.m_vipLevel);
    }

    void OnAcceptRequest()
    {
        // Accepting is blocked with a hint when the friend limit is reached, which leaves the
        // request in place.
        if (!NGUIManager.instance.friendAgent.CanAddFriend())
        {
            NGUIManager.instance.hintPanel.ShowHint("你的好友数量已达上限，不能再加好友了");
            return;
        }

        // The send call takes a list, so the single id is wrapped. For example, accepting id 42
        // sends [42] with true.
        List<long> idList = new List<long>() { m_data.m_uuid };
        NGUIManager.instance.friendAgent.SendAgreeAddFriendRequest(idList, true);
        // The request is removed from the shared data right after sending, without waiting for the
        // server's answer.
        NGUIManager.instance.friendAgent.m_friendData.RemoveFriendRequest(m_data);
    }
    void OnRefuseRequset()
    {
        // Refusing skips the limit check and otherwise follows the same steps as accepting, with
        // false.
        List<long> idList = new List<long>() { m_data.m_uuid };
        NGUIManager.instance.friendAgent.SendAgreeAddFriendRequest(idList, false);
        NGUIManager.instance.friendAgent.m_friendData.RemoveFriendRequest(m_data);
    }
}
