/*
 * Shows the detail of one ring and handles its single action button. Open refreshes an active
 * panel or shows a new one; UpdatePanel stores the player data and sets the button, ring and hero
 * slot states from m_state (0, 1 or 2), ownership and protection. Each frame, Update counts
 * protection down on the button label and refreshes the reward labels when the minute changes.
 * OnOpt branches on the same state to challenge, confirm a give-up or show a hint, and closing
 * requests the selected list page again.
 */
using System;
using UnityEngine;

public class UIRingNewDetailPanel : UIPanelBase
{
    [Serializable]
    public class UIRingHeroInfo
    {
        public UILabel m_heroName;
        public UILabel m_heroFight;
        public UISprite m_heroIcon;
        public UIRingHeroInfo()
        {
        }

        /// <summary>
        /// Fills one hero slot from the role prototype for heroId: its name, its halfPicture sprite
        /// and the given fight value.
        /// </summary>
        public void SetHero(string heroId, int fight)
        {
            RolePrototype rolePrototype = RolePrototype.Get(heroId);
            this.m_heroName.text = rolePrototype.name;
            UIHelper.SetUISpriteTexture(this.m_heroIcon, rolePrototype.halfPicture, false, null);
            this.m_heroFight.text = fight.ToString();
        }
    }
    public UILabel m_ringTypeName;
    public UIButton m_checkBtn;
    public UIItemEx m_optState;
    public UILabel m_optLabel;
    public UIItemEx m_playerState;
    public UILabel m_playerName;
    public UILabel m_playerFight;
    public UIItemEx[] m_heroStates;
    public UIRingNewDetailPanel.UIRingHeroInfo[] m_heroInfos;
    public UIItemEx m_ringState;
    public UITimeCountDown m_timeCut;
    public UILabel m_occupyTime;
    public UILabel m_rewardPerMinNum;
    public UILabel m_curRewardNum;
    public UILabel m_robNum;
    /// <summary>
    /// Set true only while the shown ring is held by another player under protection; Update runs
    /// the countdown while it is set and clears it when protection ends.
    /// </summary>
    private bool isState;
    private RingNewPlayerDetail m_playerData;
    private RingNewAgent m_ringNewAgent;
    /// <summary>
    /// The Minutes component of the remaining occupy time at the last reward refresh.
    /// </summary>
    private int m_lastMinTime;
    public UIRingNewDetailPanel()
    {
    }

    public static void Open(RingNewPlayerDetail playerData)
    {
        UIPanelBase panel = NGUIManager.instance.GetPanel("UIRingNewDetailPanel");
        // A visible panel is updated in place instead of being shown a second time.
        if (panel != null && panel.gameObject.activeInHierarchy)
        {
            panel.UpdatePanel(playerData);
        }
        else
        {
            UIPanelBase.Show<UIRingNewDetailPanel>(playerData, false);
        }
    }

    private void OnCheckPlayer()
    {
        // Only an occupied ring (state above 0) with a nonzero player id has someone to look up.
        if (this.m_playerData.m_state > 0 && this.m_playerData.m_playerId != 0L)
        {
            NGUIManager.instance.mobaAgent.SendCheckPlayerInfo(this.m_playerData.m_playerId, SummonerDataParse.RobotType.Arena);
        }
    }

    private void OnOpt(UIItemEx ex)
    {
        if (this.m_playerData == null)
        {
            return;
        }
        if (this.m_playerData.m_state == 0)
        {
            // State 0 is a free ring: the challenge goes out with opponent id 0, and only while
            // challenge attempts remain.
            if (this.m_ringNewAgent.m_ringNewData.m_canPKTime > 0)
            {
                this.m_ringNewAgent.SendChallengeRing(this.m_playerData.m_ringNum, 0L);
            }
            else
            {
                ClientCodeMessage.DefaultHint("ring_noChallengeTimeTips", new object[0]);
            }
            return;
        }
        if (this.m_playerData.m_state == 1)
        {
            // Own ring: giving up needs confirmation, the text includes the reward accrued so far,
            // and the agent's give-up request runs only on OK.
            if (this.m_playerData.IsMe())
            {
                string strTip = ClientCodeMessage.GetText("ring_giveUpTips", new object[]
                {
                    this.m_playerData.GetCurReward()
                });
                mainThread.nguiManager.hintPanel.ShowComfirm(strTip, UIPanelHint.ComfirmType.OKAndCancel, new Action(this.m_ringNewAgent.SendGiveUpRing), string.Empty);
            }
            else if (this.m_playerData.IsOnProtect())
            {
                ClientCodeMessage.DefaultHint("ring_protectIng", new object[0]);
            }
            else if (this.m_ringNewAgent.m_ringNewData.m_canPKTime > 0)
            {
                this.m_ringNewAgent.SendChallengeRing(this.m_playerData.m_ringNum, this.m_playerData.m_playerId);
            }
            else
            {
                ClientCodeMessage.DefaultHint("ring_noChallengeTimeTips", new object[0]);
            }
        }
        else if (this.m_playerData.m_state == 2)
        {
            if (this.m_playerData.IsMe())
            {
                ClientCodeMessage.DefaultHint("ring_leitaiOwnGive", new object[0]);
            }
            else
            {
                ClientCodeMessage.DefaultHint("ring_leitaiOwnGive", new object[0]);
            }
        }
    }

