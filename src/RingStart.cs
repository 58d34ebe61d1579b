/*
 * Pre-fight versus panel that counts down before a battle. Open builds or takes a Cxt, and
 * UpdatePanel shows three hero slots per side, the server and summoner names when fightType is not
 * None, and the seconds left. Update then counts down every frame and calls onEnd once when time
 * runs out. The tween is stopped in UpdatePanel and replayed in OnOpenAniEnd.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RingStart : UIPanelBase 
{
    #region init
	public enum FightType
    {
        CrossFight,
        None
    }

	public class Cxt
	{
        public Cxt(List<RoleData> leftSummoner, List<RoleData> rightSummoner, int time, Action onEnd, FightType type, int id, SummonerData summonerOne)
        {
            this.leftSummoner = leftSummoner;
            this.rightSummoner = rightSummoner;
            this.time = time;
            this.onEnd = onEnd;
            this.fightType = type;
            this.serveId = id;
            this.m_fightSummonerData = summonerOne;
        }

		public List<RoleData> leftSummoner;
		public List<RoleData> rightSummoner;
		/// <summary>
		/// Countdown length in seconds, measured from when UpdatePanel runs.
		/// </summary>
		public int time;
	    public Action onEnd;
        public FightType fightType;//战斗类型
        public int serveId;//服务器ID
        public SummonerData m_fightSummonerData;//战斗的召唤师信息
	}
    #endregion

    #region params
    public UIItemExGroup mLeftHeros;
    public UIItemExGroup mRightHeros;
    public UILabel mTimeLeft;
    public GameObject mNameGo;
    public UILabel m_nameLable;
    public UILabel m_serNameLable;
	public UITweenExSequence mTween;
	#endregion

    private Cxt mCxt;

    private float mBeginTime;

    /// <summary>
    /// With the defaults, fightType None hides the name block, so the id and summoner are not read.
    /// </summary>
    public static void Open(List<RoleData> leftSummoner, List<RoleData> rightSummoner, int time, Action onEnd, FightType type = FightType.None, int id = 0, SummonerData summonerOne = null)
    {
        MainThread.instance.nguiManager.ShowPanel("RingStart", new Cxt(leftSummoner, rightSummoner, time, onEnd, type, id, summonerOne));
    }

    public static void Open(Cxt c)
    {
        MainThread.instance.nguiManager.ShowPanel("RingStart", c);
    }

    #region system
    protected override void InitImp(MainThread thread, object parms)
    {
        this.mainThread = thread;
    }

    protected override void OnDispose()
    {
    }

    public override void ClosePanel()
    {
    }

    public override void OnOpenAniEnd()
    {
        this.mTween.ResetPlay();
    }

    public override void UpdatePanel(object parms)
    {
        this.mCxt = (Cxt)parms;

        this.mBeginTime = Time.time;

        if (mCxt.fightType == FightType.None)
        {
            mNameGo.SetActive(false);
        }
        else
        {
            mNameGo.SetActive(true);
            m_serNameLable.text = CrossFightAgent.GetServeName(mCxt.serveId);

            // The server name is always set in this branch; the summoner name is kept as it was
            // when no summoner data is given.
            if (mCxt.m_fightSummonerData != null)
            {
                m_nameLable.text = mCxt.m_fightSummonerData.name;
            }
        }

        // Always three slots per side; a missing index passes null, which hides that item.
        for (int i=0;i<3;i++)
        {
            RingStartHeroItem item = this.mLeftHeros.GetItem<RingStartHeroItem>(i);
            item.Init(i < this.mCxt.leftSummoner.Count ? this.mCxt.leftSummoner[i] : null);

            item = this.mRightHeros.GetItem<RingStartHeroItem>(i);
            item.Init(i < this.mCxt.rightSummoner.Count ? this.mCxt.rightSummoner[i] : null);
        }

        // Seconds left equals time minus the time passed since mBeginTime, so it equals time right
        // after UpdatePanel runs.
        float left = this.mCxt.time - Time.time + this.mBeginTime;
        this.mTimeLeft.text = StrUtil.GetStr("{0}秒", (int)left);
        this.mTween.ResetStop();
        SndManage.PlayUISnd(SndManage.UISndType.ui_pk);
    }
    #endregion

    /// <summary>
    /// Does nothing until UpdatePanel has set mCxt. Casting to int truncates, so 4.7 seconds left
    /// shows 4. After time runs out onEnd is set to null, so it fires once and the label stops
    /// changing.
    /// </summary>
    void Update()
    {
        if (mCxt == null)
        {
            return;
        }

        //如果在死亡回调中出现断网, 
        //有可能onEnd会延迟进来
        //也可能onEnd在继续之后都不会进来
        float left = this.mCxt.time - Time.time + this.mBeginTime;
        if (left < 0)
        {
            if (this.mCxt.onEnd != null)
            {
                this.mCxt.onEnd();
                this.mCxt.onEnd = null;
            }

            return;
        }

        this.mTimeLeft.text = StrUtil.GetStr("{0}秒", (int)left);
    }
}
