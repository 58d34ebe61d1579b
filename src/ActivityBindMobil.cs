/*
 * Drives the phone-binding page: the user enters a number, requests a code, then submits the code,
 * and server replies arrive through the public onReceive handlers. init sets Instance and the
 * button handlers, so it must run before those handlers can be reached through Instance. ownTel
 * records whether a phone is bound and is passed on as the page's hide flag. Code requests are
 * throttled by a sixty-second cooldown kept in m_dateRequestTime and canRequest, which
 * updateRequestText checks on each call.
 */
using UnityEngine;

public class ActivityBindMobil : ActivityPageBase
{
    bool ownTel;

    public UILabel m_lblBindMobileReward;

    public UIInput m_iptPhoneNumber;

    public UIInput m_iptPhoneCode;

    public UIButton m_btnRequest;
    public GameObject m_objCantRequest;
    public UILabel m_lblRequest;

    public UIButton m_btnBind;
    public void init()
    {
        Instance = this;
        if(m_btnRequest!=null)
        {
            EventDelegate.Set(m_btnRequest.onClick, onClickRequest);
        }
        if(m_btnBind!=null)
        {
            EventDelegate.Set(m_btnBind.onClick, onClickBind);
        }
    }

    /// <summary>
    /// Assigned in init rather than Awake, so it stays null until init runs.
    /// </summary>
    public static ActivityBindMobil Instance = null;

    public void onReceiveBindMobil(JSONObject jsonContent)
    {
        ownTel = jsonContent.getBoolean("ownTel");
        updateBindMobile();
    }

    public void onReceiveBindMobilReward(JSONObject jsonObject)
    {
        // Re-enables the bind button that onClickBind disabled, whatever the result; this throws
        // if the button has no BoxCollider.
        m_btnBind.GetComponent<BoxCollider>().enabled = true;
        ownTel = jsonObject.getBoolean("result");

        // On success the page hides itself and the panel jumps to its first page before the reward
        // dialog appears; on failure the user may resend, which reuses the number still in the
        // input.
        if (ownTel)
        {
            updateBindMobile();

            m_panel.selectFirstPage();
            int addDiamond = jsonObject.getInt("stone");
            string strHint = StrUtil.GetStr("恭喜您，绑定成功！获得{0}钻石",addDiamond);
            NGUIManager.instance.hintPanel.ShowComfirm(strHint, UIPanelHint.ComfirmType.OK, null, string.Empty);
        }
        else
        {
            NGUIManager.instance.hintPanel.ShowComfirm(StrUtil.GetStr("验证码错误，是否从新发送？"), UIPanelHint.ComfirmType.OKAndCancel, doRequest, null, StrUtil.GetStr("是"), StrUtil.GetStr("否"));
        }
    }

    void onClickRequest()
    {
        // Only the length is checked, so any 11-character string passes, digits or not.
        if (string.IsNullOrEmpty(m_iptPhoneNumber.value) || m_iptPhoneNumber.value.Length != 11)
        {
            NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("请输入有效手机号码"));
            return;
        }
        // The cooldown starts before the packet is sent, so it runs even if no main thread
        // instance exists and nothing goes out.
        m_dateRequestTime = System.DateTime.Now;

        // With canRequest false, updateRequestText swaps in the cooldown object straight away.
        canRequest = false;
        updateRequestText();
        doRequest();
    }

    void updateBindMobile()
    {
        m_panel.hiddenPage(UIPanelOperatingActivities.ActivitiesType.BindMobile, ownTel);
    }

    /// <summary>
    /// The resend dialog calls this directly, without the length check and without restarting the
    /// cooldown.
    /// </summary>
    void doRequest()
    {
        JSONObject json = new JSONObject();
        json.put("phone", m_iptPhoneNumber.value);
        Packet pkt = new Packet(1, 38, json);
        if (MainThread.instance != null)
        {
            MainThread.instance.net.SocketSend(pkt);
        }
    }

    void onClickBind()
    {
        if (string.IsNullOrEmpty(m_iptPhoneCode.value))
        {
            NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("请输入有效验证码"));
            return;
        }
        JSONObject json = new JSONObject();
        json.put("code", m_iptPhoneCode.value);
        Packet pkt = new Packet(2, 38, json);
        if (MainThread.instance != null)
        {
            MainThread.instance.net.SocketSend(pkt);
        }

        // The code field is cleared and the button disabled until onReceiveBindMobilReward
        // re-enables it.
        m_iptPhoneCode.value = string.Empty;

        SetBtnEnable(false);
    }

    public void updateRequestText()
    {
        // Does nothing while requests are allowed, so the label only updates during a cooldown.
        if (canRequest)
        {
            return;
        }

        // 600000000 ticks is 60 seconds. Example: after 15.5 s, 445000000 ticks remain, and
        // integer division shows 44 seconds.
        System.TimeSpan timeInteval = System.DateTime.Now - m_dateRequestTime;
        if (timeInteval.Ticks < 600000000L)
        {
            m_objCantRequest.SetActive(true);
            m_btnRequest.gameObject.SetActive(false);
            long cdTime = (600000000L - timeInteval.Ticks) / 10000000L;
            if (m_lblRequest != null)
            {
                m_lblRequest.text = StrUtil.GetStr("稍后再次发送{0}", cdTime);
            }
        }
        else
        {
            // Once 60 s have passed the button returns and canRequest flips to true, which stops
            // further updates until the next request.
            m_objCantRequest.SetActive(false);
            m_btnRequest.gameObject.SetActive(true);
            canRequest = true;
        }
    }

    public void SetBtnEnable(bool bEnable)
    {
        m_btnBind.GetComponent<BoxCollider>().enabled = bEnable;
    }

    System.DateTime m_dateRequestTime;
    /// <summary>
    /// Starts false; with the default m_dateRequestTime the elapsed time is huge, so the first
    /// updateRequestText call shows the request button.
    /// </summary>
    bool canRequest;

    public UIPanelOperatingActivities m_panel;
}
