/*
 * Renders one guild boss entry and handles its buttons. updateItem reads the guild level and
 * today's boss state from GameGuildAgent, reads times from ConfigGameGuild and uses the server
 * hour. It then shows the boss as locked, as today's target, or as not the target. For today's
 * target it resets the widgets and lets a chain of checks on endFlag, hp, statusRewForWin and the
 * hour turn parts back on. The challenge button state set here decides what onClickChallenge does.
 */
using System;
using UnityEngine;

public class GuildUIFubenItem : MonoBehaviour
{
    public UISprite m_sptBossIcon;
    public UISprite m_sptKillIcon;
    public UISprite m_sptHasReward;

    public UILabel m_lbState;
    public UILabel m_lbDropDesc;
    public UILabel m_lbScoreDesc;
    public UILabel m_lbKillFaild;
    public UILabel m_lbProgress;

    public UIButton m_btnGetReward;
    public UIItemEx m_btnChallenge;
    public UIButton m_btnOpenReward;
    public UIGrid m_grid;
    public UIItemExGroup m_group;
    public UISprite m_progressBar;
    public UISprite m_progressBarBg;
    // 奖励显示数量
    int rewardShowCount = 6;
    bool bInit = false;
    public ConfigGameGuild.GuildBossInfo m_configBossInfo;

    public void init()
    {
        if (bInit) { return; }

        bInit = true;

        EventDelegate.Set(m_btnGetReward.onClick, onClickGetReward);
        m_btnChallenge.AddClick(onClickChallenge, false);
        EventDelegate.Set(m_btnOpenReward.onClick, onClickOpenReward);
    }

