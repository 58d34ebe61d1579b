/*
 * Edits how players may join the guild. UpdatePanel converts m_guildInfo.applyStatus into a type
 * index and shows the matching label, level and number-picker range. The left and right buttons
 * cycle that index through three types. OK writes the chosen status and level into the shared
 * guild info, sends them to the server, and closes.
 */
using UnityEngine;

public class GuildUISetting : UIPanelBase
{
    /// <summary>
    /// Values match the applyStatus sent to the server; typeIdx is always the value plus one.
    /// </summary>
    private enum enApplyState
    {
        AccessForbid = -1,		//禁止
        AccessNoLimit = 0,					//自由加入
        AccessLimit = 1,					//申请加入
    }
    public UIButton m_btnLType;
    public UIButton m_btnRType;
    public UIButton m_btnLLevel;
    public UIButton m_btnRLevel;
    public UIButton m_btnOK;
    public UILabel m_lbType;
    public UILabel m_lbLevel;
    public UINumberSet m_numSet;
    /// <summary>
    /// Ranges from 0 to 2: 0 forbids joining, 1 is free join, 2 is apply to join.
    /// </summary>
    private int typeIdx;
    private int level;
    private enApplyState m_applyState = enApplyState.AccessLimit;
    /// <summary>
    /// Any index outside 0 to 2 yields an empty string.
    /// </summary>
    string GetTypeStr(int i)
    {
        switch (i)
        {
            case 0:
                return StrUtil.GetStr("禁止加入");
            case 1:
                return StrUtil.GetStr("无需申请");
            case 2:
                return StrUtil.GetStr("申请加入");
        }
        return string.Empty;
    }
    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        shouldHideMainCam = false;

        EventDelegate.Set(m_btnLType.onClick, onClickLType);
        EventDelegate.Set(m_btnRType.onClick, onClickRType);
        EventDelegate.Set(m_btnOK.onClick, onClickOKBtn);
    }

    public void onClickLType()
    {
        typeIdx--;
        // Wraps below zero back to 2, so the three types cycle.
        if (typeIdx < 0)
        {
			typeIdx = 2;
        }
        m_lbType.text = GetTypeStr(typeIdx);
    }

    public void onClickRType()
    {
        typeIdx++;
        // Wraps above 2 back to 0.
        if (typeIdx > 2)
        {
			typeIdx = 0;
        }
        m_lbType.text = GetTypeStr(typeIdx);
    }

    public void onClickOKBtn()
    {
        GameGuildAgent.GuildInfo guildInfo = NGUIManager.instance.gameGuildAgent.m_guildInfo;
        // typeIdx 2 becomes applyStatus 1. The local guild info changes before the server answers.
        guildInfo.applyStatus = typeIdx - 1;
        guildInfo.applyLevel = m_numSet.currentValue;
        JSONObject reqData = new JSONObject();
        reqData.put("applyLevel", m_numSet.currentValue);
        reqData.put("applyStatus", typeIdx - 1);
        Packet packet = new Packet((int)GameCmd.S_GUILD_SET_APPLYCONDITION, Global.GameCmd_gameGuild, reqData);
        if (MainThread.instance != null)
            MainThread.instance.net.SocketSend(packet);

        base.ClosePanel();
    }

    public override void UpdatePanel(object parms)
    {
        GameGuildAgent.GuildInfo info = NGUIManager.instance.gameGuildAgent.m_guildInfo;
        if (info == null)
            return;
        // An applyStatus outside -1 to 1 matches no branch, leaving typeIdx and level from the
        // last showing.
        enApplyState state = (enApplyState)info.applyStatus;
        if (state == enApplyState.AccessForbid)
        {
            level = info.applyLevel;
            typeIdx = 0;
        }
        else if (state == enApplyState.AccessNoLimit)
        {
            level = info.applyLevel;
            typeIdx = 1;
        }
        else if (state == enApplyState.AccessLimit)
        {
            // A level below openLevel is raised to openLevel and written back into the shared
            // guild info.
            if (info.applyLevel < ConfigGameGuild.instance.openLevel)
            {
                info.applyLevel = ConfigGameGuild.instance.openLevel;
            }
            level = info.applyLevel;
            typeIdx = 2;
        }
        m_lbType.text = GetTypeStr(typeIdx);
        m_lbLevel.text = "" + level;
        // The picker allows openLevel up to MAX_ROLE_LEVEL in steps of 1.
        m_numSet.MaxValue = Const.MAX_ROLE_LEVEL;
        m_numSet.MinValue = ConfigGameGuild.instance.openLevel;
        m_numSet.StepValue = 1;
    }

    protected override void OnDispose()
    {
    }
}
