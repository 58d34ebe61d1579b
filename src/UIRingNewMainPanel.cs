/*
 * Runs the ring hub screen: shop, rules, own ring, history, ranking, buying attempts, an item tip
 * and the four ring types. UpdatePanel fills the labels from the agent's ring data, registers four
 * refresh callbacks on the agent and requests the own ring info. When opened with true, it also
 * requests the last selected type and page, with each 0 defaulting to 1. ClosePanel copies the
 * remaining attempts to an open arena main panel and clears the callbacks.
 */
using System;
using UnityEngine;

public class UIRingNewMainPanel : UIPanelBase
{
    public UIButton m_shopBtn;
    public UIButton m_ruleBtn;
    public UIItemEx m_myRingState;
    public UIButton m_myRingBtn;
    public UIButton m_historyBtn;
    public UIButton m_rankingBtn;
    public GameObject m_historyRedFlagObj;
    public UIButton m_buyTimeBtn;
    public UILabel m_challengeTimeLabel;
    public UIButton m_medalTipsBtn;
    public UILabel m_medalNumLabel;
    public UIButton m_ring1Btn;
    public UIButton m_ring2Btn;
    public UIButton m_ring3Btn;
    public UIButton m_ring4Btn;
    private RingNewAgent m_ringNewAgent;
    public UIRingNewMainPanel()
    {
    }

    public static void Open(bool openList = false)
    {
        UIPanelBase.Show<UIRingNewMainPanel>(openList, false);
    }

    private void OnShopOpen()
    {
        // The callback passed to the shop refreshes the count label here.
        UIDuiHuanPanel.Open(ShopCode.Contest, delegate
        {
            this.SetMedalNum();
        });
    }

    private void OnRuleOpen()
    {
        // Rule entry 3 is looked up by the string key "3"; its description is a format string
        // whose {0} receives the reward lines built below.
        RulesDesData ruleInfo = RulesDesData.GetRuleInfo(3.ToString());
        string[] rewardLines = new string[RingNewConfig.m_ringRewardList.Count];
        for (int i = 0; i < RingNewConfig.m_ringRewardList.Count; i++)
        {
            RingNewReward ringNewReward = RingNewConfig.m_ringRewardList[i];
            // One line per reward band: the rank text, cut by LimitLength to 120, then the reward
            // symbol text, each line ending in a newline.
            rewardLines[i] = string.Format("#r    {0} {1}\n", UIHelper.LimitLength(this.GetRankRange(ringNewReward.m_dowmNum, ringNewReward.m_upNum), 120), UIHelper.GetSymbolTextByRewardId(ringNewReward.m_rewardId));
        }
        string rewardText = string.Join(string.Empty, rewardLines);
        UIPanelDescEx.Open(string.Empty, string.Format(ruleInfo.m_des, rewardText));
    }

    /// <summary>
    /// Equal bounds give a single-rank text, a negative upper bound gives an open "and below" text,
    /// and anything else gives a range; example: (1,1) single, (11,-1) open, (4,10) range. Equality
    /// is checked first, so (-1,-1) reads as a single rank.
    /// </summary>
    private string GetRankRange(int left, int right)
    {
        if (left == right)
        {
            return StrUtil.GetStr("第{0}名", new object[]
            {
                left
            });
        }
        if (right < 0)
        {
            return StrUtil.GetStr("第{0}名以下", new object[]
            {
                left
            });
        }
        return StrUtil.GetStr("第{0}-{1}名", new object[]
        {
            left,
            right
        });
    }

    private void OnMyRingOpen()
    {
        this.m_ringNewAgent.SendGetMyRingInfo(true);
    }

    private void OnHistoryOpen()
    {
        // The history mark is removed first so that SetHistoryRedFlag reads the updated state.
        this.m_ringNewAgent.RemoveHistoryRecord();
        this.SetHistoryRedFlag();
        this.m_ringNewAgent.SendGetBattleHistory();
    }

    private void OnRankingOpen()
    {
        UIRankingPanel.OpenRankingPanel(ArenaRankingAgent.RankingType.Ring);
    }

    private void OnMedalTips()
    {
        UIItemTipsManager.GetTips("30212", ItemTipsType.ItemSmallTips);
    }

    private void OnBuyTime()
    {
        // When no more attempts can be bought, an OK-only notice is shown. Otherwise, the agent's
        // tip text asks for confirmation, and SendBuyPkTime runs only on OK.
        if (!this.m_ringNewAgent.m_ringNewData.CanBuyPKTime())
        {
            string strTip = ClientCodeMessage.GetText("arena_1_10", new object[0]);
            mainThread.nguiManager.hintPanel.ShowComfirm(strTip, UIPanelHint.ComfirmType.OK, null, string.Empty);
            return;
        }
        string buyTimeTips = this.m_ringNewAgent.m_ringNewData.GetBuyTimeTips();
        NGUIManager.instance.hintPanel.ShowComfirm(buyTimeTips, UIPanelHint.ComfirmType.OKAndCancel, new Action(this.m_ringNewAgent.SendBuyPkTime), string.Empty);
    }

