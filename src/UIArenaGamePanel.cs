/*
 * Drives the ranked ladder panel. OpenRankPanel stores the calling hall panel and asks the UI
 * manager to show this panel. InitImp hooks UpdatathisPanel to the shared arena agent.
 * OnOpenAniEnd sends the rank request, and the reply fills m_rankInfo and m_danInfo, which
 * UpdataLeft, UpdataRight and the challenge list then draw. Buying attempts, promotion, the rule
 * text and the upgrade animation read that same data, so they expect a reply to have arrived
 * first. ClosePanel copies the remaining attempts back to the hall panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIArenaGamePanel : UIPanelBase
{
    //段位信息
    public UILabel m_danName;
    //排名
    public UILabel m_rankLabel;

    //剩余次数
    public UILabel m_remainTime;
    //当前荣誉
    public UILabel m_honorNum;

    //兑换按钮
    public UIButton m_duiHuanBtn;
    //排位规则
    public UIButton m_ruleBtn;
    //购买次数
    public UIButton m_addTimeBtn;
    //天梯排名
    public UIButton m_rankBtn;
    //排位规则按钮图标
    public UIButton ico_button;
    //布阵按钮
    public UIButton m_dealTeamBtn;
    //晋级按钮
    public UIItemEx m_promotionBtn;
    //段位图
    public UISprite m_danSpr;

    //当前奖励图
    public UIItemExGroup m_nowRewardGrid;
    //下一级奖励图标
    public UIItemExGroup m_nextRewardGrid;

    //挑战列表
    public UIItemExGroup m_enemyGrid;

    //挑战列表位置
    public UIScrollView m_scrowll;

    public GameObject m_iconGo;

    private UIArenaAgentNew arenaAgentNew;
    /// <summary>
    /// Static, so the last rank reply is shared by every instance of this panel and stays after a
    /// close. ClosePanel reads it to update the hall counter.
    /// </summary>
    private static RankingInformation m_rankInfo;
    /// <summary>
    /// Reset on every OpenRankPanel call. It is null when the panel is opened without a hall panel,
    /// and ClosePanel then skips the hall update.
    /// </summary>
    private static UIPanelArenaMain m_main;
    /// <summary>
    /// Dan row looked up from m_rankInfo.arenaLevel on each rank reply. It supplies the dan name,
    /// the sprites, the daily reward id and canFightGrade.
    /// </summary>
    private UIArenaGameInfo.DanReward m_danInfo;

    public GameObject m_teamFx;
    //按钮特效
    public GameObject m_toBtnFx;

    //在哪个阶级
    public int ce;

    //晋级特效
    public GameObject fx_upgrade_go;

    public UISprite low_rank_sprite;
    public UISprite high_rank_sprite;
    public UISprite fix_anim_bug_sprite;
    public Animator rank_upgrade_animator;

    public GameObject m_goOne;

    /// <summary>
    /// Price row picked in ShowBuyPanel and read again by SureToBuy when the player confirms. Both
    /// methods must use the same row.
    /// </summary>
    private QualityBuyTimes buyTimes;

    /// <summary>
    /// Animator state names passed to Animator.Play. They must match states in the animator
    /// controller: the upgrade state is played by CallBackUpdateRank, and the empty state by
    /// UpdatePanel to reset the animator.
    /// </summary>
    private string rank_upgrade_anim = "test_2";
    private string rank_empty_anim = "Empty";

    /// <summary>
    /// The optional argument always overwrites m_main, so a call without a hall panel clears one
    /// stored earlier.
    /// </summary>
    public static void OpenRankPanel(UIPanelArenaMain main = null)
    {
        m_main = main;
        MainThread.instance.nguiManager.ShowPanel(UIPanelName.PanelNameType.PANEL_ARENA_QUALITY);
    }

    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        arenaAgentNew = mainThread.nguiManager.arenAgentNew;
        // Assignment replaces whatever callback the shared agent held, so rank replies are routed
        // to this panel only.
        arenaAgentNew.ReCallUpdataRank = UpdatathisPanel;

        shouldHideMainCam = false;

        EventDelegate.Add(m_addTimeBtn.onClick, ShowBuyPanel);
        EventDelegate.Add(m_ruleBtn.onClick, ShowRule);
        EventDelegate.Add(m_duiHuanBtn.onClick, DuiHuanBtton);
        EventDelegate.Add(m_rankBtn.onClick, () => { UIRankingPanel.OpenRankingPanel(ArenaRankingAgent.RankingType.SUM); });
        EventDelegate.Add(ico_button.onClick, ()=>
        {
            UIItemTipsManager.GetTips(30019.ToString(), ItemTipsType.ItemSmallTips);
        });
        EventDelegate.Add(m_dealTeamBtn.onClick, OnClickDealTeam);

        // The promotion button is a UIItemEx whose click goes to ToEnterRank. It gets state 0 or 1
        // in UpdataRight.
        m_promotionBtn.AddClick(ToEnterRank);
    }

    private bool isFirstOpen = true;
    /// <summary>
    /// Empties the challenge list and hides the rank widgets, so old values are not shown while the
    /// request is pending. UpdataLeft and UpdataRight turn the widgets back on when the reply
    /// arrives.
    /// </summary>
    public override void OnOpenAni()
    {
        m_enemyGrid.SetGroupItemCount(0);
        m_toBtnFx.SetActive(false);
        m_teamFx.SetActive(false);

        m_iconGo.SetActive(false);
        m_rankLabel.gameObject.SetActive(false);
        m_danName.gameObject.SetActive(false);
        m_danSpr.gameObject.SetActive(false);
    }

    protected override void OnDispose()
    {

    }

    public override void OnOpenAniEnd()
    {
        // The rank request is sent only after the open animation ends. Its reply arrives through
        // UpdatathisPanel.
        arenaAgentNew.SendInterRank();

        // isFirstOpen is per instance, so the team effect appears only on the first open of this
        // panel object and is hidden on later opens.
        if (isFirstOpen)
        {
            m_teamFx.SetActive(true);
            isFirstOpen = false;
        }
        else
        {
            m_teamFx.SetActive(false);
        }
    }

    public override void ClosePanel()
    {
        if (m_main != null)
        {
            // Uses the static m_rankInfo, so any attempts bought here (UpdateBattleTimes) are
            // reflected on the hall panel.
            m_main.label_canChallengeCount.text = m_rankInfo.rankFightNum.ToString();
        }

        base.ClosePanel();

        m_iconGo.SetActive(false);
    }

    public override void UpdatePanel(object parms)
    {
        // Hides the hero info panel if it is still visible on top when this panel updates.
        UIPanelBase panel = MainThread.instance.nguiManager.GetPanel("heroInfoNew");
        if (panel != null && panel.gameObject.activeInHierarchy)
        {
            panel.gameObject.SetActive(false);
        }

        MainThread.instance.SetIsWait(false);

        // Turns off the upgrade effect and puts the animator in its empty state, so a promotion
        // animation from a previous visit does not replay.
        fx_upgrade_go.SetActive(false);

        rank_upgrade_animator.Play(rank_empty_anim);

        Updatahonor();
    }

    /// <summary>
    /// Rank reply callback. It stores the data, resolves the dan row, then redraws both halves. If
    /// the agent reports a successful promotion, it opens the upgrade panel and clears the flag so
    /// the panel is not shown again on the next reply.
    /// </summary>
    private void UpdatathisPanel(RankingInformation info)
    {
        m_rankInfo = info;
        // The dan table is keyed by the level as a string; for example, arenaLevel 3 looks up "3".
        m_danInfo = UIArenaGameInfo.GetInfoById(m_rankInfo.arenaLevel.ToString());
        UpdataLeft();
        UpdataRight();
        if (arenaAgentNew.IsUpSuccess)
        {
            UIArenaRankUpgradePanel.ShowPanel(this);
            arenaAgentNew.IsUpSuccess = false;
        }
    }

    private void UpdataLeft()
    {
        // Without the upgrade flag, SetRankInfo puts the current dan icon on all three rank
        // sprites.
        SetRankInfo();
        m_danName.gameObject.SetActive(true);
        m_rankLabel.gameObject.SetActive(true);

        m_danName.text = m_danInfo.name;
        m_rankLabel.text = m_rankInfo.placeForGrade.ToString();
        m_remainTime.text = m_rankInfo.rankFightNum.ToString();
    }

    private void UpdataRight()
    {
        // State 0 marks promotion as available; state 1 marks it as unavailable.
        if(m_rankInfo.isCanUpGrade)
        {
            m_promotionBtn.SetState(0, true, true);

        }
        else
        {
            m_promotionBtn.SetState(1, true, true);
        }
        m_danSpr.gameObject.SetActive(true);
        UIHelper.SetUISpriteAtlas(m_danSpr, m_danInfo.littleSprId);

        m_iconGo.SetActive(true);
        //当前奖励
        RewardData.Reward nowReward = RewardData.GetRewardByID(m_danInfo.everyDayRewardId);
        // Returning here also skips the next-dan rewards and ToFightListUpdata, so the challenge
        // list stays empty (as OnOpenAni left it) when the current dan has no reward row.
        if (nowReward == null)
        {
            return;
        }
        List<RewardData.ItemData> NowList = nowReward.itemsList;
        m_nowRewardGrid.SetGroupItemCount(NowList.Count);
        for (int k = 0; k < NowList.Count; k++)
        {
            UIMissionRewardData rewardItem = m_nowRewardGrid.GetItem<UIMissionRewardData>(k);
            rewardItem.Init(NowList[k].itemId, NowList[k].itemCnt,true);
        }

        //下一级奖励
        UIArenaGameInfo.DanReward nextInfo = UIArenaGameInfo.GetInfoById((m_rankInfo.arenaLevel + 1).ToString());
        // The next dan is looked up as arenaLevel + 1; for example, level 4 reads row "5". With no
        // such row the next-reward grid is emptied, but the challenge list is still built.
        if (nextInfo == null)
        {
            m_nextRewardGrid.SetGroupItemCount(0);
        }
        else
        {
            RewardData.Reward nextReward = RewardData.GetRewardByID(nextInfo.everyDayRewardId);
            if (nextReward == null)
            {
                // As above, a missing reward row for the next dan ends the method before the
                // challenge list is built.
                return;
            }
            List<RewardData.ItemData> nextList = nextReward.itemsList;
            m_nextRewardGrid.SetGroupItemCount(nextList.Count);
            for (int i = 0; i < nextList.Count; i++)
            {
                UIMissionRewardData rewardItem = m_nextRewardGrid.GetItem<UIMissionRewardData>(i);
                rewardItem.Init(nextList[i].itemId, nextList[i].itemCnt,true);
            }
        }
        ToFightListUpdata();
    }

    /// <summary>
    /// 更新挑战列表
    /// </summary>
    private void ToFightListUpdata()
    {
        // Stays 0 if the player's own id is not in the merged list, and then no scrolling is
        // applied.
        int index = 0;
        long id = GameData.instance.summoner.id.dbid;
        List<ChooseEnemyInformation> list = new List<ChooseEnemyInformation>();
        // The challenge list merges the challengeable enemies, the rankFirst entries and the
        // player's own row (when present). The merged list is then ordered by dunRank.
        list.AddRange(m_rankInfo.pkEnemyList);
        list.AddRange(m_rankInfo.rankFirst);
        if (m_rankInfo.ownInfo != null)
        {
            list.Add(m_rankInfo.ownInfo);
        }
        // ToCompare sorts ascending by dunRank. List.Sort is not stable, so rows with equal
        // dunRank may appear in any order.
        list.Sort(ToCompare);
        m_enemyGrid.SetGroupItemCount(list.Count);
        for (int i = 0; i < list.Count; i++)
        {
            UIRankFightInformation rankItem = m_enemyGrid.GetItem<UIRankFightInformation>(i);
            rankItem.Init(list[i], this);
            if (id == list[i].playId)
            {
                index = i;
            }
        }

        m_scrowll.ResetPosition();
        // Scrolls the player's row into view when there are more than four rows and the player is
        // past index 2. For example, with 10 rows and the player at index 6, the amount is (1/6)*4
        // ≈ 0.667. It reaches 1 at index Count-2.
        if (list.Count - 4 > 0 && index > 2)
        {
            float amount = (1.0f / (list.Count - 4)) * (index - 2);
            m_scrowll.SetDragAmount(0.0f, amount, false);
        }

    }

    /// <summary>
    /// Returns 1, -1 or 0 so that a lower dunRank sorts first.
    /// </summary>
    private int ToCompare(ChooseEnemyInformation infoOne, ChooseEnemyInformation infoTwo)
    {
        if (infoOne.dunRank > infoTwo.dunRank)
        {
            return 1;
        }
        else if (infoOne.dunRank < infoTwo.dunRank)
        {
            return -1;
        }
        return 0;
    }

    private void ShowBuyPanel()
    {

        // The VIP level sets how many purchases are allowed. Once m_rankInfo.buyTimes reaches that
        // value, only an OK notice is shown.
        int vipMaxBuy = VipConfig.GetMyVipType(VipConfig.Type.PaiWeiSaiBuyCnt);

        if (vipMaxBuy <= m_rankInfo.buyTimes)
        {
            string label = ClientCodeMessage.GetText("arena_1_10");
            mainThread.nguiManager.hintPanel.ShowComfirm(label, UIPanelHint.ComfirmType.OK);
            return;
        }

        // Looks up the price row for the next purchase number; after 2 purchases, row 3 is used. A
        // null row shows no dialog at all.
        buyTimes = QualityBuyTimes.GetQualityBuyTimes(m_rankInfo.buyTimes + 1);

        // With attempts still left, the prompt shows price, bought and cap. With none left, a
        // different text that also includes buyTimes.count is used. Both confirm through
        // SureToBuy.
        if (buyTimes != null && m_rankInfo.rankFightNum > 0)
        {
            string text = string.Format(ClientCodeMessage.GetText("ring_buyChallengeTimeTips"), buyTimes.price, m_rankInfo.buyTimes, vipMaxBuy);
            mainThread.nguiManager.hintPanel.ShowComfirm(text, UIPanelHint.ComfirmType.OKAndCancel, SureToBuy);
            return;
        }

        if (buyTimes != null)
        {
            string label = string.Format(ClientCodeMessage.GetText("arena_1_9"), buyTimes.price, buyTimes.count, m_rankInfo.buyTimes, vipMaxBuy);
            mainThread.nguiManager.hintPanel.ShowComfirm(label, UIPanelHint.ComfirmType.OKAndCancel, SureToBuy);
        }
    }

    private void SureToBuy()
    {
        if (buyTimes != null)
        {
            // Checks currency id 1 against the price of the row chosen in ShowBuyPanel. If it is
            // short, only a hint is shown and no request is sent.
            if (GameData.instance.summoner.money.IsEnoughById(1, buyTimes.price))
            {
                // The callback is set before the request is sent, so the reply reaches
                // UpdateBattleTimes.
                arenaAgentNew.ReCallUpdataTime = UpdateBattleTimes;
                arenaAgentNew.SendBuyTime();
            }
            else
            {
                ClientCodeMessage.DefaultHint(@"arena_1_11");
            }
        }
    }

    /// <summary>
    /// The argument replaces the local purchase count, and the remaining attempts rise by exactly
    /// one. The label is refreshed from that local value.
    /// </summary>
    public void UpdateBattleTimes(int addTimes)
    {
        ClientCodeMessage.DefaultHint(@"arena_1_12");
        m_rankInfo.rankFightNum++;
        m_rankInfo.buyTimes = addTimes;
        m_remainTime.text = m_rankInfo.rankFightNum.ToString();
    }

    private void ShowRule()
    {
        // The rule text is built from the current rank data, so it also depends on a rank reply
        // having arrived.
        UIPanelDescEx.Open(string.Empty, RunkRuneData.ReturnStr(m_rankInfo));
    }

    public void Updatahonor()
    {
        m_honorNum.text = GameData.instance.summoner.arenaHonourStrValue;
    }

    private void ToEnterRank(UIItemEx ex)
    {
        if (m_rankInfo.isCanUpGrade)
        {
            arenaAgentNew.SendInterUpGame();
        }
        else
        {
            string str = string.Empty;
            // A canFightGrade of 0 selects the top-dan message. Otherwise the message is formatted
            // with the dan name, placeForGrade and canFightGrade.
            if (m_danInfo.canFightGrade == 0)
            {
                str = ClientCodeMessage.GetText("rank_game_max_dan");
            }
            else
            {
                str = ClientCodeMessage.GetText("rank_game_inter_up", m_danInfo.name, m_rankInfo.placeForGrade, m_danInfo.canFightGrade);
            }
            MainThread.instance.nguiManager.hintPanel.ShowComfirm(str, UIPanelHint.ComfirmType.OK, SetNull);
        }
    }

    /// <summary>
    /// Passed as the OK callback so dismissing the dialog does nothing further.
    /// </summary>
    private void SetNull()
    {

    }

    /// <summary>
    /// Returns true only for ids found in pkEnemyList. The rankFirst entries and the player's own
    /// row do not count unless they also appear there.
    /// </summary>
    public bool IsCanToFigt(long id)
    {

        for (int i = 0; i < m_rankInfo.pkEnemyList.Count; i++)
        {
            if (m_rankInfo.pkEnemyList[i].playId == id)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True for ranks 1 to 3 inclusive; 0, negative values and 4 and above give false.
    /// </summary>
    public bool IsHaveThree(int rankNum)
    {

        if (rankNum < 4 && rankNum > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// With isUP, the low and high sprites show the previous and new dan from the agent's ids; if
    /// either row is missing, all sprites keep their old images. Without it, all three show the
    /// current dan.
    /// </summary>
    public void SetRankInfo(bool isUP=false)
    {
        if (isUP)
        {
            UIArenaGameInfo.DanReward lastInfo = UIArenaGameInfo.GetInfoById(arenaAgentNew.lastRankId.ToString());
            UIArenaGameInfo.DanReward nowInfo = UIArenaGameInfo.GetInfoById(arenaAgentNew.nowRankId.ToString());

            if (lastInfo == null || nowInfo == null)
            {
                return;
            }

            UIHelper.SetUISpriteAtlas(low_rank_sprite, lastInfo.sprId);
            UIHelper.SetUISpriteAtlas(high_rank_sprite, nowInfo.sprId);

            UIHelper.SetUISpriteAtlas(fix_anim_bug_sprite, nowInfo.sprId);
        }
        else
        {
            UIHelper.SetUISpriteAtlas(low_rank_sprite, m_danInfo.sprId);
            UIHelper.SetUISpriteAtlas(high_rank_sprite, m_danInfo.sprId);

            UIHelper.SetUISpriteAtlas(fix_anim_bug_sprite, m_danInfo.sprId);
        }
    }

    /// <summary>
    /// If the current dan id equals the agent's lastRankId, the rank did not change and static
    /// icons are shown. Otherwise the old and new icons are set and the upgrade effect and
    /// animation play. A pending grade reward id then starts the delayed reward sequence.
    /// </summary>
    public void CallBackUpdateRank()
    {
        // int.Parse throws if the dan id is not an integer string.
        if (int.Parse(m_danInfo.id) == arenaAgentNew.lastRankId)
        {
            SetRankInfo();
        }
        else
        {
            SetRankInfo(true);
            fx_upgrade_go.SetActive(true);
            rank_upgrade_animator.Play(rank_upgrade_anim);
        }
        if (arenaAgentNew.rewardIdForGrade != string.Empty)
        {
            StartCoroutine(AutoClosePanel());
        }
    }

    /// <summary>
    /// Waits 2 seconds, opens the reward panel with the stored reward id, waits 0.5 seconds more,
    /// then shows the new dan name. Clearing the id at the end stops CallBackUpdateRank from
    /// starting the sequence again. Unity stops the coroutine if this object is deactivated first.
    /// </summary>
    IEnumerator AutoClosePanel()
    {
        yield return new WaitForSeconds(2);
        MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_GETREWARD_NEW), arenaAgentNew.rewardIdForGrade);
        yield return new WaitForSeconds(0.5f);
        UIArenaGameInfo.DanReward reward = UIArenaGameInfo.GetInfoById(arenaAgentNew.nowRankId.ToString());
        ClientCodeMessage.DefaultHint(@"rank_game_up_first", reward.name);//恭喜达到{0}
        arenaAgentNew.rewardIdForGrade = string.Empty;
    }

    /// <summary>
    /// Rank reply data read by this panel and, through the static field, by ClosePanel.
    /// </summary>
    public class RankingInformation
    {
        public int buyTimes;
        public int arenaLevel;
        public bool isCanUpGrade;
        /// <summary>
        /// 在本段位的排名
        /// </summary>
        public int placeForGrade;
        /// <summary>
        /// 数组第一位 上次名次
        /// </summary>
        public int rankBefore;
        public int rankFightLimit;
        /// <summary>
        /// Remaining ranked attempts. It is shown in m_remainTime, raised locally on purchase and
        /// copied to the hall panel on close.
        /// </summary>
        public int rankFightNum;
        public int rankMax;
        public int danMax;

        /// <summary>
        /// Created empty so ToFightListUpdata can AddRange both lists even when nothing was filled
        /// in.
        /// </summary>
        public List<ChooseEnemyInformation> pkEnemyList = new List<ChooseEnemyInformation>();
        public List<ChooseEnemyInformation> rankFirst = new List<ChooseEnemyInformation>();
        public ChooseEnemyInformation ownInfo;
    }

    /// <summary>
    /// One row of the challenge list. playId is matched against the player's dbid, dunRank drives
    /// sorting and the top-three check, and allRank is sent with the fight request.
    /// </summary>
    public class ChooseEnemyInformation
    {
        public long playId;
        public string fightView;
        public int type;
        public string name;
        public int allRank;
        public int dunRank;

        /// <summary>
        /// Each entry gives one head icon in the row, matched by index to
        /// UIRankFightInformation.m_headIconList.
        /// </summary>
        public List<HeroInfo> heroList = new List<HeroInfo>();
    }

    public class HeroInfo
    {
        public string heroId;
        public string fight;
        public bool major;
    }

    private void DuiHuanBtton()
    {
        // The exchange panel's callback refreshes the honour label, since exchanging can change
        // the honour value.
        UIDuiHuanPanel.Open(ShopCode.Arena, () => { Updatahonor(); });
    }
    
    /// <summary>
    /// 布阵
    /// </summary>
    private void OnClickDealTeam()
    {
        MainThread.instance.nguiManager.ShowPanel("UIZhenYing");
    }
}
