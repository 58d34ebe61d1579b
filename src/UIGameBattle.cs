/*
 * Forwards battle HUD updates to whichever of two panels it has been given: a level panel
 * (GLPanel) and an arena panel (GAPanel), each set through its Init method and possibly null.
 * Nearly every member checks its target for null and silently does nothing when that panel is
 * absent, so calls made before InitGLPanel or InitGAPanel are dropped. SetLevelPanelActive is the
 * exception: with no level panel it stores the wanted visibility in static fields of
 * UIGameLevelPanel. The start and time-out announcements both pause the game through a coroutine
 * run on RoomRoot, which later lifts only the pause it started. Floating +HP and +MP numbers are
 * pooled prefabs placed under the level panel's head.
 */
using UnityEngine;

public class UIGameBattle
{
	public UIGameLevelPanel GLPanel;
	public UIGameArenaPanel GAPanel;

	public UIGameBattle()
	{
	}
    /// <summary>
    /// Null until a level panel is set. It reads GLPanel.jineng on every access, so after
    /// ChangeInputType it returns the newly selected skill bar.
    /// </summary>
    public UIGameJiNeng JiNengPanel
    {
        get
        {

            if (GLPanel != null)
            {
                return GLPanel.jineng;
            }
            return null;
        }
    }

	public void InitGLPanel(UIGameLevelPanel GLPanelData)
	{
		GLPanel = GLPanelData;
	}

	public void InitGAPanel(UIGameArenaPanel GAPanelData)
	{
		GAPanel = GAPanelData;
	}

	public void CloseBattlePanel()
	{
		if (GLPanel != null)
		{
			GLPanel.ClosePanel();
		}

		if (GAPanel != null)
		{
			GAPanel.ClosePanel();
		}
	}

	public void SetHead(string icon)
	{
		if(GLPanel != null)
		{
			GLPanel.head.SetHeadIcon(icon);
		}
	}

	public void SetHp(float cur, float max)
	{
		if(GLPanel != null)
		{
            // A zero max is ignored, leaving the HP display as it was.
            if (max == 0) return;
			GLPanel.head.SetHp(cur, max);
		}
	}

	public void SetMp(float cur, float max, bool immediately = false)
	{
		if(GLPanel != null)
		{
            // A zero max is ignored here as well, so the MP display keeps its previous state.
            if (max == 0) return;
			GLPanel.head.SetMp(cur, max, immediately);
		}
	}
    public void PlayShakeAni()
    {
        if (GLPanel != null)
        {
            GLPanel.head.playShakeAni();
        }
    }
    public void PlayMpAni()
    {
        if (GLPanel != null)
        {
            GLPanel.head.playMpAni();
        }
    }
    public void CloseMpAni()
    {
        if (GLPanel != null)
        {
            GLPanel.head.CloseMpAni();
        }
    }
	/// <summary>
	/// Unlike InitTime, only panels that are active and enabled receive the time, and both panels
	/// can be updated in one call. The arena panel takes it through its gameTime widget; the level
	/// panel takes it directly.
	/// </summary>
	public void SetTime(int time)
	{
		if(GAPanel != null && GAPanel.isActiveAndEnabled)
		{
			GAPanel.gameTime.InitTime(time);
		}
		if(GLPanel != null && GLPanel.isActiveAndEnabled)
		{
			GLPanel.InitTime(time);
		}
	}

	public void InitTime(int time)
	{
		if(GLPanel != null)
		{
			GLPanel.InitTime(time);
		}
	}

	public void SetLeftTime(int time)
	{
		if(GLPanel != null)
		{
			GLPanel.SetLeftTime(time);
		}
	}

	/// <summary>
	/// Unlike SetHp, there is no zero-max guard here; the values go straight to the enemy widget.
	/// </summary>
	public void SetEnemyHp(float cur, float max)
	{
		if(GLPanel != null)
		{
			GLPanel.enemy.SetHp(cur, max);
		}
	}

	public void SetEnemyIcon(string iconName)
	{
		if(GLPanel != null)
		{
			GLPanel.enemy.SetIcon(iconName);
		}
	}

	public void SetComBo(int num)
	{
		if(GLPanel != null)
		{
			GLPanel.fujiang.SetComBo(num);
		}
	}

