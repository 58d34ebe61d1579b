/*
 * Row for a player found by search, with a button that sends a friend request. InitItem must run
 * before SetData, because SetData uses the GameObject cached there and the button handler is
 * hooked up there as well.
 */
using UnityEngine;
using System;

[Serializable]
public class UIFriendItemFound : UIFriendItemBase
{
    public UIButton m_requestBtn;

    //当前数据
    public FriendDataFound m_data;
    GameObject m_go;

    /// <summary>
    /// Set by the owning list so a row can ask to be removed; it may stay null.
    /// </summary>
    private Action<UIFriendItemFound> RemoveFriendItemCallback;
    public void SetRemoveItemCallback(Action<UIFriendItemFound> removeCallback)
    {
        RemoveFriendItemCallback = removeCallback;
    }

    public void InitItem()
    {
        m_go = gameObject;
        EventDelegate.Add(m_requestBtn.onClick, OnRequestFriend);
    }
    public void SetItemActive(bool active)
    {
        m_go.SetActive(active);
    }
    public void SetData(FriendDataFound data, string objName)
    {
        m_data = data;
        SetItemActive(true);
        m_go.name = objName;

        SetName(m_data.m_name);
        SetFaceIcon(m_data.m_faceIcon);
        SetLevel(m_data.m_level);
        SetPrower(m_data.m_prower);
        SetVipLevel(m_data.m_vipLevel);

        m_requestBtn.gameObject.SetActive(true);
    }
    void OnRequestFriend()
    {
        // The row asks its owner to remove it only when RequestAddFriend returns true; otherwise
        // it stays in the list.
        if (NGUIManager.instance.friendAgent.RequestAddFriend(m_data.m_uuid))
        {
            if (RemoveFriendItemCallback != null)
                RemoveFriendItemCallback(this);
        }
    }
}