    // 领取击杀奖励
    public void onClickGetReward()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);

        JSONObject data = new JSONObject();
        Packet sendPacket = new Packet(27, 41, data);

        if (MainThread.instance != null)
        {
            MainThread.instance.net.SocketSend(sendPacket);
        }
    }

    public void onClickOpenReward()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);

        // m_configBossInfo must already have been set by updateItem.
        UIPanelBase.Show<UIShopGiftShow>(m_configBossInfo.showItemList, false);
    }

    /// <summary>
    /// Runs every frame: whenever the UIShopGiftShow panel is active, its title is forced visible
    /// with the drop-reward text, whichever caller opened it. Unity's bool test on shopGift is
    /// false for a missing or destroyed panel.
    /// </summary>
    void Update()
    {
        UIShopGiftShow shopGift = MainThread.instance.nguiManager.GetPanel("UIShopGiftShow") as UIShopGiftShow;
        if (shopGift && shopGift.gameObject.activeSelf)
        {
            shopGift.title.gameObject.SetActive(true);
            shopGift.title.text = StrUtil.GetStr("可掉落奖励");
        }
    }

    /// <summary>
    /// updateItem gives the button state 1 after the fight has ended but before the end hour; state
    /// 0, set while the boss can be fought, goes on to the challenge.
    /// </summary>
    public void onClickChallenge(UIItemEx ie)
    {
        // 当前BOSS为未开启状态,点击挑战按钮提示该BOSS暂未开启
        if (ie.m_curState == 1)
        {
            string comlimitDesc= ClientCodeMessage.GetText("guild_notOpen");
            MainThread.instance.nguiManager.hintPanel.ShowHint(comlimitDesc, 0);
            return;
        }

        // 设置正在挑战的BOSS
        NGUIManager.instance.gameGuildAgent.m_curChallengeBossInfo = m_configBossInfo;
        NGUIManager.instance.ShowPanel("GuildChallenge", m_configBossInfo, false);
    }

    public void updateItem(ConfigGameGuild.GuildBossInfo configBossInfo)
    {
        init();

        m_configBossInfo = configBossInfo;
        GameGuildAgent.BossInfo bossInfo = NGUIManager.instance.gameGuildAgent.m_bossInfo;
        GameGuildAgent.GuildInfo guildInfo = NGUIManager.instance.gameGuildAgent.m_guildInfo;

        // The boss icon comes from its role prototype and is shown in every case, including the
        // locked one.
        RolePrototype curRp = RolePrototype.Get(m_configBossInfo.bossID);
        UIHelper.SetUISpriteTexture(m_sptBossIcon, curRp.icon);
        m_sptBossIcon.gameObject.SetActive(true);


        // 等级未达到当前BOSS需求等级
		if (m_configBossInfo.limiteLevel > guildInfo.level)
        {

            // Locked: only the state label with the required level stays, the reward list is
            // emptied and the method returns. For example, limiteLevel 5 with guild level 3 lands
            // here, while guild level 5 does not.
            m_sptKillIcon.gameObject.SetActive(false);
            m_lbState.gameObject.SetActive(true);
            m_lbDropDesc.gameObject.SetActive(false);
            m_lbScoreDesc.gameObject.SetActive(false);
            m_btnGetReward.gameObject.SetActive(false);
            m_btnChallenge.gameObject.SetActive(false);
            m_lbProgress.gameObject.SetActive(false);
            m_lbKillFaild.gameObject.SetActive(false);
			m_progressBar.gameObject.SetActive(false);
			m_progressBarBg.gameObject.SetActive(false);
            m_lbState.text = StrUtil.GetStr("[e23333]公会达到{0}级开启", m_configBossInfo.limiteLevel);
            m_group.SetGroupItemCount(0);
            return;
        }

        if(m_lbKillFaild != null)
        {
            m_lbKillFaild.text = StrUtil.GetStr("[e23333]未能击杀");
        }

        // 当前是否为正在开启的BOSS
        if(m_configBossInfo.mapID == bossInfo.barrierIdToday)
        {
            // 奖励显示数量
            int completeCount = m_configBossInfo.rewardList.Count;
            if (completeCount > rewardShowCount)
            {
                completeCount = rewardShowCount;
            }

            // Reset first, showing the drop and score labels and hiding the rest. The following
            // blocks are separate ifs, so each runs in turn and can switch widgets on or overwrite
            // earlier text.
            m_sptKillIcon.gameObject.SetActive(false);
            m_lbState.gameObject.SetActive(false);
            m_lbDropDesc.gameObject.SetActive(true);
            m_lbScoreDesc.gameObject.SetActive(true);
            m_btnGetReward.gameObject.SetActive(false);
            m_btnChallenge.gameObject.SetActive(false);
			m_progressBar.gameObject.SetActive(false);
			m_progressBarBg.gameObject.SetActive(false);
            m_lbProgress.gameObject.SetActive(false);
            m_lbKillFaild.gameObject.SetActive(false);
			m_sptHasReward.gameObject.SetActive(false);
            m_lbScoreDesc.text = StrUtil.GetStr("[909090]每次挑战个人贡献[36dbfe]+{0}",m_configBossInfo.contributeNum);
            System.DateTime serverTime = ServerTimeSynch.GetServerTime();
            ConfigGameGuild config = ConfigGameGuild.instance;

            // 当前时间没有结束并且血量不为0(可挑战)
            if (!bossInfo.endFlag && bossInfo.hp > 0)
            {
                m_btnChallenge.gameObject.SetActive(true);
				m_progressBar.gameObject.SetActive(true);
				m_progressBarBg.gameObject.SetActive(true);
                m_lbProgress.gameObject.SetActive(true);
                m_lbDropDesc.text = StrUtil.GetStr("BOSS剩余血量:");
                // The fill and the label come from the same ratio: hp 2599 of 10000 gives
                // fillAmount 0.2599 and, through integer division, the label 25%.
                m_progressBar.fillAmount = (float)bossInfo.hp / bossInfo.hpAll;
                long hpAll = bossInfo.hp * 100 / bossInfo.hpAll ;
                m_lbProgress.text = (int)hpAll + "%";

                m_group.SetGroupItemCount(0);

                // State 0 lets onClickChallenge go through to the challenge panel.
                m_btnChallenge.SetState(0,true,true);
            }

            // 当前时间已经结束并且血量不为0(未能击杀)
            if (bossInfo.endFlag && bossInfo.hp > 0)
            {
                // Ended with hp left: the remaining hp is shown and the kill-failed label stays
                // hidden until the hour check picks a view.
                m_btnChallenge.gameObject.SetActive(false);         
				m_progressBar.gameObject.SetActive(true);
				m_progressBarBg.gameObject.SetActive(true);
                m_lbProgress.gameObject.SetActive(true);
                m_lbKillFaild.gameObject.SetActive(false);
                m_group.SetGroupItemCount(0);
                m_lbDropDesc.text = StrUtil.GetStr("BOSS剩余血量:");
                m_progressBar.fillAmount = (float)bossInfo.hp / bossInfo.hpAll;
                long hpAll = bossInfo.hp * 100 / bossInfo.hpAll;
                m_lbProgress.text = (int)hpAll + "%";
                // 已结束
                if ((serverTime.Hour >= config.bossEndTime) || (serverTime.Hour >=0 && serverTime.Hour < 4))
                {
                    // Reached from bossEndTime onward and from 0 to 3 o'clock. With bossEndTime
                    // 22, both 23:00 and 02:00 show the label, while 15:00 takes the branch below.
                    m_lbKillFaild.gameObject.SetActive(true);
                }
                    // 未结束
                else
                {
                    // Earlier in the day the hp bar gives way to the reward icons and a state 1
                    // challenge button, whose click only shows the not-open hint.
                    m_progressBar.gameObject.SetActive(false);
                    m_progressBarBg.gameObject.SetActive(false);
                    m_lbProgress.gameObject.SetActive(false);
                    m_btnChallenge.gameObject.SetActive(true);
                    m_btnChallenge.SetState(1,true,true);

                    m_group.SetGroupItemCount(completeCount);
                    for (int i = 0; i < completeCount; i++)
                    {
                        m_group.GetItem<UIItemIcon>(i).Init(m_configBossInfo.rewardList[i], 0, false, false, ItemTipsType.ItemSmallTips);
                        m_group.GetItem<UIItemIcon>(i).gameObject.SetActive(true);
                    }
                    m_lbDropDesc.text = StrUtil.GetStr("可掉落奖励:");
                }                   
            }
                
            // 当前血量0,且未换BOSS（可以领取奖励）
            if (bossInfo.hp <= 0 && bossInfo.statusRewForWin == 0)
            {
                // Killed with status 0: the get-reward button and the kill icon appear along with
                // the capped reward icons.
                m_btnGetReward.gameObject.SetActive(true);
                m_sptKillIcon.gameObject.SetActive(true);

                m_group.SetGroupItemCount(completeCount);
                for (int i = 0; i < completeCount; i++)
                {
                    m_group.GetItem<UIItemIcon>(i).Init(m_configBossInfo.rewardList[i], 0, false, false, ItemTipsType.ItemSmallTips);
                    m_group.GetItem<UIItemIcon>(i).gameObject.SetActive(true);
                }
                m_lbDropDesc.text = StrUtil.GetStr("可掉落奖励:");
            }

            // 血量0，时间已经结束(可获取)
            if(bossInfo.statusRewForWin == 1)
            {
                // Status 1 checks only the hour, not hp. From bossStartTime onward or before 4
                // o'clock it shows the kill and has-reward sprites with the icons; at other hours
                // the widgets stay as the reset left them.
                if ((serverTime.Hour >= config.bossStartTime) || (serverTime.Hour >=0 && serverTime.Hour < 4))
                {
                    m_sptKillIcon.gameObject.SetActive(true);
                    m_sptHasReward.gameObject.SetActive(true);
                    m_group.SetGroupItemCount(completeCount);
                    for (int i = 0; i < completeCount; i++)
                    {
                        m_group.GetItem<UIItemIcon>(i).Init(m_configBossInfo.rewardList[i], 0, false, false, ItemTipsType.ItemSmallTips);
                        m_group.GetItem<UIItemIcon>(i).gameObject.SetActive(true);
                    }
                    m_lbDropDesc.text = StrUtil.GetStr("可掉落奖励:");
                }
            }
            // 血量0，领取过奖励
            if (bossInfo.hp <= 0 && bossInfo.statusRewForWin == -1)
            {
                // Status -1 with no hp left keeps both sprites hidden but still lists the rewards.
                m_sptKillIcon.gameObject.SetActive(false);
                m_sptHasReward.gameObject.SetActive(false);

                m_group.SetGroupItemCount(completeCount);
                for (int i = 0; i < completeCount; i++)
                {
                    m_group.GetItem<UIItemIcon>(i).Init(m_configBossInfo.rewardList[i], 0, false, false, ItemTipsType.ItemSmallTips);
                    m_group.GetItem<UIItemIcon>(i).gameObject.SetActive(true);
                }
                m_lbDropDesc.text = StrUtil.GetStr("可掉落奖励:");
            }
        }
        // 等级够，但是不是正在开启的BOSS
        else
        {
			// Not today's target: the same hidden layout as the locked case but with its own
			// message, and no return is needed because this is the last branch.
			m_lbState.text = StrUtil.GetStr("会长没有把该BOSS设为目标");
            m_sptKillIcon.gameObject.SetActive(false);
            m_lbState.gameObject.SetActive(true);
            m_lbDropDesc.gameObject.SetActive(false);
            m_lbScoreDesc.gameObject.SetActive(false);
            m_btnGetReward.gameObject.SetActive(false);
            m_btnChallenge.gameObject.SetActive(false);
            m_lbProgress.gameObject.SetActive(false);
			m_progressBar.gameObject.SetActive(false);
			m_progressBarBg.gameObject.SetActive(false);
            m_lbKillFaild.gameObject.SetActive(false);
			m_sptHasReward.gameObject.SetActive(false);
            m_group.SetGroupItemCount(0);
        }
    }
}