    /// <summary>
    /// Each ring button opens its type at page 1.
    /// </summary>
    private void OnRing1Open()
    {
        this.m_ringNewAgent.SendGetPageRings(1, 1, true);
    }

    private void OnRing2Open()
    {
        this.m_ringNewAgent.SendGetPageRings(2, 1, true);
    }

    private void OnRing3Open()
    {
        this.m_ringNewAgent.SendGetPageRings(3, 1, true);
    }

    private void OnRing4Open()
    {
        this.m_ringNewAgent.SendGetPageRings(4, 1, true);
    }

    public void SetMedalNum()
    {
        this.m_medalNumLabel.text = GameData.instance.summoner.bag.GetItemByID("30212").ToString();
    }

    public void SetChallengeTime()
    {
        this.m_challengeTimeLabel.text = this.m_ringNewAgent.m_ringNewData.m_canPKTime.ToString();
    }

    public void SetHistoryRedFlag()
    {
        this.m_historyRedFlagObj.SetActive(this.m_ringNewAgent.m_ringNewData.HasNewHistory());
    }

    public void SetMyRingState()
    {
        // State 1 marks an empty own ring, state 0 an occupied one.
        if (this.m_ringNewAgent.m_ringNewData.IsMyRingEmpty())
        {
            this.m_myRingState.SetState(1, true, true);
        }
        else
        {
            this.m_myRingState.SetState(0, true, true);
        }
    }

    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        this.m_ringNewAgent = NGUIManager.instance.ringNewAgent;
        EventDelegate.Add(this.m_shopBtn.onClick, new EventDelegate.Callback(this.OnShopOpen));
        EventDelegate.Add(this.m_ruleBtn.onClick, new EventDelegate.Callback(this.OnRuleOpen));
        EventDelegate.Add(this.m_myRingBtn.onClick, new EventDelegate.Callback(this.OnMyRingOpen));
        EventDelegate.Add(this.m_historyBtn.onClick, new EventDelegate.Callback(this.OnHistoryOpen));
        EventDelegate.Add(this.m_rankingBtn.onClick, new EventDelegate.Callback(this.OnRankingOpen));
        EventDelegate.Add(this.m_buyTimeBtn.onClick, new EventDelegate.Callback(this.OnBuyTime));
        EventDelegate.Add(this.m_medalTipsBtn.onClick, new EventDelegate.Callback(this.OnMedalTips));

        EventDelegate.Add(this.m_ring1Btn.onClick, new EventDelegate.Callback(this.OnRing1Open));
        EventDelegate.Add(this.m_ring2Btn.onClick, new EventDelegate.Callback(this.OnRing2Open));
        EventDelegate.Add(this.m_ring3Btn.onClick, new EventDelegate.Callback(this.OnRing3Open));
        EventDelegate.Add(this.m_ring4Btn.onClick, new EventDelegate.Callback(this.OnRing4Open));
    }

    public override void UpdatePanel(object parms)
    {
        this.SetMedalNum();
        this.SetChallengeTime();
        this.SetHistoryRedFlag();
        this.SetMyRingState();
        // The callbacks are assigned, not added, so only the latest panel receives them;
        // ClosePanel sets them back to null.
        this.m_ringNewAgent.SetMyRingStateEvent = new Action(this.SetMyRingState);
        this.m_ringNewAgent.SetMyHistoryStateEvent = new Action(this.SetHistoryRedFlag);
        this.m_ringNewAgent.SetMyChallengeTimeEvent = new Action(this.SetChallengeTime);
        this.m_ringNewAgent.setMetalNum = new Action(this.SetMedalNum);
        this.m_ringNewAgent.SendGetMyRingInfo(false);
        // parms must be the bool passed by Open.
        bool isOpenList = (bool)parms;
        if (isOpenList)
        {
            int selectType = this.m_ringNewAgent.m_ringNewData.m_curSelectType;
            if (selectType == 0)
            {
                selectType = 1;
            }
            int pageNum = this.m_ringNewAgent.m_ringNewData.m_curSelectPageNum;
            if (pageNum == 0)
            {
                pageNum = 1;
            }
            this.m_ringNewAgent.SendGetPageRings(selectType, pageNum, true);
        }
    }

    public override void ClosePanel()
    {
        base.ClosePanel();
        UIPanelBase panel = MainThread.instance.nguiManager.GetPanel("arenaMain");
        if (panel != null && panel.gameObject.activeInHierarchy)
        {
            UIPanelArenaMain component = panel.gameObject.GetComponent<UIPanelArenaMain>();
            if (component != null)
            {
                // Keeps the arena main panel's counter in step with attempts used or bought while
                // this panel was open.
                component.label_canRingCount.text = this.m_ringNewAgent.m_ringNewData.m_canPKTime.ToString();
            }
        }
        this.m_ringNewAgent.SetMyRingStateEvent = null;
        this.m_ringNewAgent.SetMyHistoryStateEvent = null;
        this.m_ringNewAgent.SetMyChallengeTimeEvent = null;
        this.m_ringNewAgent.setMetalNum = null;
    }
}
