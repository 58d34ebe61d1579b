/*
 * Shows the player's own defence: progress, remaining time or final duration, the defence log and
 * totals, all read from the shared RingAgent. The agent and RingMain open it and call the static
 * Fresh or Close after replies. UpdatePanel redraws everything, while Update only ticks the
 * countdown and asks the agent for new info once time runs out. The give-up and reward buttons
 * send the agent's requests, whose replies refresh or close this panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RingMy : UIPanelBase
{
    public UILabel mMedal;//拥有勋章
    public UISprite mSummonerHead;//召唤师头像
    public UILabel mLevel;//召唤师等级
    public UILabel mName;//召唤师名字
    public UILabel mGrade;//当前等级称号
    public UISprite mScoreSlider;//分数进度条
    public UILabel mScore;//当级分数
    public UIItemEx mState;//守擂状态
    public UILabel mTimeLeft;//剩余守擂时间
    public UIButton mBtnGiveUp;//放弃守擂
    public UILabel mEndTime;//守擂时长
    public UILabel mEndMedal;//守擂勋章
    public UIButton mBtnReward;//领取奖励
    public UILabel mTotalScore;//获得积分
    public UILabel mTotalMedal;//获得勋章
    public UIItemExGroup mRecordGroup;//守擂日志
    public UIButton mBtnMedalTip;//宝典
    public UIButton mBtnTouchClose;//点击屏幕关闭
    public GameObject mGetRewardTip;//获得奖励小标识
    /// <summary>
    /// Set in InitImp before the first UpdatePanel, which reads it.
    /// </summary>
    RingAgent mAgent;
    public static void Open()
    {
        MainThread.instance.nguiManager.ShowPanel("RingMy", null);
    }
    /// <summary>
    /// Fresh and Close act only on an active panel, so calls made while it is closed are ignored.
    /// </summary>
    public static void Fresh()
    {
        UIPanelBase panel = MainThread.instance.nguiManager.GetPanel("RingMy");
        if (panel != null && panel.gameObject.activeInHierarchy)
        {
            panel.UpdatePanel(null);
        }
    }
    public static void Close()
    {
        UIPanelBase panel = MainThread.instance.nguiManager.GetPanel("RingMy");
        if (panel != null && panel.gameObject.activeInHierarchy)
        {
            panel.ClosePanel();
        }
    }
    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        mAgent = NGUIManager.instance.ringAgent;
        EventDelegate.Add(mBtnGiveUp.onClick, OnGiveUp);
        EventDelegate.Add(mBtnReward.onClick, OnGetReward);
        EventDelegate.Add(mBtnTouchClose.onClick, ClosePanel);
        EventDelegate.Add(mBtnMedalTip.onClick, () =>
        {
            UIItemTipsManager.GetTips(RingConfig.medal_id, ItemTipsType.ItemSmallTips);
        });
        // Draws at once on creation; later redraws come from Fresh.
        UpdatePanel(parms);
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
        SummonerData my = GameData.instance.summoner;
        RingGradeConfig cfgGrade = RingConfig.GetGradeCfg(mAgent.mGrade);

        // Same band calculation as RingMain: start of the current grade and its width, with width
        // 0 shown as full.
        int gradeStart = RingConfig.GetScore(mAgent.mGrade - 1);
        int gradeScroll = RingConfig.GetScoreNeed(mAgent.mGrade);
        mMedal.text = my.bag.GetItemByID("30212").ToString();
        // When no head sprite name is found, the atlas is cleared instead of setting a sprite.
        string headIcon = SummonerHeadPictrue.GetHeadPictureName(my.iconId, 1);
        if (!string.IsNullOrEmpty(headIcon)) mSummonerHead.spriteName = headIcon;
        else mSummonerHead.atlas = null;
        mLevel.text = string.Format("Lv{0}", my.level);
        mName.text = my.name;
        mScoreSlider.fillAmount = gradeScroll == 0 ? 1f : (float)(mAgent.mScore - gradeStart) / (float)gradeScroll;
        mScore.text = gradeScroll == 0 ? StrUtil.GetStr("满级") : string.Format("{0}/{1}", mAgent.mScore - gradeStart, gradeScroll);
        mGrade.text = cfgGrade.name;
        // State index 0 is defending, 1 win and 2 lost; defending shows the countdown, while the
        // two end states show the defence minutes and the medals the time reward table gives for
        // them.
        if (mAgent.mState == RingAgent.State.ring)
        {
            mState.SetState(0, true, true);
            TimeSpan interval = mAgent.mRingFinishTime - ServerTimeSynch.GetServerTime();
            mTimeLeft.text = StringUtils.SceIntToMinSceStr((int)interval.TotalSeconds);
        }
        else if (mAgent.mState == RingAgent.State.win)
        {
            mState.SetState(1, true, true);
            mEndTime.text = StrUtil.GetStr("{0}分钟", mAgent.mRingDuration);
            // E.g. 90 minutes against rows 30, 60, 120 shows the medals of the 60-minute reward.
            mEndMedal.text = string.Format("X{0}", RingConfig.GetMedalByTimeReward(mAgent.mRingDuration));

        }
        else if (mAgent.mState == RingAgent.State.lost)
        {
            mState.SetState(2, true, true);
            mEndTime.text = StrUtil.GetStr("{0}分钟", mAgent.mRingDuration);
            mEndMedal.text = string.Format("X{0}", RingConfig.GetMedalByTimeReward(mAgent.mRingDuration));
        }
        else
        {
            // unRing or max land here and only log.
            Debuger.LogError("状态异常:" + mAgent.mState);
        }
        int totalScore = 0;
        int totalMedal = 0;
        // Sorted on a copy so the agent's list keeps server order; the newest ringTime comes
        // first.
        List<RingAgent.Record> records = new List<RingAgent.Record>(mAgent.mRecords);
        records.Sort((r1, r2) =>
        {
            long t1 = r1.ringTime.Ticks;
            long t2 = r2.ringTime.Ticks;
            if (t1 == t2) return 0;
            if (t1 > t2) return -1;
            return 1;
        });
        // The group is resized to the record count, then each item is filled and its score and
        // medals are added to the totals.
        mRecordGroup.SetGroupItemCount(records.Count);
        for (int i = 0; i < records.Count; i++)
        {
            RingMyRecord item = mRecordGroup.GetItem<RingMyRecord>(i);
            RingAgent.Record r = records[i];
            item.Init(r);
            totalScore += r.score;
            totalMedal += RingConfig.GetMedalNum(r.rewardId);
        }
        mTotalScore.text = totalScore.ToString();
        mTotalMedal.text = string.Format("X{0}", totalMedal);
        mGetRewardTip.SetActive(mAgent.mState == RingAgent.State.win || mAgent.mState == RingAgent.State.lost);
    }
    void Update()
    {
        if (mAgent != null && mAgent.mState == RingAgent.State.ring)
        {
            // The countdown is recomputed every frame from server time; once it goes negative with
            // no refresh pending, one request is sent, and the flag suppresses repeats until the
            // reply.
            TimeSpan interval = mAgent.mRingFinishTime - ServerTimeSynch.GetServerTime();
            if (!mAgent.freshSendRingInfo && interval.TotalSeconds < 0)
                mAgent.SendRingInfo(true);
            mTimeLeft.text = StringUtils.SceIntToMinSceStr((int)interval.TotalSeconds);
        }
    }
    void OnGiveUp()
    {
        // Give-up is allowed only while defending, matching the agent's own check.
        if (mAgent.mState != RingAgent.State.ring)
        {
            Debug.LogError("状态异常:" + mAgent.mState);
            return;
        }
        mAgent.SendGiveUpRing();
    }
    void OnGetReward()
    {
        // Rewards are claimed only in win or lost; the reply in OnRingFinish closes this panel and
        // may show a reward.
        if (mAgent.mState != RingAgent.State.win && mAgent.mState != RingAgent.State.lost)
        {
            Debug.LogError("状态异常:" + mAgent.mState);
            return;
        }
        mAgent.SendRingFinish();
    }
}