    public void setProgress(float jdRate)
    {
        if (GLPanel != null)
        {
            // Progress is shown only in Duplicate and Routines scenes. Any other scene type
            // returns before the progress bar is touched.
            if (MainThread.instance.GetSceneType() != MapLevelInfo.SceneType.Duplicate && MainThread.instance.GetSceneType() != MapLevelInfo.SceneType.Routines)
                return;
                GLPanel.jindu.setProgress(jdRate);
        }

    }
    
	public void SetSlaveIcon(int slotId, string iconName, float cdtime = 0)
	{
		if(GLPanel != null)
		{
			GLPanel.fujiang.SetSlaveIcon(slotId, iconName, cdtime);
		}
	}
    public void SetSlaveHp(int slotId, float hpMul)
    {
        if (GLPanel != null)
        {
            GLPanel.fujiang.SetSlaveHp(slotId, hpMul);
        }
    }
	public void SetVisible(bool visible)
	{
		SetLevelPanelActive(visible);
	}

	/// <summary>
	/// Hiding always goes through. Showing is refused while the level logic is not in battle state
	/// or while the RingScore panel is open. Those early returns leave the whole method, so the
	/// arena-panel branch below is skipped too.
	/// </summary>
	public void SetLevelPanelActive(bool active)
	{
		if(GLPanel != null)
		{
			if(active)
			{
				if(!LevelLogicManage.instance.IsBattleState())
				{
					return;
				}
				//X战打开时不显示UIGameLevelPanel
				UIPanelBase	panel = NGUIManager.instance.GetPanel("RingScore");
				if (null != panel && null != panel.gameObject && panel.gameObject.activeSelf)
				{
					return;
				}
			}
            // The same flag is mirrored onto the ChaoShenZhiLu toggle and the SuoYaoTa battle
            // panel, so they show and hide together with the level panel.
            GLPanel.gameObject.SetActive(active);
            if (LevelLogicManage.instance.GetLevelType() == MapLevelInfo.LevelType.ChaoShenZhiLu)
            {
                CSZLLevel csz = MainThread.instance.nguiManager.GetPanel("CSZLevel") as CSZLLevel;
                if (csz != null && csz.gameObject.activeSelf)
                {
                    csz.SetToggleActive(active);
                }
            }
            if (LevelLogicManage.instance.IsSuoYaoTa())
            {
                UISuoYaoTaBattle suoyaotaPanel = UIPanelBase.Get<UISuoYaoTaBattle>();
                if (suoyaotaPanel != null)
                {
                    suoyaotaPanel.SetPanelActive(active);
                }
            }
		}
		else
        {
            //GLPanel 未加载时，需要暂存值
            UIGameLevelPanel.StartVaild = true;
			// Together with StartVaild set just above, this keeps the requested visibility for a
			// level panel that does not exist yet, instead of dropping it.
			UIGameLevelPanel.IsVisible = active;
		}

        if(GAPanel != null)
		{
			// Showing the arena panel is skipped after a Win, or while MainTime reports
			// IsGuoChangePlaying.
			if(active)
			{
				if(LevelLogicManage.instance.GetState() == LevelLogicManage.State.Win)
				{
					return;
				}
				if(MainTime.instance.IsGuoChangePlaying())
				{
					return;
				}
			}
			GAPanel.gameObject.SetActive(active);
        }
	}
	//初始化关卡塔防
	public void SetDefenseWave(int waveNum, int maxNum)
	{
		if(GLPanel != null)
		{
			GLPanel.fujiang.UIDefense.SetLeftWaveNum(waveNum, maxNum);
		}
	}
	//塔防挑战失败 通知UI界面
	public void IngoreDefenseWave()
	{
		if(GLPanel != null)
		{
			GLPanel.fujiang.UIDefense.IngoreWaveUI();
		}

	}

	//重置初始化血量
	public void InitCryStalBlood(BaseRole role)
	{
		if(GLPanel != null)
		{
			GLPanel.fujiang.UIDefense.InitCrystal(role);
		}
	}

	//初始化战斗开始字样 type:是第几局12345678
	public void InitTile(GuanQiaType guanQiaType,string text = "",UIGameTitleBegin.PlayType playType = UIGameTitleBegin.PlayType.None)
	{
		if(GLPanel != null)
		{
			GLPanel.titleBegin.Init(guanQiaType,text,playType);
		}

	}

