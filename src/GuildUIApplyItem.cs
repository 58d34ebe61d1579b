/*
 * One row of the join list. It shows a guild's name with ID, level, member count and required
 * level, and chooses which of three buttons appears. applyStatus -1 shows the applied-style button
 * with the no-join text. A guild already in the agent's request list shows the applied button.
 * Otherwise status 0 shows the apply-now button and any other status shows the apply button. Both
 * apply buttons lead to onApply, which checks limits, records the guild in the agent and sends the
 * request.
 */
using UnityEngine;

public class GuildUIApplyItem : MonoBehaviour
{
    public UILabel m_lbGuildName;
    public UILabel m_lbGuildLevel;
    public UILabel m_lbGuildScore;
    public UILabel m_lbPeopleNum;
    public UILabel m_limitLevel;

    public UILabel m_lbCantApply;

    public UIButton m_btnApplyNow;
    public UIButton m_btnApply;
    public UIButton m_btnHasApply;
    long m_guildID;
    private GameGuildAgent.GuildInfo m_guildInfo;
    bool bInit = false;

    /// <summary>
    /// Binds the buttons once; updateItem calls it, so rows need no separate setup.
    /// </summary>
    public void init()
    {
        if (bInit)
            return;

        bInit = true;

        EventDelegate.Set(m_btnApply.onClick, onApply);
        EventDelegate.Set(m_btnApplyNow.onClick, onApply);
    }

    public void updateItem(GameGuildAgent.GuildInfo guildInfo)
    {
        init();

        m_guildInfo = guildInfo;
        m_lbGuildName.text = StrUtil.GetStr("{0} (ID:{1})",guildInfo.name, guildInfo.markId);
        m_lbGuildLevel.text = StrUtil.GetStr("公会等级：") + guildInfo.level;

        m_lbPeopleNum.text = StrUtil.GetStr("人数：{0}/{1}",guildInfo.inUnionerNum,guildInfo.limit);
        if (guildInfo.applyStatus == 0)
        {
            m_limitLevel.gameObject.SetActive(true);
            m_limitLevel.text = StrUtil.GetStr("{0}级可加入",guildInfo.applyLevel);
        }
        else
        {
            m_limitLevel.gameObject.SetActive(true);
            m_limitLevel.text = StrUtil.GetStr("{0}级可加入", guildInfo.applyLevel);
        }
        m_guildID = guildInfo.id;
        // Both apply buttons are hidden first so the branches below only need to enable one.
        m_btnApplyNow.gameObject.SetActive(false);
        m_btnApply.gameObject.SetActive(false);
        GameGuildAgent agent = NGUIManager.instance.gameGuildAgent;
        // Without an agent, both apply buttons stay hidden, and the applied button and cant-apply
        // text keep whatever state the row had before.
        if (agent != null)
        {
            if (guildInfo.applyStatus == -1)
            {
                m_lbCantApply.text = StrUtil.GetStr("禁止加入");
                m_btnApply.gameObject.SetActive(false);
                m_btnApplyNow.gameObject.SetActive(false);
                m_btnHasApply.gameObject.SetActive(true);
                m_limitLevel.gameObject.SetActive(false);
                return;
            }
            // Every status other than -1 sets the applied text, which only shows together with the
            // applied button.
            m_lbCantApply.text = StrUtil.GetStr("已申请");
            if (agent.inRequestGuildList(m_guildID))
            {
                m_btnApply.gameObject.SetActive(false);
                m_btnApplyNow.gameObject.SetActive(false);
                m_btnHasApply.gameObject.SetActive(true);
            }
            else
            {
                if (guildInfo.applyStatus == 0)
                    m_btnApplyNow.gameObject.SetActive(true);
                else
                    m_btnApply.gameObject.SetActive(true);
                m_btnHasApply.gameObject.SetActive(false);
            }
        } 
    }

    void onApply()
    {
        GameGuildAgent agent = NGUIManager.instance.gameGuildAgent;
        if (agent == null)
        {
            Debug.LogError("m_GameGuildAgent is null");
            return;
        }
        // A pending count at or above the configured limit blocks the request: a limit of 5 with 5
        // pending shows the confirm box.
        if (agent.getRequestGuildListCount() >= ConfigGameGuild.instance.applyLimit)
        {
            NGUIManager.instance.hintPanel.ShowComfirm(StrUtil.GetStr("申请公会的数量过多"), UIPanelHint.ComfirmType.OK);
            return;
        }
        // The level check is skipped for applyStatus -1.
        if (m_guildInfo.applyStatus != -1)
        {
            if (GameData.instance.summoner.level < m_guildInfo.applyLevel)
            {
                NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("等级不足"));
                return;
            }
        }
        
        // The guild is recorded in the agent before sending and added to m_RequestGuildList after.
        // This happens whether or not MainThread.instance exists. The row's buttons only change on
        // the next updateItem.
        agent.m_curRequestGuildId = m_guildID;
        agent.m_openInfo.applyUnionIds.Add(m_guildID);
        JSONObject jsObj = new JSONObject();
        jsObj.put("unionId", m_guildID);
        Packet packet = new Packet(3, 41, jsObj);
        if (MainThread.instance != null)
        {
            MainThread.instance.net.SocketSend(packet);
        }
        agent.m_RequestGuildList.Add(m_guildID);

    }
}
