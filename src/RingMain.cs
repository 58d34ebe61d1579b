/*
 * Draws the arena main panel from the shared RingAgent and routes its buttons into the agent's
 * requests. The agent opens it and redraws it through the static Open and Fresh after server
 * replies. UpdatePanel rebuilds every label from agent fields and grade config, and the button
 * handlers send purchase, lineup and challenge requests whose replies call Fresh again. Update
 * keeps the hero models visible only while this panel is on top.
 */
using UnityEngine;
using System.Collections.Generic;
public class RingMain : UIPanelBase
{
    public UIRoleMods mMods;//法雕
    public UISprite mScoreSlider;//分数进度条
    public UILabel mScore;//当级分数
    public UILabel mGrade;//当前等级
    public UILabel mNextGrade;//下一等级
    public UILabel mPkCount;//挑战次数
    public UILabel mMedal;//勋章个数
    public UIButton mBtnBuyTime;//购买次数
    public UIItemEx mBtnSelHero;//阵容
    public UIItemEx mBtnStart;//挑战
    public UILabel mLabelStart;//Label
    public UIButton mBtnDesc;//规则说明
    public UIButton mBtnMedalTip;//查看宝典
    public UIButton mBtnShop;//商店
    public GameObject mGetRewardTip;//获得奖励小标识
    /// <summary>
    /// Shared agent from NGUIManager, set in InitImp; Update does nothing until it is set.
    /// </summary>
    RingAgent mAgent;
    public static void Open()
    {
        Debug.Log("擂台赛主界面打开");
        NGUIManager.instance.battleAgent.CloseBattlePanel();
        MainThread.instance.nguiManager.ShowPanel("RingMain", true);
    }
    public static void Fresh()
    {
        UIPanelBase panel = MainThread.instance.nguiManager.GetPanel("RingMain");
        // Redraws only when the panel exists and is active, so replies arriving while it is closed
        // change nothing on screen.
        if (panel != null && panel.gameObject.activeInHierarchy)
        {
            panel.UpdatePanel(null);
        }
    }
    public override void OnOpenAni()
    {
    }
    public override void OnOpenAniEnd()
    {
        // Models are shown only when no other panel covers this one; Update keeps this in step
        // afterwards.
        if (IsTop())
            mMods.ShowAndFresh(false);
    }
    public override void OnCloseAni()
    {
        mMods.Hide();
    }

    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        EventDelegate.Add(mBtnMedalTip.onClick, () =>
        {
            UIItemTipsManager.GetTips(RingConfig.medal_id, ItemTipsType.ItemSmallTips);
        });
        EventDelegate.Add(mBtnDesc.onClick, () =>
        {
            UIPanelDescEx.Open(RuleState.LeiTaiSai);
        });
        EventDelegate.Add(mBtnBuyTime.onClick, OnBuyTime);
        EventDelegate.Add(mBtnShop.onClick, () =>
        {
            UIDuiHuanPanel.Open(ShopCode.Contest, () =>
            {
                // Rereads the medal count from the bag so the label reflects shop spending.
                mMedal.text = GameData.instance.summoner.bag.GetItemByID("30212").ToString();
            });
        });
        mBtnSelHero.AddClick(OnSelHero);
        mBtnStart.AddClick(OnStartRing);
        mAgent = NGUIManager.instance.ringAgent;
    }

    protected override void OnDispose()
    {
    }

    public override void ClosePanel()
    {
        base.ClosePanel();
    }

    public override void UpdatePanel(object parms)
    {
        RingGradeConfig cfgGrade = RingConfig.GetGradeCfg(mAgent.mGrade);
        RingGradeConfig cfgGradeNext = RingConfig.GetGradeCfg(mAgent.mGrade + 1);

        // Progress within the current grade; e.g. band start 100, width 150 and score 160 give
        // fill 0.4 and text 60/150, while width 0 shows a full bar and the max-level text.
        int gradeStart = RingConfig.GetScore(mAgent.mGrade - 1);
        int gradeScroll = RingConfig.GetScoreNeed(mAgent.mGrade);
        mScoreSlider.fillAmount = gradeScroll == 0 ? 1f : (float)(mAgent.mScore - gradeStart) / (float)gradeScroll;
        mScore.text = gradeScroll == 0 ? StrUtil.GetStr("满级") : string.Format("{0}/{1}", mAgent.mScore - gradeStart, gradeScroll);
        mGrade.text = cfgGrade.name;
        mNextGrade.text = cfgGradeNext == null ? string.Empty : cfgGradeNext.name;
        mPkCount.text = mAgent.mPkCount.ToString();
        mMedal.text = GameData.instance.summoner.bag.GetItemByID("30212").ToString();
        // With no lineup from the server, the summoner's own battle list is copied in, so the
        // models and a later SendSetHeros have heroes.
        if (mAgent.mBattleHeros.Count == 0) mAgent.mBattleHeros = new List<string>(GameData.instance.summoner.GetBattleList());
        mMods.Set(mAgent.mBattleHeros, false, false);
        mMods.Hide();//由于有其他面板的动画效果层级没有了，这儿做个兼容处理
        // The lineup button uses state 0 only when not defending; the start button uses state 1
        // when no challenges remain.
        mBtnSelHero.SetState(mAgent.mState == RingAgent.State.unRing ? 0 : 1, true, true);
        if (mAgent.mState == RingAgent.State.unRing)
        {
            mLabelStart.text = StrUtil.GetStr("开始挑战");
            mBtnStart.SetState(mAgent.mPkCount == 0 ? 1 : 0,true,true);
            mGetRewardTip.SetActive(false);
        }
        else
        {
            mLabelStart.text = StrUtil.GetStr("我的擂台");
            mBtnStart.SetState( 0, true, true);
            // The reward tip shows for win or lost, matching the agent's indicator.
            mGetRewardTip.SetActive(mAgent.mState == RingAgent.State.win || mAgent.mState == RingAgent.State.lost);
        }
        mMods.Hide();//由于有其他面板的动画效果层级没有了，这儿做个兼容处理
    }
    void OnBuyTime()
    {
        RingBuyTimeConfig cfg = RingConfig.GetBuyTimeCfg(mAgent.mHaveBuyTime + 1);
        // Blocked when there is no config row for the next purchase or the VIP limit is reached;
        // e.g. 2 bought with limit 3 looks up row 3 and continues, while 3 bought stops.
        if (cfg == null || mAgent.mHaveBuyTime >= VipConfig.GetMyVipType(VipConfig.Type.LeitaiActivityBuyCnt))
        {
            NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("今天不能再够买挑战次数了"));
            return;
        }
        string hint = StrUtil.GetStr("是否花费[3caff1]{0}钻石[-]购买挑战次数[3caff1]1[-]次\n今天已经购买({1}/{2}次)", cfg.spent, mAgent.mHaveBuyTime, VipConfig.GetMyVipType(VipConfig.Type.LeitaiActivityBuyCnt));
        // Confirming sends the purchase; the agent's OnBuyTime then updates the counts and calls
        // Fresh.
        NGUIManager.instance.hintPanel.ShowComfirm(hint, UIPanelHint.ComfirmType.OKAndCancel, mAgent.SendBuyTime);
    }
    void OnSelHero(UIItemEx ie)
    {
        if (mAgent.mState != RingAgent.State.unRing)
        {
            NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("守擂中不能调整队伍"));
            return;
        }
        UIPanelHeroSelect.Cxt cxt = new UIPanelHeroSelect.Cxt();
        cxt.fightHeros.AddRange(mAgent.mBattleHeros);
        // The agent's list is replaced in place with the chosen heroes before sending, so the
        // first chosen hero becomes the main hero.
        cxt.onOk = cxt2 =>
            {
                mAgent.mBattleHeros.Clear();
                mAgent.mBattleHeros.AddRange(cxt2.fightHeros);
                mAgent.SendSetHeros();
            };
        UIPanelHeroSelect.Open(cxt);
    }
    void OnStartRing(UIItemEx ie)
    {
        // Challenging needs unRing and at least one challenge left; any other state opens the
        // defence panel instead.
        if (mAgent.mState == RingAgent.State.unRing)
        {
            if (mAgent.mPkCount == 0)
            {
                NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("挑战次数不足"));
                return;
            }
            mAgent.SendChallenge();
        }
        else
        {
            RingMy.Open();
        }
    }

    void Update()
    {
        // Skipped during open or close animations, which handle the models then.
        if (mAgent == null || isAniClosing || isAniOpening) return;
        bool activeSoul = IsTop();
        if (activeSoul && !mMods.gameObject.activeSelf)
        {
            mMods.ShowAndFresh(false);
        }
        else if (!activeSoul && mMods.gameObject.activeSelf)
        {
            mMods.Hide();
        }
    }
}
