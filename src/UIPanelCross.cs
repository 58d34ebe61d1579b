/*
 * Cross-server battle panel. UpdatePanel takes a CrossInfo and fills in attempts, rank, score,
 * medal count, ranking rows and the fight button state. To buy attempts, the panel shows the price
 * from uiCrossFightInfo's cost table; after confirmation it registers UpdateFigthTime as the
 * agent's callback, then sends the request. That callback updates the counts and clears itself. On
 * close, the remaining attempts are written to an open arena main panel. Most handlers read
 * m_crossInfo, so UpdatePanel must first run with non-null data.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPanelCross : UIPanelBase
{

    public class CrossInfo      //从服务器取得的跨服战信息
    {
        //跨服战可玩次数
        public int canFightTime;
        //已经购买次数
        public int allredeayBuyTime;
        //自己排名
        public int rankNum;
        //自己分数
        public int scoreNum;
        //排行侠客信息
        public List<RankHeroInfo> rankInfoList = new List<RankHeroInfo>();
    }

    public class RankHeroInfo   //排行侠客信息
    {
        public string playId;               //玩家标识
        public string playName;             //玩家名称
        public int rankNum;            //玩家排名
        public int scoreNum;           //玩家分数
        public int serveId;
        public string headId;               //玩家头像
        public string fightNum;              //玩家战斗力
        public string serveName;             //玩家服务器名称
    }

    public UILabel m_crossTime;
    public UILabel m_rankNum;
    public UILabel m_iconNum;
    public UILabel m_scoreNum;
    public UIButton m_duihuanBtn;
    public UIButton m_ruleBtn;
    public UIButton m_historyBtn;
    public UIButton m_rankBtn;
    public UIButton m_adjustBtn;    //次数不足，去调整
    public UIButton m_buyBtn;       //直接购买
    public UIButton m_iconBtn;
    public UIItemEx m_fightBtn;     //挑战按钮
    public UIItemExGroup m_rankGroup;       //排行榜

    /// <summary>
    /// Last data passed to UpdatePanel. A null parms keeps the previous data.
    /// </summary>
    private CrossInfo m_crossInfo;
    private CrossFightAgent m_crossAgent;

    public UILabel m_crossTimeShow;

    /// <summary>
    /// Price of the next purchase. OnClickButBtn sets it and SureToBuy reads it after the confirm
    /// dialog.
    /// </summary>
    uiCrossFightInfo.CrossFightCost costInfo;

    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        m_crossAgent = NGUIManager.instance.crossFightAgent;
        //排行榜
        EventDelegate.Add(m_rankBtn.onClick, () => { UIRankingPanel.OpenRankingPanel(ArenaRankingAgent.RankingType.CrossPVP); });
        //兑换
        EventDelegate.Add(m_duihuanBtn.onClick, () => { UIDuiHuanPanel.Open(ShopCode.CrossFight, () => { SetMedalNum(); }); });
        //勋章提示按钮
        EventDelegate.Add(m_iconBtn.onClick, () =>
        {
            // Uses the same item id that SetMedalNum counts from the bag.
            UIItemTipsManager.GetTips("30226", ItemTipsType.ItemSmallTips);
        });
        //规则
        EventDelegate.Add(m_ruleBtn.onClick, ShowRule);
        //调整按钮、购买按钮
        EventDelegate.Add(m_adjustBtn.onClick, OnClickToCharge);
        //历史按钮
        EventDelegate.Add(m_historyBtn.onClick, OnClickHistoryBtn);
        //购买按钮
        EventDelegate.Add(m_buyBtn.onClick, OnClickButBtn);
        //挑战按钮
        m_fightBtn.AddClick(this.OnClickToFight);
        shouldHideMainCam = false;
    }

    protected override void OnDispose()
    {

    }

    public override void ClosePanel()
    {
        base.ClosePanel();
        // The base close runs first; after that, the arena main panel, if open and active, gets
        // the remaining attempt count and a boolsHong call on the agent.
        UIPanelBase b = MainThread.instance.nguiManager.GetPanel("arenaMain");
        if (b != null && b.gameObject.activeInHierarchy)
        {
            UIPanelArenaMain arena = b.gameObject.GetComponent<UIPanelArenaMain>();
            if (arena != null)
            {
                arena.label_canCross.text = m_crossInfo.canFightTime.ToString();
                m_crossAgent.boolsHong();
            }
        }
    }

    public override void UpdatePanel(object parms)
    {
        // isClick is set even when parms is null and the rest of the refresh is skipped.
        CrossFightAgent.isClick = true;
        if (parms != null)
            m_crossInfo = (CrossInfo)parms;
        else
            return;

        m_crossTime.text = m_crossInfo.canFightTime.ToString();
        // A rank of zero or below is shown as the unranked text.
        if (m_crossInfo.rankNum > 0)
            m_rankNum.text = m_crossInfo.rankNum.ToString();
        else
            m_rankNum.text = StrUtil.GetStr("未上榜");

        m_scoreNum.text = m_crossInfo.scoreNum.ToString();
        SetRankInfo();
        SetMedalNum();
        SetBtnState();
    }

    public void SetMedalNum()
    {
        m_iconNum.text = GameData.instance.summoner.bag.GetItemByID("30226").ToString();
    }

    public void SetRankInfo()
    {
        // Every slot is first set to the empty state 0. Then slots 0 to rankInfoList.Count-1 are
        // filled and set to state 1, so stale entries from a longer earlier list do not remain.
        for (int i = 0; i < m_rankGroup.m_itemExList.Count; i++)
        {
            UICrossFightRank temp = m_rankGroup.GetItem<UICrossFightRank>(i);
            // 非上榜
            temp.m_boolHasMan.SetState(0, true, true);
        }

        for (int i = 0; i < m_crossInfo.rankInfoList.Count; i++)
        {
            UICrossFightRank fightInfo = m_rankGroup.GetItem<UICrossFightRank>(i);
            RankHeroInfo info = m_crossInfo.rankInfoList[i];

            fightInfo.m_name.text = info.playName;
            fightInfo.m_serveName.text = info.serveName;
            fightInfo.m_fightLable.text = info.fightNum;
            fightInfo.m_score.text = info.scoreNum.ToString();
            string headName = SummonerHeadPictrue.GetHeadPictureName(info.headId, 1);
            UIHelper.SetUISpriteTexture(fightInfo.m_head, headName);
            fightInfo.playId = info.playId;
            /// 查看队伍
            EventDelegate.Set(fightInfo.m_lookInfo.onClick, () => { m_crossAgent.SendFriendInfo(fightInfo.playId); });
            // 上榜
            fightInfo.m_boolHasMan.SetState(1, true, true);
        }
    }

    /// <summary>
    /// 协议回来，更新战斗信息
    /// </summary>
    public void UpdateFigthTime(int can, int allBuy)
    {
        // Shows the hint, stores the new attempt and purchase counts, and clears ReCallUpdataTime,
        // so later buy responses do not reach this panel until SureToBuy sets it again.
        ClientCodeMessage.DefaultHint("arena_1_12");
        this.m_crossInfo.canFightTime = can;
        this.m_crossInfo.allredeayBuyTime = allBuy;
        m_crossTime.text = m_crossInfo.canFightTime.ToString();
        SetBtnState();
        m_crossAgent.ReCallUpdataTime = null;
    }

    void ShowRule()
    {
        // Builds the rule text from the current CrossInfo, so m_crossInfo must be set.
        UIPanelDescEx.Open(string.Empty, RunkRuneData.ReturnCrossStr(m_crossInfo));
    }

    void SetBtnState()
    {
        // The button gets state 1 only when attempts remain and CrossFightAgent.isOpenTime is
        // true. Outside open time, the label shows the next time frame. With no attempts left, the
        // label shows the start-challenge text.
        if (m_crossInfo.canFightTime > 0)
        {
            if (CrossFightAgent.isOpenTime())
                m_fightBtn.SetState(1, true, true);
            else
            {
                m_crossTimeShow.text = uiCrossFightInfo.GetNextTimeFrame().ToString();
                m_fightBtn.SetState(0, true, true);
            }
        }
        else
        {
            m_crossTimeShow.text = StrUtil.GetStr("开始挑战");
            m_fightBtn.SetState(0, true, true);
        }
    }

    /// <summary>
    /// 挑战快速战斗
    /// </summary>
    void OnClickToFight(UIItemEx ex)
    {
        // Checks the same two conditions as SetBtnState. Only when both hold is the fight request
        // sent; otherwise one of two hints appears.
        if (m_crossInfo.canFightTime > 0)
        {
            if (CrossFightAgent.isOpenTime())
            {
                m_crossAgent.SendToFight();
            }
            else
            {
                ClientCodeMessage.DefaultHint("cross_fight_no_to_time", uiCrossFightInfo.GetNextTimeFrame().ToString());
            }
        }
        else
        {
            ClientCodeMessage.DefaultHint("ring_noChallengeTimeTips");
        }
    }

    /// <summary>
    /// 点击去调整按钮
    /// </summary>
    void OnClickToCharge()
    {
        MainThread.instance.nguiManager.ShowPanel("UIZhenYing", UIArenaArrayPanel.ZhenYingType.Cross, false);
    }


    /// <summary>
    /// 历史按钮
    /// </summary>
    void OnClickHistoryBtn()
    {
        m_crossAgent.SendHistory();
    }

    /// <summary>
    /// 点击购买次数按钮
    /// </summary>
    void OnClickButBtn()
    {
        // vipTime is the purchase cap for the player's VIP level. For example, with a cap of 3 and
        // 3 purchases made, only the OK hint appears; with 2 made, the price for purchase 3 is
        // looked up.
        int vipTime = VipConfig.GetMyVipType(VipConfig.Type.CrossFightBuyTime);
        if (vipTime <= m_crossInfo.allredeayBuyTime)
        {
            string s = ClientCodeMessage.GetText("arena_1_10");
            mainThread.nguiManager.hintPanel.ShowComfirm(s, UIPanelHint.ComfirmType.OK);
        }
        else
        {
            // The cost table is keyed by purchase number, so the next purchase is allredeayBuyTime
            // + 1.
            costInfo = uiCrossFightInfo.GetCostCrossInfo(m_crossInfo.allredeayBuyTime + 1);
            // The two confirm texts differ by whether attempts remain. When no cost row exists for
            // that purchase number, no dialog appears.
            if (costInfo != null && m_crossInfo.canFightTime > 0)
            {
                string s = string.Format(ClientCodeMessage.GetText("ring_buyChallengeTimeTips"), costInfo.m_costIconNum, m_crossInfo.allredeayBuyTime, vipTime);
                mainThread.nguiManager.hintPanel.ShowComfirm(s, UIPanelHint.ComfirmType.OKAndCancel, SureToBuy, string.Empty);
            }
            else
            {
                if (costInfo != null)
                {
                    string s = string.Format(ClientCodeMessage.GetText("arena_1_9"), costInfo.m_costIconNum, "1", m_crossInfo.allredeayBuyTime, vipTime);
                    mainThread.nguiManager.hintPanel.ShowComfirm(s, UIPanelHint.ComfirmType.OKAndCancel, SureToBuy, string.Empty);
                }
            }
        }
    }

    /// <summary>
    /// 确认购买次数
    /// </summary>
    void SureToBuy()
    {
        if (costInfo != null)
        {
            // Checks money id 1 against the cost count before sending; otherwise only the
            // not-enough hint appears.
            if (GameData.instance.summoner.money.IsEnoughById(1, costInfo.m_costIconNum))
            {
                //更新次数
                m_crossAgent.ReCallUpdataTime = UpdateFigthTime;
                m_crossAgent.SendBuyCount();
            }
            else
                ClientCodeMessage.DefaultHint("arena_1_11");
        }
    }

}
