/*
 * A panel for a running vote against the guild leader, showing remaining time, the agree count
 * against the configured threshold and the initiator, all read from the guild agent's guild info.
 * The agree item sends a request to the server and changes nothing locally. UpdatePanel picks
 * between the agree control and the already-agreed text. Update recomputes the countdown every
 * frame and switches to a failure text once time is up.
 */
using UnityEngine;
using System;

public class GuildUIAgreeTanhe : UIPanelBase
{
    public UIButton m_btnAgree;
    public UILabel m_lbLeftTime;
    public UILabel m_lbAgreeNum;
    public UILabel m_lbStartPlayer;
    public UILabel m_lbAgreeDesc;

    public UIItemEx m_itemAgree;

    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        shouldHideMainCam = false;
        m_itemAgree.AddClick(onClickAgree);
    }

    void onClickAgree(UIItemEx ie)
    {
        JSONObject jsobj = new JSONObject();
        // The request carries an empty body.
        Packet packet = new Packet(21, 41, jsobj);
        if (MainThread.instance != null)
        {
            MainThread.instance.net.SocketSend(packet);
        }
    }

    public override void UpdatePanel(object parms)
    {
        GameGuildAgent.GuildInfo info = NGUIManager.instance.gameGuildAgent.m_guildInfo;
        System.Collections.Generic.List<GameGuildAgent.MemberInfo> list = NGUIManager.instance.gameGuildAgent.m_memberList;
        TimeSpan lefttime = info.accuseEndTime - ServerTimeSynch.GetServerTime();
        int limitnum = ConfigGameGuild.instance.accuseAgreeNum;
        // TimeSpan.Hours leaves out whole days: 1 day 2 h 3 min 4 s shows as 2, 3 and 4.
        m_lbLeftTime.text = StrUtil.GetStr("弹劾剩余时间：[f4f0ab]{0}时{1}分{2}秒", lefttime.Hours, lefttime.Minutes, lefttime.Seconds);
        m_lbAgreeNum.text = StrUtil.GetStr("赞成弹劾人数：[f87266]{0}[ffffff]/{1}", info.agreeNum, limitnum);
        m_lbStartPlayer.text = StrUtil.GetStr("弹劾发起人：[34e3c1]{0}", info.accuseName);

     
        if (!info.haveAgree)
        {
            m_itemAgree.gameObject.SetActive(true);
            m_lbAgreeDesc.gameObject.SetActive(false);
        }
        else
        {
            m_itemAgree.gameObject.SetActive(false);
            m_lbAgreeDesc.gameObject.SetActive(true);
        }
        // Runs after the haveAgree branch, so for the initiator it overrides that choice and hides
        // both the control and the text.
        if (info.accusePromoter == info.owner)//是弹劾发起者
        {
            m_itemAgree.gameObject.SetActive(false);
            m_lbAgreeDesc.gameObject.SetActive(false);
        }
        // Clears the static first-open flag, then redraws the main guild panel if it is open.
        GameGuildAgent.bFirstOpenTanhe = false;

        GuildUIMain main = MainThread.instance.nguiManager.GetPanel("GuildMain") as GuildUIMain;
        if (main && main.gameObject.activeSelf)
        {
            main.UpdatePanel();
        }
            
    }

    protected override void OnDispose()
    {

    }

    public override void ClosePanel()
    {
        base.ClosePanel();
    }
    public void Update()
    {
        

        GameGuildAgent.GuildInfo info = NGUIManager.instance.gameGuildAgent.m_guildInfo;
        TimeSpan lefttime = info.accuseEndTime - ServerTimeSynch.GetServerTime();

     
        m_lbLeftTime.text = StrUtil.GetStr("弹劾剩余时间：[f4f0ab]{0}时{1}分{2}秒", lefttime.Hours, lefttime.Minutes, lefttime.Seconds);
        // At zero or below, the countdown written just above is replaced, and both controls are
        // hidden on every frame.
        if (lefttime.TotalSeconds <= 0) {
            m_lbLeftTime.text = StrUtil.GetStr("弹劾失败");
            m_itemAgree.gameObject.SetActive(false);
            m_lbAgreeDesc.gameObject.SetActive(false);
        }
    }
}
