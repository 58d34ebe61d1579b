/*
 * Drives the battle HUD's slave-call slots, the combo counter, and the auto-play and leave
 * buttons. Init resets every widget and either wires or hides the buttons depending on the level
 * type. SetSlaveIcon then fills each slot through its fujItem, which handles the click, the
 * cooldown and the dead overlay, and SetSlaveHp keeps that slot's blood bar in step. SetComBo only
 * stores a number; Update calls UpdateComBo each frame, which redraws the one-, two- or
 * three-digit combo object when the number changes, and the combo is hidden two seconds after the
 * last change. Auto-play state lives in AutoPlayManage, and SetAutoPlayButtonState mirrors it on
 * the button.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UIGameFuj : MonoBehaviour
{
    [Serializable]
    public class fujItem
    {
        public UIButton callfuj;
        public UIGameCD CD;
        public UISpriteEx icon;
        public UISprite fujBloodIcon;
        public UISprite deadState;
        public UIPanel uiEffectPanel;
        float time = 0;
        //序列号。用来控制副将的召唤
        int id;

        bool isInit;

        /// <summary>
        /// Set only by changeState. When true, a non-Moba call succeeds without asking
        /// UISlaveManage and then shows the dead overlay.
        /// </summary>
        bool state = false;

        //是否开启这个功能
        bool debug = true;

        public void Init(int id, string iconName, UIPanel uiEffectPanel)
        {   
            this.id = id;
            // Init can run again for the same slot, so this guard keeps a second CallFuJiang
            // handler from being added to the button.
            if (!isInit)
            {
                callfuj.onClick.Add(new EventDelegate(CallFuJiang));
                isInit = true;
            }

            // Each Init hides the cooldown, clears the dead overlay and refills the CD sprite, so
            // a reused slot starts ready; debug returns to true so the first click gets through.
            CD.gameObject.SetActive(false);
            DeadState(false);
            CD.gameObject.GetComponent<UISprite>().fillAmount = 1f;
            this.uiEffectPanel = uiEffectPanel;

            debug = true;
        }

        /// <summary>
        /// Runs as a coroutine that the outer class starts, because fujItem is not a MonoBehaviour.
        /// It polls every frame until the battle state begins, waits half a second, then keeps
        /// polling every half second while the game is paused. After that it records guide 101 as
        /// finished and shows tip 1013, whose callback chains to tip 1014.
        /// </summary>
        public IEnumerator StartChangeHeroGuide()
        {
            while (!LevelLogicManage.instance.IsBattleState())
            {
                yield return 0;
            }
            yield return new WaitForSeconds(0.5f);
            while (MainTime.instance.IsGamePause())
            {
                yield return new WaitForSeconds(0.5f);
            }
            
            NGUIManager.instance.uiGuideAgent.SendGuideFinishedRecord("101");
            HudManager.ShowGuideMaskTips("1013", 1, -1, string.Empty, NextHeroGuideStep);
        }

        private void NextHeroGuideStep()
        {
            HudManager.ShowGuideMaskTips("1014", 1, -1, string.Empty, null);
        }

        public void changeState()
        {
            state = true;
            CallFuJiang();
        }

        /// <summary>
        /// In a Moba level every click asks UISlaveManage. Elsewhere, a click with debug and state
        /// both false returns at once, and that is what blocks calls after a success until setDebug
        /// sets debug back to true. Example, non-Moba: after Init, debug is true and UICallSlave
        /// returns true, so debug becomes false and the next click returns early.
        /// </summary>
        public void CallFuJiang()
        {
            bool canCall = false;
            if (LevelLogicManage.instance.IsMobaLevel())
            {
                canCall = UISlaveManage.instance.UICallSlave(id);
            }
            else
            {
                if (!debug && !state)
                {
                    return;
                }

                if (!state)
                {
                    canCall = UISlaveManage.instance.UICallSlave(id);
                }
                else
                {
                    canCall = true;
                }
            }

            // A failed call leaves debug and state untouched, so the player may click again.
            if (canCall)
            {
                if (state)
                {
                    DeadState(true);
                }

                debug = false;
                state = false;
            }
        }

        /// <summary>
        /// setDebug is passed to UIGameCD.setTime as its callback, and time goes in as both of the
        /// first two arguments. The bool that setDebug later receives decides whether the next
        /// click passes the early return.
        /// </summary>
        public void PlayCD(float time)
        {
            CD.gameObject.SetActive(true);
            CD.setTime(time, time, setDebug, true);
        }

        public void DeadState(bool isDead)
        {
            deadState.gameObject.SetActive(isDead);
        }

        /// <summary>
        /// Needs Init first, because uiEffectPanel comes from it. Besides storing the flag, it
        /// hides the cooldown and resets its sprite to full.
        /// </summary>
        public void setDebug(bool debug)
        {
            CD.gameObject.SetActive(false);
            CD.gameObject.GetComponent<UISprite>().fillAmount = 1f;

            //! 冷却特效
            UIHelper.ShowUIEffect(uiEffectPanel, "fx_ui_jinengcd", false, 1);

            this.debug = debug;
        }
    }

    public UISprite[] fujIcon;
    public UISprite cb1_num1;
    public UISprite cb2_num1;
    public UISprite cb2_num2;
    public UISprite cb3_num1;
    public UISprite cb3_num2;
    public UISprite cb3_num3;
    public UISprite[] fujBloodIcon;
    public fujItem[] fujiang;
    public GameObject[] fujKuang;
    public UIPanel[] uieffectPanel; 
    public GameObject comboParent;
    public GameObject combo_1;
    public GameObject combo_2;
    public GameObject combo_3;
    public GameObject combo;
    public UIButton	guaji;
	private Transform guaji01;
	private Transform guaji02;
	private Transform guaji03;

    public UIButton leave;

    public UIGameDefense UIDefense;
    public UIButton passGuideLevelBtn;
    
    /// <summary>
    /// Seconds left before the combo hides. Update subtracts frame time while debug is true, and
    /// UpdateComBo resets it to 2 on each change.
    /// </summary>
    float time = 2;
    public UIGameFuj() { }

	#region Public Function

    public void ActivePassGuideLevel()
    {
        if (passGuideLevelBtn != null)
        {
            passGuideLevelBtn.gameObject.SetActive(true);
            EventDelegate.Add(passGuideLevelBtn.onClick, MainThread.instance.roomManager.PassGuideLevel);
        }
    }

    public void ClosePassGuideLevel()
    {
        if (passGuideLevelBtn != null)
        {
            passGuideLevelBtn.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// True while a combo is on screen and its hide countdown runs.
    /// </summary>
    bool debug = false;

    /// <summary>
    /// m_comboNum is the latest value from SetComBo and m_comboLastNum the last one drawn; -1 in
    /// both means nothing to draw. m_comboMaxNum keeps the highest drawn value for GetMaxComBo.
    /// </summary>
    int m_comboNum = -1;
    int m_comboMaxNum = 0;
    
    int m_comboLastNum = -1;

    /// <summary>
    /// UpdateComBo runs first, so a change this frame restarts the countdown before it is checked.
    /// Clearing both values to -1 makes the next SetComBo redraw even if it repeats the old number.
    /// </summary>
    void Update()
    {
        UpdateComBo();

        if (debug)
        {
            time -= Time.deltaTime;
            if (time <= 0)
            {
                combo.SetActive(false);
                time = 2f;
                debug = false;
                m_comboLastNum = m_comboNum = -1;
            }
        }
    }

    private void SetCbObj(GameObject combo)
    {
        this.combo = combo;
    }

    /// <summary>
    /// Scales the current combo object to 1.3 over 0.07 seconds, then GoAnimationB returns it to 1,
    /// giving each redraw a short pulse. It acts on the combo field, so SetCbObj must run first.
    /// </summary>
    private void GoAnimationA()
    {
        TweenScale tw = TweenScale.Begin(combo, 0.07f, new Vector3(1.3f, 1.3f, 1.3f));
        tw.SetOnFinished(GoAnimationB);
    }

    private void GoAnimationB()
    {
        TweenScale.Begin(combo, 0.07f, new Vector3(1f, 1f, 1f));
    }


    /// <summary>
    /// Makes the slot-0 guide start at most once per Init.
    /// </summary>
    bool m_hasTriggerGuide = false;

    /// <summary>
    /// Slots stay hidden after this until SetSlaveIcon shows them.
    /// </summary>
    public void Init() 
    {
        for (int i = 0; i < fujBloodIcon.Length;++i )
        {
            fujBloodIcon[i].fillAmount = 1f;
        }

        combo_1.SetActive(false);
        combo_2.SetActive(false);
        combo_3.SetActive(false);

        if (UIDefense != null)
        {
            UIDefense.gameObject.SetActive(false);
        }
 
        for (int i = 0, max = fujKuang.Length; i < max; i ++)
        {
            fujKuang[i].SetActive(false);
        }

        ClosePassGuideLevel();


        // Auto-play and leave are hidden for YinDao and Leitai levels, for level play_jinbi_2, and
        // for rooms whose map has autoPlay set. Otherwise the buttons are wired with
        // EventDelegate.Set, which replaces earlier handlers, so a repeated Init does not stack
        // them.
        MapLevelInfo.LevelType lt = LevelLogicManage.instance.GetLevelType();
        //PVP的时候不要显示挂机按钮
        if (lt == MapLevelInfo.LevelType.YinDao || lt == MapLevelInfo.LevelType.Leitai
            || LevelLogicManage.instance.m_curlogic.mRoom.mMapLevelInfo.levelId == "play_jinbi_2"
			|| MainThread.instance.roomManager.GetCurrentRoom().mMapLevelInfo.autoPlay)
        {
			if (guaji != null) guaji.gameObject.SetActive(false);
			leave.gameObject.SetActive(false);
        }
        else
        {
			if (guaji != null)
			{
				EventDelegate.Set(guaji.onClick, GoGuaJi);

				guaji01 = guaji.transform.FindChild("disactive");
				guaji02 = guaji.transform.FindChild("doing");
				guaji03 = guaji.transform.FindChild("noDo");
				// The button starts in state 0 unless record 6 exists with at least one star, in
				// which case it starts in state 2.
				BattleRecord.Record record = GameData.instance.summoner.battleRecord.GetRecord("6");
				if (record == null)
				{
					SetAutoPlayButtonState(0);
				}
				else
				{
					if (record.star > 0)
					{
						SetAutoPlayButtonState(2);
					}
					else
					{
						SetAutoPlayButtonState(0);
					}
				}
			}
            if (leave != null)
            {
                EventDelegate.Set(leave.onClick, leaveAsk);
            }
        }

        m_hasTriggerGuide = false;
    }

    void leaveAsk()
    {
        UIPanelBase.Show<UIGameBattleSetting>();
    }

    /// <summary>
    /// Shows and wires leave only when LevelLogicManage reports the battle state.
    /// </summary>
    public void ShowLevelBattleButton()
    {
        if (LevelLogicManage.instance.IsBattleState())
        {
            if (leave != null)
            {
                leave.gameObject.SetActive(true);
                EventDelegate.Add(leave.onClick, leaveAsk);
            }
        }
    }

	/// <summary>
	/// Toggles auto-play only if level record 5 has a star; otherwise it shows a hint and leaves
	/// the state alone.
	/// </summary>
	public void GoGuaJi()
	{
		BattleRecord.Record record = GameData.instance.summoner.battleRecord.GetLevelRecord("5");
		if(record != null && record.star > 0)
		{
			SetGuaji(!AutoPlayManage.instance.IsAutoPlay());
		}
		else
		{
            NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("第6关可开启挂机功能"), 0);
		}
	}

	/// <summary>
	/// Reads IsAutoPlay back after setting it, so the button shows the manager's actual state: 1
	/// when on, 2 when off.
	/// </summary>
	public void SetGuaji(bool isAutoPlay)
	{
		AutoPlayManage.instance.SetAutoPlay(isAutoPlay);
		if (AutoPlayManage.instance.IsAutoPlay())
		{
			SetAutoPlayButtonState(1);
		}
		else
		{
			SetAutoPlayButtonState(2);
		}
	}

	/// <summary>
	/// Forces state 2, then masks the button with guide step 2. Passing true as the third argument
	/// makes AutoPlayGuideEnd a one-shot handler that fires on the next click only, alongside
	/// GoGuaJi.
	/// </summary>
	public void ShowAutoPlayGuide()
	{
		SetAutoPlayButtonState(2);
		GuideTable.GuideInfo guide = null;
		guide = GuideTable.GetInfo(GuideEnum.autoplay_open_guide, 2);
		if (guide == null) return;
		
		HudManager.ShowGuideMask(guaji.gameObject, guide.talkId, guide.maskAlpha, true, true);
		EventDelegate.Add(guaji.onClick, AutoPlayGuideEnd, true);
	}

	/// <summary>
	/// Ends with auto-play on whether or not it already was, and always hides the mask.
	/// </summary>
	private void AutoPlayGuideEnd()
	{
		if (!AutoPlayManage.instance.IsAutoPlay())
		{
			AutoPlayManage.instance.SetAutoPlay(true);
			SetAutoPlayButtonState(1);
		}
		HudManager.HideGuideMask();
	}

	/// <summary>
	/// Values other than 0, 1 and 2 change nothing, and a missing child is skipped.
	/// </summary>
	public void SetAutoPlayButtonState(int state)
	{
		if (guaji == null) return;
		
		switch (state)
		{
			case 0://未解锁
				if (guaji01 != null) guaji01.gameObject.SetActive(true);
				if (guaji02 != null) guaji02.gameObject.SetActive(false);
				if (guaji03 != null) guaji03.gameObject.SetActive(false);
				break;
			case 1://挂机中
				if (guaji01 != null) guaji01.gameObject.SetActive(false);
				if (guaji02 != null) guaji02.gameObject.SetActive(true);
				if (guaji03 != null) guaji03.gameObject.SetActive(false);
				break;
			case 2://未挂机
				if (guaji01 != null) guaji01.gameObject.SetActive(false);
				if (guaji02 != null) guaji02.gameObject.SetActive(false);
				if (guaji03 != null) guaji03.gameObject.SetActive(true);
				break;
			
		}
	}

    /// <summary>
    /// Only stores the value; the redraw happens in the next Update.
    /// </summary>
    public void SetComBo(int num)
    {
        m_comboNum = num;
    }

    public int GetMaxComBo()
    {
        return m_comboMaxNum;
    }

    /// <summary>
    /// Picks the display by the value's digit count. For 7 it uses combo_1 with suffix 7. For 47 it
    /// uses combo_2, putting '7' in cb2_num1 and '4' in cb2_num2. For 123 it puts '3' in cb3_num1,
    /// '2' in cb3_num2 and '1' in cb3_num3. Values of four or more digits also take the three-digit
    /// branch, which reads only the first three characters.
    /// </summary>
    void UpdateComBo()
    {
        if (m_comboNum == m_comboLastNum)
        {
            return;
        }
        
        m_comboLastNum = m_comboNum;
        
        // The maximum is updated only here, so a value overwritten before any Update draws it
        // never counts.
        if (m_comboNum > m_comboMaxNum)
        {
            m_comboMaxNum = m_comboNum;
        }
        int comboCount = m_comboNum;
        string cs;
        int length = m_comboLastNum.ToString().Length;
        if (length == 1)
        {
            if (combo_2.activeSelf)
            {
                combo_2.SetActive(false);
            }
            if (combo_3.activeSelf)
            {
                combo_3.SetActive(false);
            }

            UIHelper.SetUISpriteAtlas(cb1_num1, "war/atlas_war:ui_zhandou_"+comboCount, false);
            combo_1.SetActive(true);
            SetCbObj(combo_1);
            GoAnimationA();
        }
        else if (length == 2)
        {
            if (combo_1.activeSelf)
            {
                combo_1.SetActive(false);
            }
            if (combo_3.activeSelf)
            {
                combo_3.SetActive(false);
            }
            UIHelper.SetUISpriteAtlas(cb2_num1, "war/atlas_war:ui_zhandou_0" + comboCount.ToString()[1], false);
            UIHelper.SetUISpriteAtlas(cb2_num2, "war/atlas_war:ui_zhandou_0" + comboCount.ToString()[0], false);
            if (combo_1.activeSelf)
            {
                combo_1.SetActive(false);
            }
            combo_2.SetActive(true);
            SetCbObj(combo_2);
            GoAnimationA();
        }
        else
        {
            UIHelper.SetUISpriteAtlas(cb3_num1, "war/atlas_war:ui_zhandou_daoshu" + comboCount.ToString()[2], false);
            UIHelper.SetUISpriteAtlas(cb3_num2, "war/atlas_war:ui_zhandou_daoshu" + comboCount.ToString()[1], false);
            UIHelper.SetUISpriteAtlas(cb3_num3, "war/atlas_war:ui_zhandou_daoshu" + comboCount.ToString()[0], false);
            if (combo_1.activeSelf)
            {
                combo_1.SetActive(false);
            }
            if (combo_2.activeSelf)
            {
                combo_2.SetActive(false);
            }
            combo_3.SetActive(true);
            SetCbObj(combo_3);
            GoAnimationA();
        }

        // Starts or restarts the two-second hide countdown in Update.
        debug = true;
        time = 2f;
    }

    string[] iconNames = new string[2];


    /// <summary>
    /// slotId must index fujKuang, fujiang and uieffectPanel alike. A null or empty icon hides the
    /// slot and returns before Init, so no cooldown or guide starts. A cdtime of 0, the default,
    /// leaves the slot ready; a positive value starts its cooldown.
    /// </summary>
    public void SetSlaveIcon(int slotId, string iconName, float cdtime = 0)
    {
        if (iconName == null || iconName == string.Empty)

        {
            fujKuang[slotId].gameObject.SetActive(false);
            return;
        }

        fujKuang[slotId].gameObject.SetActive(true);

        UIHelper.SetUISpriteTexture(fujiang[slotId].icon, iconName);
        fujiang[slotId].Init(slotId, iconName, uieffectPanel[slotId]);

        // The guide starts only for slot 0, only when guide 101 has been neither sent nor
        // finished, at most once per Init, and only in a Duplicate room that is not hard.
        // StartCoroutine runs here because fujItem cannot run coroutines itself.
        if (!NGUIManager.instance.uiGuideAgent.IsHasSendFinishedGuide("101") &&
            UIGuideCheckFinish.IsUnfinishGuide("101") && 
            slotId == 0 && !m_hasTriggerGuide)
        {
            Room r = MainThread.instance.roomManager.GetCurrentRoom();
            if (r != null && r.mMapLevelInfo.sceneType == MapLevelInfo.SceneType.Duplicate && !r.mMapLevelInfo.isHard)
            {
                m_hasTriggerGuide = true;
                StartCoroutine(fujiang[slotId].StartChangeHeroGuide());
            }
        }

        if (cdtime > 0)
        {
            fujiang[slotId].PlayCD(cdtime);
        }
    }

    /// <summary>
    /// hpMul is used directly as the fill, so 0.25 fills a quarter of the bar and hides the dead
    /// overlay, while 0 or below shows the overlay.
    /// </summary>
    public void SetSlaveHp(int slotId, float hpMul)
    {
        fujiang[slotId].DeadState(hpMul <= 0);
        fujiang[slotId].fujBloodIcon.fillAmount = hpMul;
    }

    void leaveLevel()
    {
        MainThread.instance.ChangeZhucheng(null);
    }
	#endregion
}
