/*
 * Shows a popup of actions for one friend from the friend list. OpenWindow makes the popup visible
 * and saves that friend's id and name; every button handler then acts on those saved values. The
 * info and talk buttons hide the popup before handing the id to the friend or chat agent. Delete
 * happens in two steps: first a confirm dialog, then the request, which is sent only from the OK
 * callback.
 */
using UnityEngine;

public class UIFriendPanelCheck : MonoBehaviour
{
    public UIButton m_bgCloseBtn;
    public UIButton m_closeBtn;
    public UIButton m_friendInfoBtn;
    public UIButton m_talkBtn;
    public UIButton m_deleteBtn;
    public UILabel m_friendNameLabel;

    FriendDataMine m_data;
    /// <summary>
    /// Copied from the data passed to the latest OpenWindow call, so the handlers always act on the
    /// friend shown most recently.
    /// </summary>
    long m_friendId;
    string m_friendName;

    public void OpenWindow(FriendDataMine data)
    {
        gameObject.SetActive(true);

        m_data = data;
        m_friendId = data.m_uuid;
        m_friendName = data.m_name;

        m_friendNameLabel.text = m_friendName;
    }

    void OnCloseWindow()
    {
        gameObject.SetActive(false);
    }

    void ClosePanel()
    {
        NGUIManager.instance.ClosePanelImmediate(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_SOCIAL));
    }

    void OnOpenFriendInfo()
    {
        OnCloseWindow();

        PlayClickSnd();

        NGUIManager.instance.friendAgent.SendGetPlayInfoById(m_friendId);
    }

    void OnTalkWithFriend()
    {
        OnCloseWindow();

        PlayClickSnd();

        NGUIManager.instance.chatAgent.OpenPrivateChatPanel(m_friendId, null);
    }

    void OnDeleteFriend()
    {
        PlayClickSnd();
        // The friend's name is filled into the localized confirm text under the given message key.
        string text = ClientCodeMessage.GetText("friend_sure_delete", m_friendName);
        // Nothing is deleted here: DeleteOkCallback runs only if the player picks OK, and on
        // cancel the popup stays open.
        NGUIManager.instance.hintPanel.ShowComfirm(text, UIPanelHint.ComfirmType.OKAndCancel, DeleteOkCallback, string.Empty);
    }

    void DeleteOkCallback()
    {
        OnCloseWindow();
        NGUIManager.instance.friendAgent.SendRequestDeleteFriend(m_friendId);
    }

    void PlayClickSnd()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
    }

    // Use this for initialization
    void Start()
    {
        // The background and the close button both just hide the popup; no request is sent.
        EventDelegate.Add(m_bgCloseBtn.onClick, OnCloseWindow);
        EventDelegate.Add(m_closeBtn.onClick, OnCloseWindow);
        EventDelegate.Add(m_friendInfoBtn.onClick, OnOpenFriendInfo);
        EventDelegate.Add(m_talkBtn.onClick, OnTalkWithFriend);
        EventDelegate.Add(m_deleteBtn.onClick, OnDeleteFriend);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