	/// <summary>
	/// Masks game input for the given number of seconds. It pauses through SetGamePauseButAni only
	/// if the game was not already paused. At the end it resumes only a pause it started itself
	/// that is still in effect, so a pause opened elsewhere is left alone.
	/// </summary>
	private System.Collections.IEnumerator ResumGamePauseAfterTime(float time)
	{
		HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game, true); // 屏蔽遮罩，起到防止按钮事件重复操作的作用
		bool needPause = !MainTime.instance.IsGamePause();
		if (needPause)
		{
			MainTime.instance.SetGamePauseButAni();
		}
		yield return new WaitForSeconds(time); //time秒之后复原
		HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game, false); //关闭屏蔽
		if (needPause && MainTime.instance.IsGamePause())
		{
			MainTime.instance.ResumeGamePause();
		}
	}

	//播放boss来袭动画
	public void InitBossAppearAni()
	{
		if(GLPanel != null)
		{
			GLPanel.appearTishi.InitAni();
		}
	}

	//自动战斗状态信息
	public void SetAutoPlayState(int state)
	{
		if(GLPanel != null)
		{
			GLPanel.SetAutoPlayBtn(state);
		}
	}

	//自动战斗引导
	public void AutoPlayGuide()
	{
		if(GLPanel != null)
		{
			GLPanel.AutoPlayGuide();
		}
	}

	//根据蓝图，在指定的坐标播放2D特效 目前都在界面顶层
	public void PlayUIEffect(string effectName, Vector3 pos, float destroyTime)
	{
		// The level panel takes precedence. The arena panel is used only when no level panel is
		// set, so the effect plays on at most one panel.
		if(GLPanel != null)
		{
			GLPanel.PlayUIEffect(effectName, pos, destroyTime);
		}
		else if(GAPanel != null)
		{
			GAPanel.PlayUIEffect(effectName, pos, destroyTime);
		}
	}

	//321倒计时结束 战斗开始
	public void Play321Fight()
	{
		// Input is masked and the game held for 3 seconds, whether or not either panel exists.
		RoomRoot.instance.StartCoroutine(ResumGamePauseAfterTime(3));

		if(GLPanel != null)
		{
			GLPanel.PlayStartAni();
		}
		else if(GAPanel != null)
		{
			GAPanel.PlayStartAni();
		}
	}

	//特殊的没有倒计时，使用battletime倒计时
	public void PlayTimeOut()
	{
		//倒计时后 战斗结束文字弹出
		RoomRoot.instance.StartCoroutine(ResumGamePauseAfterTime(1));

		//将场景内角色清空
		MainThread.instance.roleManager.SetAllNull();

		// As in Play321Fight, the level panel is preferred over the arena panel, but here the
		// pause lasts 1 second.
		if (GLPanel != null)
		{
			GLPanel.PlayTimeOutAni();
		}
		else if (GAPanel != null)
		{
			GAPanel.PlayTimeOutAni();
		}
	}

	//设置剧情对话
	public void SetDialogue(string text)
	{
		if(GLPanel != null)
		{
			GLPanel.dialogue.OpenDialogue(text);
		}
	}

	//xx次数
	public void InitActivityNumber(int type)
	{
		if (GLPanel != null)
		{
			GLPanel.markObj.Init(type);
		}
	}

	public void SetActivityNumber(int num)
	{
		if(GLPanel != null)
		{
			GLPanel.markObj.SetNumber(num);
		}
	}

	//设置BOSS的总百分比伤害数值
	public void SetBossHitRateData(float data)
	{
		if (GLPanel != null)
		{
			GLPanel.fujiang.UIDefense.gameBoss.SetHitRateData(data);
		}
	}

	//显示小龙出现，Boss战役提示
	public void SetXiaoLongBattleTip(int type)
	{
		if (GLPanel != null)
		{
			GLPanel.fujiang.UIDefense.gameBoss.ShowXiaoLongBattleTip(type);
		}
	}

	//显示BOSS总伤害数值
	public void OpenBossTotalHitNum()
	{
		if (GLPanel != null)
		{
			GLPanel.fujiang.UIDefense.gameBoss.OpenTotalHitObj();
		}
	}

	/// <summary>
	/// Values of zero or less show nothing. The prefab is requested only when a level panel exists,
	/// because p stays null in the arena branch. The value travels as the load parameter and is
	/// written by LoadAddHpEnd; for example, val 25 shows "+25".
	/// </summary>
	public void PlayAddHp(int val)
	{
		if (val <= 0)
			return;
        Transform p = null;
        if (GLPanel != null)
        {
            p = GLPanel.head.transform;
        }
        else if (GAPanel != null)
        {
            p = null;
        }
        if (p == null)
            return;
        ObjectPool.LoadPrefab("AddHp", new ObjectPool.OnPrefabLoadEnd(LoadAddHpEnd), val, true);
        //播放技能条特效
        if (GLPanel != null && GLPanel.head.hpAniPanel != null)
        {
            UIHelper.PlayerEffect(GLPanel.head.hpAniPanel.gameObject, "fx_ui_nengliangqiu_xuetiao", null,null);
        }
    }

	/// <summary>
	/// Load callback. It parents the pooled object under the level panel's head and resets its
	/// rotation and scale. It then labels it with the boxed int passed from PlayAddHp and restarts
	/// both tweens from the beginning, so a reused pooled object animates again from its start
	/// state.
	/// </summary>
	private void LoadAddHpEnd(GameObject go, object para)
	{
		if(go == null)
		{
			Debuger.LogError("没找到资源：AddHp");
			return;
		}

		go.transform.parent = GLPanel.head.transform;
		go.transform.localEulerAngles = Vector3.zero;
		go.transform.localScale = Vector3.one;
		UILabel label = go.GetComponentInChildren<UILabel>();
		if(label == null)
		{
			Debuger.LogError("PlayAddHp.GetComponentInChildren<UILabel>() error");
			return;
		}
		label.text = "+" + (int)para;

		TweenAlpha tweenAlpha = go.GetComponent<TweenAlpha>();
		tweenAlpha.ResetToBeginning();
		tweenAlpha.PlayForward();
		TweenPosition tweenPos = go.GetComponent<TweenPosition>();
		tweenPos.ResetToBeginning();
		tweenPos.PlayForward();
	}

    /// <summary>
    /// Follows the same flow as PlayAddHp, using the AddMp prefab and the MP bar effect.
    /// </summary>
    public void PlayAddMp(int val)
    {
		if (val <= 0)
			return;
        Transform p = null;
        if (GLPanel != null)
        {
            p = GLPanel.head.transform;
        }
        else if (GAPanel != null)
        {
            p = null;
        }
        if (p == null)
            return;
        ObjectPool.LoadPrefab("AddMp", new ObjectPool.OnPrefabLoadEnd(LoadAddMpEnd), val, true);
        //播放技能条特效
        if (GLPanel != null && GLPanel.head.mpAniPanel != null)
        {
            UIHelper.PlayerEffect(GLPanel.head.mpAniPanel.gameObject, "fx_ui_nengliangqiu_lantiao", null, null);
        }
    }

    /// <summary>
    /// Swaps the current skill bar. isTouch selects jinengTouch, otherwise jinengJoystick is
    /// chosen, and the other bar is deactivated.
    /// </summary>
    public void ChangeInputType(bool isTouch)
    {
        if (GLPanel != null)
        {
            UIGameJiNeng next, cur;
            if (isTouch)
            {
                cur = GLPanel.jinengJoystick;
                next = GLPanel.jinengTouch;
            }
            else
            {
                cur = GLPanel.jinengTouch;
                next = GLPanel.jinengJoystick;
            }
            GLPanel.jineng = next;
            cur.gameObject.SetActive(false);
            next.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Same setup as LoadAddHpEnd, applied to the MP number.
    /// </summary>
    private void LoadAddMpEnd(GameObject go, object para)
    {
        if (go == null)
        {
            Debuger.LogError("没找到资源：AddMp");
            return;
        }

        go.transform.parent = GLPanel.head.transform;
        go.transform.localEulerAngles = Vector3.zero;
        go.transform.localScale = Vector3.one;
        UILabel label = go.GetComponentInChildren<UILabel>();
        if (label == null)
        {
            Debuger.LogError("PlayAddMp.GetComponentInChildren<UILabel>() error");
            return;
        }
        label.text = "+" + (int)para;

        TweenAlpha tweenAlpha = go.GetComponent<TweenAlpha>();
        tweenAlpha.ResetToBeginning();
        tweenAlpha.PlayForward();
        TweenPosition tweenPos = go.GetComponent<TweenPosition>();
        tweenPos.ResetToBeginning();
        tweenPos.PlayForward();
    }
}
