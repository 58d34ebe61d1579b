/*
 * Result panel shown after ring, arena, rune, MOBA or cross-server fights. Open closes the battle
 * panel and shows this one with a Cxt. UpdatePanel pauses the game, stores the Cxt, picks the mode
 * view through SetMode, and fills portraits, rewards, score tweens and MOBA kill and death tables.
 * When the opening animation ends, OnOpenAniEnd plays one of four win or lose tweens, and its
 * finish reveals the share and data buttons. A touch closes the panel and calls Cxt.onEnd, but
 * only after the score tween duration plus half a second has passed since UpdatePanel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RingScore : UIPanelBase 
{
    #region MyRegion
    public class ItemData
    {
        public string itemId;
        public int num;

        public ItemData(string id, int num)
        {
            this.itemId = id;
            this.num = num;
        }
    }

    /// <summary>
    /// Parameters for one result screen; UpdatePanel stores it in mCxt, and every button and tween
    /// handler reads it from there.
    /// </summary>
    public class Cxt
    {
        public bool hideScore = false;
        /// <summary>
        /// scoreOld, scoreAdd and stages are copied into mValue, but only when mValue's object is
        /// already active.
        /// </summary>
        public int scoreOld = 15;
        public int scoreAdd = 60;
        public int[] stages = new int[] { 10, 20, 40, 80 };
        public string addScoreFormat = "+{0}";
        /// <summary>
        /// scoreFrom and scoreTo drive mNum; the sign shown in front comes from the fight mode and
        /// the win flag.
        /// </summary>
        public int scoreFrom = 0;
        public int scoreTo = 50;
        /// <summary>
        /// Read only in RUNE_FIGHT mode; when null, the rune reward item is left as it is.
        /// </summary>
        public UIArenaOverRewardItemData over_item_data;
        public string runeId = string.Empty;
        public bool win = true;
        /// <summary>
        /// When this list has entries it is shown and animated; rewardId is looked up only when the
        /// list is empty.
        /// </summary>
        public List<ItemData> rewards = new List<ItemData>();
        public string rewardId = string.Empty;
        /// <summary>
        /// Passed to mRingOver only in RING_FIGHT mode.
        /// </summary>
        public List<ItemData> robRewards = new List<ItemData>();
        /// <summary>
        /// Role ids, one per portrait slot in mLeft and mRight; extra slots are hidden.
        /// </summary>
        public List<string> lefts = new List<string>();
        public List<string> rights = new List<string>();

        public bool RuneConvert;
        public int RuneStar;

        /// <summary>
        /// Chooses the m_state index, the share type, the data panel state and which of the ring or
        /// plain tweens plays.
        /// </summary>
        public OverScoreFlag fight_mode;

        /// <summary>
        /// MOBA战斗数据
        /// </summary>
        public MobaBattleFinalData battleData;

        //本次战斗天梯积分变化等信息
        public ArenaOverChageData arentChageData;

        /// <summary>
        /// Called after ClosePanel once a touch is accepted; may be null.
        /// </summary>
        public Action onEnd;
    }

    /// <summary>
    /// Values are cast to int for m_state.SetState, so their order must match the states of that
    /// item, for example MOBA_FIGHT selects state 3.
    /// </summary>
    public enum OverScoreFlag
    {
        RING_FIGHT = 0,             // 天梯战斗
        ARENA_FIGHT,                // 竞技场
        RUNE_FIGHT,                 // 夺宝
        MOBA_FIGHT,                 // MOBA战斗
        CROSS_FIGHT                 // 跨服竞技场
    }
    #endregion
    #region parm
    /// <summary>
    /// Hero portrait slots; slot i is shown only when lefts or rights has an entry at i.
    /// </summary>
    public UISprite[] mLeft;
    public UISprite[] mRight;
    public GameObject mBattleData;
    /// <summary>
    /// Per-slot kill and death labels for the MOBA table, mine on the left and the enemy's on the
    /// right.
    /// </summary>
    public UILabel[] mLeftKills;
    public UILabel[] mLeftDeads;
    public UILabel[] mRightKills;
    public UILabel[] mRightDeads;
    /// <summary>
    /// Playback speed given to each animated reward icon's Animator.
    /// </summary>
    public float itemAniSpeed = 1.0f;
    public UIItemExGroup mRewards;
    public UIButton mBtnTouch;
    public UIButton mBtnTouch2;
    /// <summary>
    /// Four result tweens; exactly one is played in OnOpenAniEnd, chosen by win and whether the
    /// mode is RING_FIGHT.
    /// </summary>
    public UITweenExSequence mWinTween;
    public UITweenExSequence mLostTween;
    public UITweenExSequence mWinTweenRing;
    public UITweenExSequence mLostTweenRing;
    /// <summary>
    /// Score tween; its duration also sets how long touches to close are ignored.
    /// </summary>
    public UITweenExValue mValue;

    public UITweenExNum mNum;
    //arena over stage info
    public UIArenaOverRewardItem mArenaOverRewardItem;
    public GameObject mGridRewardGO;
    public GameObject mRewardInfoTitleGO;

    public UIButton m_btnShare;

    public UIButton m_btnData;

    //arena over change info
    public UIArenaOverChage mArenaOverChage;
    //ring over info
    public UIRingOver mRingOver;

    /// <summary>
    /// Its state index is the fight_mode value.
    /// </summary>
    public UIItemEx m_state;

    public UILabel m_time;
    #endregion

    private Cxt mCxt;

    /// <summary>
    /// Time.time when UpdatePanel ran; OnTouchClose measures the close delay from it.
    /// </summary>
    private float mBeginTime;

    #region system
    /// <summary>
    /// The battle panel is closed first, so the result panel does not show over it.
    /// </summary>
    public static void Open(Cxt c)
    {
        NGUIManager.instance.battleAgent.CloseBattlePanel();
        MainThread.instance.nguiManager.ShowPanel("RingScore", c, false);
    }

    protected override void InitImp(MainThread thread, object parms)
    {
        this.mainThread = thread;
        EventDelegate.Add(this.mBtnTouch.onClick, OnTouchClose);
        EventDelegate.Add(this.mBtnTouch2.onClick, OnTouchClose);

        // Each fight mode passes its own share type to ShareSDKAdapter; any other mode shares
        // nothing.
        EventDelegate.Add(m_btnShare.onClick, () =>
        {
            if (mCxt.fight_mode == OverScoreFlag.RING_FIGHT)
            {
                // 天梯
                ShareSDKAdapter.ShareByType(5);
            }
            else if (mCxt.fight_mode == OverScoreFlag.ARENA_FIGHT)
            {
                // 竞技场
                ShareSDKAdapter.ShareByType(1);
            }
            else if (mCxt.fight_mode == OverScoreFlag.RUNE_FIGHT)
            {
                // 夺宝
                ShareSDKAdapter.ShareByType(6);
            }
            else if (mCxt.fight_mode == OverScoreFlag.MOBA_FIGHT)
            {
                //宿命战场
                ShareSDKAdapter.ShareByType(7);
            }
            else if (mCxt.fight_mode == OverScoreFlag.CROSS_FIGHT)
            {
                //跨服竞技场
                ShareSDKAdapter.ShareByType(8);
            }
        });

        // Set replaces any earlier onFinished handlers, so whichever of the four tweens plays ends
        // in OnFinishedTween.
        EventDelegate.Set(mLostTween.onFinished, OnFinishedTween);
        EventDelegate.Set(mWinTween.onFinished, OnFinishedTween);

        EventDelegate.Set(mWinTweenRing.onFinished, OnFinishedTween);
        EventDelegate.Set(mLostTweenRing.onFinished, OnFinishedTween);

        //查询战斗数据
        EventDelegate.Add(m_btnData.onClick, () =>
        {
            // 查看战斗数据
            if (mCxt.fight_mode == OverScoreFlag.CROSS_FIGHT)
            {
                MainThread.instance.nguiManager.ShowPanel("UIOverPanel", OverFriendState.CrossFight);
            }
            else
            {
                MainThread.instance.nguiManager.ShowPanel("UIOverPanel", OverFriendState.Arena);
            }
        });
    }

    /// <summary>
    /// UpdatePanel hides both buttons, so they only appear here after the result tween finishes:
    /// share only when HasShare is true, data only when there is no MOBA battleData.
    /// </summary>
    void OnFinishedTween()
    {
        if (!ShareSDKAdapter.HasShare())
        {
            m_btnShare.gameObject.SetActive(false);
        }
        else
        {
            m_btnShare.gameObject.SetActive(true);
        }

        if (mCxt.battleData != null)
        {
            m_btnData.gameObject.SetActive(false);
        }
        else
        {
            m_btnData.gameObject.SetActive(true);
        }
    }

    protected override void OnDispose()
    {
    }

    public override void ClosePanel() 
    {
        base.ClosePanel();
    }

    /// <summary>
    /// Stops the three unused tweens and restarts the chosen one; for example, a win in ARENA_FIGHT
    /// plays mWinTween, and a loss in RING_FIGHT plays mLostTweenRing.
    /// </summary>
    public override void OnOpenAniEnd()
    {
        if (mCxt.win && mCxt.fight_mode == OverScoreFlag.RING_FIGHT)
        {
            mLostTweenRing.ResetStop();
            mLostTween.ResetStop();
            mWinTween.ResetStop();
            mWinTweenRing.ResetPlay();
        }
        else if (mCxt.win)
        {
            mLostTweenRing.ResetStop();
            mWinTweenRing.ResetStop();

            mLostTween.ResetStop();
            mWinTween.ResetPlay();
        }
        else if (!mCxt.win && mCxt.fight_mode == OverScoreFlag.RING_FIGHT)
        {
            mWinTweenRing.ResetStop();
            mLostTween.ResetStop();
            mWinTween.ResetStop();
            mLostTweenRing.ResetPlay();
        }
        else
        {
            mLostTweenRing.ResetStop();
            mWinTweenRing.ResetStop();
            mWinTween.ResetStop();
            mLostTween.ResetPlay();
        }
    }

    /// <summary>
    /// Needs mCxt set. Rune fights show the reward item and, only on a win, the reward title. Arena
    /// fights show the score change, and ring fights show the robbed rewards. MOBA and cross-server
    /// fights only change the state.
    /// </summary>
    void SetMode()
    {
        m_state.SetState((int)mCxt.fight_mode);

        if (mCxt.fight_mode == OverScoreFlag.RUNE_FIGHT)
        {
            //设置奖励
            if (mCxt.over_item_data != null)
            {
                mArenaOverRewardItem.gameObject.SetActive(true);
                mArenaOverRewardItem.SetRewardItem(mCxt.over_item_data);
            }

            //显示或隐藏奖励信息
            if (mCxt.win == true)
            {
                mRewardInfoTitleGO.SetActive(true);
            }
            else
            {
                mRewardInfoTitleGO.SetActive(false);
            }
        }
        else if (mCxt.fight_mode == OverScoreFlag.ARENA_FIGHT)
        {
            this.mArenaOverChage.Init(mCxt.arentChageData);
        }
        else if (mCxt.fight_mode == OverScoreFlag.RING_FIGHT)
        {
            this.mRingOver.Init(mCxt.robRewards);
        }
    }

    /// <summary>
    /// Both buttons start hidden and are shown by OnFinishedTween. The elapsed fight time is read
    /// from the current level logic, then the game is unstopped and paused so the battle holds
    /// still behind the panel.
    /// </summary>
    public override void UpdatePanel(object parms)
    {
        m_btnData.gameObject.SetActive(false);

        m_time.text = StrUtil.GetStr("耗时:{0}", StringUtils.SceIntToMinSceStr2((int)LevelLogicManage.instance.m_curlogic.GetTimePass()));
        this.m_btnShare.gameObject.SetActive(false);

        if (MainTime.instance.IsGameStop())
        {
            MainTime.instance.SetGameStop(false);
        }
        if (!MainTime.instance.IsGamePause())
        {
            MainTime.instance.SetGamePause();
        }
        // mCxt has to be set before SetMode and the rest of this method, since they all read it.
        this.mCxt = (Cxt)parms;

        SetMode();

        this.mBeginTime = Time.time;
        // With two lefts and three slots, slots 0 and 1 show role half pictures and slot 2 is
        // hidden.
        for (int i = 0; i < this.mLeft.Length; i++)
        {
            if (i < this.mCxt.lefts.Count)
            {
                this.mLeft[i].gameObject.SetActive(true);
                var rp = RolePrototype.Get(this.mCxt.lefts[i]);
                UIHelper.SetUISpriteTexture(this.mLeft[i], rp.getHalfPicture);
            }
            else
            {
                this.mLeft[i].gameObject.SetActive(false);
            }
        }
        for (int i = 0; i < this.mRight.Length; i++)
        {
            if (i < this.mCxt.rights.Count)
            {
                this.mRight[i].gameObject.SetActive(true);
                var rp = RolePrototype.Get(this.mCxt.rights[i]);
                UIHelper.SetUISpriteTexture(this.mRight[i], rp.getHalfPicture);
            }
            else
            {
                this.mRight[i].gameObject.SetActive(false);
            }
        }

        // Resetting the tween here lets OnOpenAniEnd replay it from the start; the scene music is
        // replaced by a cheer on a win or the fail music on a loss.
        if (this.mCxt.win)
        {
            this.mWinTween.ResetStop();
            SndManage.StopSceneAllBG();
            SndManage.PlayUISnd(SndManage.UISndType.ui_cheer);
        }
        else
        {
            this.mLostTween.ResetStop();
            SndManage.StopSceneAllBG();
            SndManage.PlayFailBG();
        }

        if (mValue.gameObject.activeSelf)
        {
            mValue.gameObject.SetActive(true);
            mValue.mScoreOld = this.mCxt.scoreOld;
            mValue.mScoreAdd = this.mCxt.scoreAdd;
            mValue.mStages = this.mCxt.stages;
            mValue.mAddScoreFormat = this.mCxt.addScoreFormat;
            // Disabling around ResetToBeginning restarts the tween from its first frame with the
            // new values.
            mValue.enabled = false;
            mValue.ResetToBeginning();
            mValue.enabled = true;
        }

        if (this.mRewards.gameObject.activeSelf)
        {
            if (this.mCxt.rewards.Count != 0)
            {
                this.mRewards.SetGroupItemCount(this.mCxt.rewards.Count);
                for (int i = 0; i < this.mCxt.rewards.Count; i++)
                {
                    // Each explicit reward plays the drawAnim3 animation; Rebind clears any
                    // animator state left from an earlier showing of the panel.
                    UIItemIcon icon = this.mRewards.GetItem<UIItemIcon>(i);
                    icon.Init(this.mCxt.rewards[i].itemId, this.mCxt.rewards[i].num);
                    Animator anim = icon.transform.Find("item").GetComponent<Animator>();
                    anim.enabled = true;
                    anim.Rebind();
                    anim.Play("drawAnim3");
                    anim.speed = itemAniSpeed;
                }
            }
            else
            {
                // Rewards looked up by rewardId are shown without animation; an unknown id leaves
                // the group empty.
                RewardData.Reward r = RewardData.GetRewardAutoFillByID(this.mCxt.rewardId);
                if (r == null)
                {
                    this.mRewards.SetGroupItemCount(0);
                }
                else
                {
                    this.mRewards.SetGroupItemCount(r.itemsList.Count);
                    for (int i = 0; i < r.itemsList.Count; i++)
                    {
                        UIItemIcon icon = this.mRewards.GetItem<UIItemIcon>(i);
                        icon.Init(r.itemsList[i].itemId, r.itemsList[i].itemCnt);
                    }
                }
            }
        }


        if (mNum.transform.parent.gameObject.activeSelf)
        {
            mNum.enabled = false;

            // Only a cross-server loss shows a minus sign; for example, scoreTo 12 with a loss
            // ends as -12, while every other case shows +12.
            if (mCxt.fight_mode == OverScoreFlag.CROSS_FIGHT)
            {
                //跨服竞技场积分展示，特殊处理，因为可以掉积分
                if (mCxt.win)
                {
                    mNum.format = "+{0}";
                }
                else
                {
                    mNum.format = "-{0}";
                }
            }
            else
            {
                mNum.format = "+{0}";
            }

            mNum.from = mCxt.scoreFrom;
            mNum.to = this.mCxt.scoreTo;
            mNum.ResetToBeginning();
            mNum.Play(true);
        }


        //moba战斗数据
        if (mCxt.battleData != null)
        {
            mBattleData.SetActive(true);

            for (int i = 0; i < mLeftKills.Length; i++)
            {
                if (i < mCxt.battleData.m_meCamp.m_killingNumList.Count)
                {
                    mLeftKills[i].gameObject.SetActive(true);

                    mLeftKills[i].text = mCxt.battleData.m_meCamp.m_killingNumList[i].ToString();
                }
                else
                {
                    mLeftKills[i].gameObject.SetActive(false);
                }
            }

            for (int i = 0; i < mLeftDeads.Length; i++)
            {
                if (i < mCxt.battleData.m_meCamp.m_deathNumList.Count)
                {
                    mLeftDeads[i].gameObject.SetActive(true);

                    mLeftDeads[i].text = mCxt.battleData.m_meCamp.m_deathNumList[i].ToString();
                }
                else
                {
                    mLeftDeads[i].gameObject.SetActive(false);
                }
            }

            //右边
            for (int i = 0; i < mRightKills.Length; i++)
            {
                if (i < mCxt.battleData.m_enemyCamp.m_killingNumList.Count)
                {
                    mRightKills[i].gameObject.SetActive(true);

                    mRightKills[i].text = mCxt.battleData.m_enemyCamp.m_killingNumList[i].ToString();
                }
                else
                {
                    mRightKills[i].gameObject.SetActive(false);
                }
            }

            for (int i = 0; i < mRightDeads.Length; i++)
            {
                if (i < mCxt.battleData.m_enemyCamp.m_deathNumList.Count)
                {
                    mRightDeads[i].gameObject.SetActive(true);

                    mRightDeads[i].text = mCxt.battleData.m_enemyCamp.m_deathNumList[i].ToString();
                }
                else
                {
                    mRightDeads[i].gameObject.SetActive(false);
                }
            }
        }
        else
        {
            mBattleData.SetActive(false);
        }
    }

    #endregion

    /// <summary>
    /// For example, with mBeginTime 10 and a duration of 2, taps up to and including time 12.5 are
    /// ignored. The panel closes before onEnd runs.
    /// </summary>
    void OnTouchClose()
    {
        if (this.mBeginTime + this.mValue.duration + 0.5f >= Time.time)
        {
            return;
        }

        this.ClosePanel();
        if (this.mCxt.onEnd != null)
        {
            this.mCxt.onEnd();
        }
    }
}
