/*
 * A panel for the guild boss. UpdatePanel takes the boss config as its parameter and reads live
 * state from the agent's m_bossInfo. It shows remaining attempts, per-attempt and kill rewards,
 * the bust and name from the role prototype, a health bar with percentage, and reward icons. The
 * challenge button sends a request with an empty body.
 */
using UnityEngine;

public class GuildUIChallenge : UIPanelBase
{
    public UILabel m_lbBossName;
    public UILabel m_lbProgress;
    public UILabel m_lbKillReward;
    public UILabel m_lbOnceReward;
    public UILabel m_lbLeftTimes;

    public UIButton m_btnChallenge;

    public UISprite m_sptProgressBar;
    public UISprite m_sptBust;

    public UIGrid m_grid;
    public UIScrollView m_scrollView;
    public UIItemExGroup m_group;
    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;

        EventDelegate.Set(m_btnChallenge.onClick, onClickChallenge);
        shouldHideMainCam = false;
    }

    void onClickChallenge()
    {
        JSONObject jsObj = new JSONObject();
        Packet packet = new Packet(25, 41, jsObj);
        if (MainThread.instance != null)
        {
            MainThread.instance.net.SocketSend(packet);
        }
    }

    public override void UpdatePanel(object parms = null)
    {
        // parms must be a GuildBossInfo; the direct cast rejects other types.
        ConfigGameGuild.GuildBossInfo configInfo = (ConfigGameGuild.GuildBossInfo)parms;

        GameGuildAgent.BossInfo bossInfo = NGUIManager.instance.gameGuildAgent.m_bossInfo;
        // Clamped so extra attempts never show as negative: limit 3 and 5 used gives -2, shown as
        // 0/3.
        int leftnum = (bossInfo.pkTimelimit - bossInfo.pkTime);
        if (leftnum < 0)
            leftnum = 0;
        m_lbLeftTimes.text = StrUtil.GetStr("{0}/{1}",leftnum,bossInfo.pkTimelimit);
        m_lbOnceReward.text = StrUtil.GetStr("+{0}",configInfo.contributeNum);
        m_lbKillReward.text = StrUtil.GetStr("+{0}",configInfo.buildNum);

        RolePrototype rp = RolePrototype.Get(configInfo.bossID);
        UIHelper.SetUISpriteTexture(m_sptBust, rp.halfPicture);
        m_lbBossName.text = rp.name;
        m_group.SetGroupItemCount(configInfo.rewardList.Count);


        // The bar uses a float ratio, while the label uses integer math with the multiply done
        // first: hp 2599 of 10000 gives 259900/10000 = 25%.
        m_sptProgressBar.fillAmount = (float)bossInfo.hp / (float)bossInfo.hpAll;
        long progress = bossInfo.hp * 100 / bossInfo.hpAll;
        m_lbProgress.text = progress + "%";

        for (int i = 0; i < configInfo.rewardList.Count; i++)
        {
            m_group.GetItem<UIItemIcon>(i).Init(configInfo.rewardList[i],0,false,false,ItemTipsType.ItemSmallTips);
        }
    }

    protected override void OnDispose()
    {

    }
}
