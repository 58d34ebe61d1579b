/*
 * Shows a share sheet that can offer five social channels, with each button shown or hidden
 * according to the context passed in, and reports the chosen channel number through callbacks.
 * Open asks the panel manager to show the panel with a Cxt. UpdatePanel stores that context,
 * toggles the buttons and repositions the grid. A later click closes the panel before it calls
 * onOk or onCancel.
 */
using System;
using UnityEngine;

public class UIPanelShare : UIPanelBase
{
    /// <summary>
    /// Channel numbers follow the field order: Facebook 0, Wechat 1, WechatTimeLine 2, Twitter 3,
    /// Instagram 4. This matches m_btnShare0 through m_btnShare4 in UpdatePanel and OnShare.
    /// </summary>
    public class Cxt
    {
        public bool is_share_Facebook;
        public bool is_share_Wechat;
        public bool is_share_WechatTimeLine;
        public bool is_share_Twitter;
        public bool is_share_Instagram;
        public Action<int> onOk;
        public Action onCancel;
    }

	public UIGrid m_grid;
	public UIButton m_btnCancel;
	public UIButton m_btnShare0;
	public UIButton m_btnShare1;
	public UIButton m_btnShare2;
	public UIButton m_btnShare3;
	public UIButton m_btnShare4;

    private Cxt m_cxt;

    public static void Open(Cxt c)
    {
        MainThread.instance.nguiManager.ShowPanel("UIPanelFenXiang", c, false);
    }

    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;

        EventDelegate.Add(m_btnShare0.onClick,OnShare0);
        EventDelegate.Add(m_btnShare1.onClick,OnShare1);
        EventDelegate.Add(m_btnShare2.onClick,OnShare2);
        EventDelegate.Add(m_btnShare3.onClick,OnShare3);
        EventDelegate.Add(m_btnShare4.onClick,OnShare4);
        EventDelegate.Add(m_btnCancel.onClick, OnCancel);
    }


    protected override void OnDispose()
    {
    }

    public override void UpdatePanel(object parms)
    {
        // The cast throws if parms is another type. The stored context is what the click handlers
        // read later, so they rely on this call having run first.
        m_cxt = (Cxt) parms;

        m_btnShare0.gameObject.SetActive(m_cxt.is_share_Facebook);
        m_btnShare1.gameObject.SetActive(m_cxt.is_share_Wechat);
        m_btnShare2.gameObject.SetActive(m_cxt.is_share_WechatTimeLine);
        m_btnShare3.gameObject.SetActive(m_cxt.is_share_Twitter);
        m_btnShare4.gameObject.SetActive(m_cxt.is_share_Instagram);
        // Repositioning packs the visible buttons together so that hidden ones leave no gaps in
        // the grid.
        m_grid.Reposition();
    }
    private void OnShare0()
    {
        OnShare(0);
    }

    private void OnShare1()
    {
        OnShare(1);
    }

    private void OnShare2()
    {
        OnShare(2);
    }

    private void OnShare3()
    {
        OnShare(3);
    }

    private void OnShare4()
    {
        OnShare(4);
    }

    void OnCancel()
    {
        ClosePanel();
        if (m_cxt.onCancel != null)
        {
            m_cxt.onCancel();
        }
    }

    void OnShare(int channel)
    {
        // When the channel's app is not installed, a hint is shown and the method returns. The
        // panel stays open and no callback runs, so the user can pick another channel.
        if (!ShareSDKAdapter.HasPatlformInstalled(channel))
        {
            NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("没有安装该app"), 0f);
            return;
        }
        ClosePanel();
        if (m_cxt.onOk != null)
        {
            m_cxt.onOk(channel);
        }
    }
}