    /// <summary>
    /// Shows the player block, then sets each hero slot to state 0 with the hero filled in, or to
    /// state 1 when the lineup is shorter. m_heroInfos is indexed in step with m_heroStates.
    /// </summary>
    private void SetHeroInfo()
    {
        this.m_playerState.SetState(0, true, true);
        this.m_playerName.text = this.m_playerData.m_playerName;
        this.m_playerFight.text = this.m_playerData.m_playerFight.ToString();
        for (int i = 0; i < this.m_heroStates.Length; i++)
        {
            if (i < this.m_playerData.m_heroList.Count)
            {
                this.m_heroStates[i].SetState(0, true, true);
                this.m_heroInfos[i].SetHero(this.m_playerData.m_heroList[i].m_heroId, this.m_playerData.m_heroList[i].m_heroFight);
            }
            else
            {
                this.m_heroStates[i].SetState(1, true, true);
            }
        }
    }

    private void UpdateRewardNums()
    {
        if (this.m_playerData != null && this.m_playerData.m_state != 0)
        {
            TimeSpan timeSpan = this.m_playerData.m_occupyEndDate - ServerTimeSynch.GetServerTime();
            // Only TimeSpan.Minutes (0 to 59) is compared; example: 12:30 left then 11:59 left
            // reads 12 then 11, giving one refresh.
            if (this.m_lastMinTime != timeSpan.Minutes)
            {
                this.m_curRewardNum.text = this.m_playerData.GetCurReward().ToString();
                this.m_robNum.text = this.m_playerData.GetBeRobReward().ToString();
                this.m_lastMinTime = timeSpan.Minutes;
            }
        }
    }

    private void EndTimeCutDeal()
    {
    }

    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        EventDelegate.Add(this.m_checkBtn.onClick, new EventDelegate.Callback(this.OnCheckPlayer));
        this.m_optState.AddClick(new Action<UIItemEx>(this.OnOpt), false);
    }

    public override void UpdatePanel(object parms)
    {
        this.m_playerData = (RingNewPlayerDetail)parms;
        this.m_ringNewAgent = NGUIManager.instance.ringNewAgent;
        // A ring type of 0 with a nonzero ring number falls back to the type currently selected in
        // the agent's ring data.
        if (this.m_playerData.m_ringType == 0 && this.m_playerData.m_ringNum != 0)
        {
            this.m_playerData.SetRingType(NGUIManager.instance.ringNewAgent.m_ringNewData.m_curSelectType);
        }
        // Ring types are 1-based, while the name lookup takes a 0-based index, so type 1 reads
        // entry 0.
        this.m_ringTypeName.text = RingNewConfig.GetRingTypeName(this.m_playerData.m_ringType - 1);
        // Starts the occupy countdown; its end callback, EndTimeCutDeal, does nothing.
        this.m_timeCut.Init(this.m_playerData.m_occupyEndTime, new Action(this.EndTimeCutDeal), "[7ed259]");
        this.m_rewardPerMinNum.text = this.m_playerData.m_rewardIdPerMin.ToString();
        this.m_curRewardNum.text = this.m_playerData.GetCurReward().ToString();
        this.m_robNum.text = this.m_playerData.GetBeRobReward().ToString();
        if (this.m_playerData.m_state != 0)
        {
            this.UpdateRewardNums();
        }
        // Reset before the state branches so that a reused panel does not keep counting down a
        // previous ring's protection.
        this.isState = false;
        if (this.m_playerData.m_state == 0)
        {
            this.m_optState.SetState(0, true, true);
            this.m_ringState.SetState(2, true, true);
            this.m_playerState.SetState(1, true, true);
            for (int i = 0; i < this.m_heroStates.Length; i++)
            {
                this.m_heroStates[i].SetState(2, true, true);
            }
        }
        else if (this.m_playerData.m_state == 1)
        {
            this.SetHeroInfo();
            if (this.m_playerData.IsMe())
            {
                this.m_ringState.SetState(2, true, true);
                this.m_optState.SetState(1, true, true);
            }
            else if (!this.m_playerData.IsOnProtect())
            {
                this.m_ringState.SetState(2, true, true);
                this.m_optState.SetState(2, true, true);
            }
            else
            {
                // Another player's protected ring: Update counts the protection down and then
                // switches to the states of a challengeable ring.
                this.isState = true;
                this.m_ringState.SetState(0, true, true);
                this.m_optState.SetState(3, true, true);
            }
        }
        else if (this.m_playerData.m_state == 2)
        {
            this.SetHeroInfo();
            if (this.m_playerData.IsMe())
            {
                this.m_optState.SetState(4, true, true);
            }
            else
            {
                this.m_optState.SetState(2, true, true);
            }
            this.m_ringState.SetState(1, true, true);
        }
    }

    public override void ClosePanel()
    {
        base.ClosePanel();
        // After closing, requests the selected type and page again.
        this.m_ringNewAgent.SendGetPageRings(this.m_ringNewAgent.m_ringNewData.m_curSelectType, this.m_ringNewAgent.m_ringNewData.m_curSelectPageNum, false);
    }

    private void Update()
    {
        if (this.m_playerData != null && this.isState)
        {
            TimeSpan timeSpan = this.m_playerData.m_protectEndData - ServerTimeSynch.GetServerTime();
            if (timeSpan.Ticks > 0L)
            {
                if (this.m_optLabel.gameObject.activeInHierarchy)
                {
                    // TimeSpan ticks are 100 ns, so dividing by 10,000,000 gives whole seconds,
                    // truncated; 35,000,000 ticks shows 3.
                    long seconds = timeSpan.Ticks / 10000000L;
                    this.m_optLabel.text = StrUtil.GetStr("挑战({0})", new object[]
                    {
                        seconds
                    });
                }
            }
            else
            {
                // Protection is over, so both the button and the ring go to state 2, as for an
                // unprotected occupied ring in UpdatePanel. The flag is cleared so this runs once.
                this.m_optState.SetState(2, true, true);
                this.m_ringState.SetState(2, true, true);
                this.isState = false;
            }
        }
        this.UpdateRewardNums();
    }
}
