/*
 * Queues tutorial guides by trigger and plays them one at a time through a single UIGuideLogic.
 * Game events refill the queues: returning to the main city rebuilds the battle-level and
 * summoner-level queues and empties the others, a level change adds level guides, a finished task
 * adds mission guides, and AddOtherGuide adds a guide by id. CheckGuideStart is passed as each
 * guide's end callback, so finishing one guide pulls the next from the queues. Module-unlock
 * announcements take precedence, and FinishedOpen in UIModuleOpenLogic calls CheckGuideStart when
 * they end.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using CE;

public class UIGuideMgr
{
    static UIGuideLogic s_guideLogic = new UIGuideLogic();
	public static List<UIGuideInfo> m_curBattleLevelGuide = new List<UIGuideInfo>();       //当前关卡开始的引导
	public static List<UIGuideInfo> m_curLevelGuide       = new List<UIGuideInfo>();       //当前等级开始的引导
	public static List<UIGuideInfo> m_curMissionGuide     = new List<UIGuideInfo>();       //当前成就达成后的引导
	public static List<UIGuideInfo> m_curOtherGuide       = new List<UIGuideInfo>();       //其他引导

    public static bool IsGuidePlaying
    {
        get
        {
            return s_guideLogic.m_isGuidePlaying;
        }
    }

    static bool IsGuideStop
    {
        get
        {
            return s_guideLogic.m_isGuideStop;
        }
    }

    /// <summary>
    /// Searches the battle-level, summoner-level and mission queues in that order, and takes the
    /// first match out of its queue; m_curOtherGuide is not searched. Returning right after Remove
    /// stops the foreach from continuing over a changed list, which would throw.
    /// </summary>
    public static UIGuideInfo GetNextGuideInfo( string nextGuideId )
    {
        if ( string.IsNullOrEmpty( nextGuideId ) )
        {
            return null;
        }

		foreach (UIGuideInfo _i in m_curBattleLevelGuide)
		{
			if (_i.m_id == nextGuideId)
			{
				m_curBattleLevelGuide.Remove(_i);
				return _i;
			}
		}

		foreach (UIGuideInfo _i in m_curLevelGuide)
		{
			if (_i.m_id == nextGuideId)
			{
				m_curLevelGuide.Remove(_i);
				return _i;
			}
		}

		foreach (UIGuideInfo _i in m_curMissionGuide)
		{
			if (_i.m_id == nextGuideId)
			{
				m_curMissionGuide.Remove(_i);
				return _i;
			}
		}

		return null;
    }

    /// <summary>
    /// A stopped guide is continued before anything new starts. Otherwise one guide is dequeued
    /// with the priority battle level, then mission, then summoner level, then other. This differs
    /// from the search order in GetNextGuideInfo. With every queue empty and at most one panel
    /// open, the main city shows its mission hand tips instead.
    /// </summary>
    public static void CheckGuideStart()
    {
        if ( IsGuidePlaying && IsGuideStop )
        {
            ContinueGuide();
        }
        else
        {
            if ( IsGuidePlaying )
            {
                return;
            }

            UIGuideInfo ifno = null;

			if (m_curBattleLevelGuide.Count > 0)
			{
				ifno = m_curBattleLevelGuide[0];
				m_curBattleLevelGuide.Remove(ifno);
				s_guideLogic.StartGuide(ifno, CheckGuideStart, null);
			}
			else if (m_curMissionGuide.Count > 0)
			{
				ifno = m_curMissionGuide[0];
				m_curMissionGuide.Remove(ifno);
                s_guideLogic.StartGuide(ifno, CheckGuideStart, null);
			}
			else if (m_curLevelGuide.Count > 0)
			{
				ifno = m_curLevelGuide[0];
				m_curLevelGuide.Remove(ifno);
                s_guideLogic.StartGuide(ifno, CheckGuideStart, null);
			}
			else if (m_curOtherGuide.Count > 0)
			{
				ifno = m_curOtherGuide[0];
				m_curOtherGuide.Remove(ifno);
                s_guideLogic.StartGuide(ifno, CheckGuideStart, null);
			}
            else if (NGUIManager.instance.mainCityAgent != null && NGUIManager.instance.mainCityAgent.lastPanel != null && NGUIManager.instance.GetActivePanelCnt() <= 1)
            {
                MainThread.instance.nguiManager.mainCityAgent.lastPanel.ShowMissionHandTips();
            }
        }
    }

    public static void StopGuide()
    {
        if ( IsGuidePlaying )
        {
            s_guideLogic.StopGuide();
        }
    }

    public static void ContinueGuide()
    {
        if ( IsGuidePlaying )
        {
            s_guideLogic.ContinueGuide();
        }
    }

    /// <summary>
    /// Empties all four queues as well as interrupting the current guide, so no later
    /// CheckGuideStart picks up a pending guide.
    /// </summary>
    public static void InterruptGuide()
    {
        m_curBattleLevelGuide.Clear();
        m_curLevelGuide.Clear();
        m_curMissionGuide.Clear();
		m_curOtherGuide.Clear();
        s_guideLogic.InterruptGuide();
    }

    public static void EventInit()
    {
        GlobalEventSet.SubscribeEvent(eEventType.guide_playerGobackCity, UIGuideMgr.OnReturnMainCity, -1); //从关卡返回主城
        GlobalEventSet.SubscribeEvent(eEventType.guide_playerLevelChange, UIGuideMgr.OnCityLevelChange, -1); //召唤师等级发生变化
        GlobalEventSet.SubscribeEvent(eEventType.guide_playerMissionFinish, UIGuideMgr.OnMissionFinish, -1); //成就发生变化
    }

    /// <summary>
    /// Reads and resets one-shot flags from several agents before any early return, so each flag is
    /// consumed by this return alone. It then rebuilds the guide queues and the module queue and
    /// takes the first matching exit: a main city window, the arena or rune-room panels, the ring
    /// panel, the moba or new fight info requests, the guild boss end, or else the adventure panel
    /// followed by ReturnCityGuide.
    /// </summary>
    public static bool OnReturnMainCity(CE.EventArgs eventArgs = null)
    {
		MapLevelInfo lastLevelInfo = MainThread.instance.roomManager.GetLastRoom();
		ArenaMode mode = ArenaManager.arenaRoomMode;
		ArenaManager.arenaRoomMode = ArenaMode.None;
		bool isLastLevelFight = NGUIManager.instance.mobaAgent.m_lastLevelFight;
		NGUIManager.instance.mobaAgent.m_lastLevelFight = false;
		NGUIManager.instance.adventureAgent.isFighting = false;
        bool isLastLevelFightNew = NGUIManager.instance.cszlAgentNew.m_lastLevelFight;
        NGUIManager.instance.cszlAgentNew.m_lastLevelFight = false;
        MainThread.instance.SetIsWait(isLastLevelFightNew);
		bool isFirstGetAdvent = NGUIManager.instance.giftBagAgent.m_isFirstGetAdvent;
		NGUIManager.instance.giftBagAgent.m_isFirstGetAdvent = false;
        NGUIManager.instance.giftBagAgent.UpdateIcon = true;
        NGUIManager.instance.giftBagAgent.IsUpdateIcon = true;
        bool isUTime = NGUIManager.instance.titileNameAgent.isUpdateTime;
        NGUIManager.instance.titileNameAgent.isUpdateTime = false;
		//战斗等级开始引导
		m_curBattleLevelGuide.Clear ();
		List<UIGuideInfo> list;
		string battleLevelId = GameModuleMgr.GetLastBattleLevel();
		list = NGUIManager.instance.uiGuideAgent.GetGuideByCondition (0, battleLevelId);
		if (list != null && list.Count > 0) {
			foreach(UIGuideInfo _i in list)
			{
				if (!m_curBattleLevelGuide.Contains(_i))
				{
					m_curBattleLevelGuide.Add(_i);
				}
			}
		}

        //召唤师等级引导
        m_curLevelGuide.Clear();
        int level = (int)GameData.instance.summoner.level;
        list = NGUIManager.instance.uiGuideAgent.GetGuideByCondition(1, level.ToString());
        if (list != null && list.Count > 0)
        {
            foreach (UIGuideInfo _i in list)
            {
                if (!m_curLevelGuide.Contains(_i))
                {
                    m_curLevelGuide.Add(_i);
                }
            }
        }

		//清空满足条件的任务引导
		m_curMissionGuide.Clear ();

		//清空手动添加的引导
		m_curOtherGuide.Clear ();

		//模块开启
		GameModuleMgr.CheckHasModuleOpen ();

        // The level agent's main city window is tried only when no module is queued. Returning
        // true here skips the rest of the flow, including guides.
        if (!GameModuleMgr.IsHasModuleOpen() && MainThread.instance.nguiManager.levelAgent.ShowMaincityWnd())
        {
            return true;
        }

		if (isFirstGetAdvent && !AutoPlayManage.instance.m_isTestRobot) {
			MainThread.instance.nguiManager.ShowPanel("UiQiYun", null, false);
		}
        if (isUTime)
        {
            // Sets the title timer to ten seconds past the current server time.
            NGUIManager.instance.titileNameAgent.time = ServerTimeSynch.GetServerTime().AddSeconds(10d);
        }
        // When this window is shown, the method returns at once and ReturnCityGuide is left with
        // the agent as its callback.
        if (!AutoPlayManage.instance.m_isTestRobot && MainThread.instance.nguiManager.qiyuAgent.ShowMaincityWnd(ReturnCityGuide))
        {
            return true;
        }

		// Arena and rune-room returns open their own panels and skip the guide start. A
		// cross-fight return only sends a request and then carries on through the checks below.
		if (mode == ArenaMode.ArenaRoom) {
			//竞技场或战斗轮盘
			MainThread.instance.SetIsWait(true);
			MainThread.instance.nguiManager.ShowPanel (UIPanelName.PanelNameType.PANEL_ARENA_QUALITY, null);
			return true;
		} else if (mode == ArenaMode.RuneFightRoom) {
			MainThread.instance.nguiManager.warStudioAgent.OpenMainPanel();
			MainThread.instance.nguiManager.ShowPanel(UIPanelName.PanelNameType.PANEL_RUNE_OP_INFOS_PANEL,UIWarStudioManager.lastRuneOpInfos);
			return true;
		} else if (mode == ArenaMode.CrossFightRoom) {
			MainThread.instance.nguiManager.crossFightAgent.SendCrossInfo();
		}

		if (lastLevelInfo != null && lastLevelInfo.levelId == "play_leitai") {
			UIRingNewMainPanel.Open(true);

			return true;
		} else if (isLastLevelFight) {
			NGUIManager.instance.mobaAgent.SendGetInfo (false);
			return true;
        } else if (isLastLevelFightNew)
        {
            MainThread.instance.nguiManager.cszlAgentNew.SendGetInfo();
            return true;
        }
        bool isLastLevelFightBoss = NGUIManager.instance.gameGuildAgent.m_lastGuildBossFight;
        if (isLastLevelFightBoss)
        {
            NGUIManager.instance.gameGuildAgent.onChallengeEnd();
            return true;
        }
        MainThread.instance.nguiManager.adventureAgent.BackAdventurePanel ();
        ReturnCityGuide();

        return true;
    }

    /// <summary>
    /// Module announcements win over guides: guides start here only when StartModuleOpen found
    /// nothing queued. If a guide did start while only the main panel is open, the mission hand
    /// tips are hidden so they do not overlap it.
    /// </summary>
    static void ReturnCityGuide()
    {
        if (!GameModuleMgr.StartModuleOpen())
        {
            //开始引导
            CheckGuideStart();
            if (IsGuidePlaying && NGUIManager.instance.GetActivePanelCnt() == 1 && NGUIManager.instance.mainCityAgent != null && NGUIManager.instance.mainCityAgent.lastPanel != null)
            {
                MainThread.instance.nguiManager.mainCityAgent.lastPanel.HideMissionHandTips();
            }
        }
    }

    public static bool OnCityLevelChange(CE.EventArgs eventArgs = null)
    {
        //等级开始引导
        int level = (int)GameData.instance.summoner.level;
        List<UIGuideInfo> list = NGUIManager.instance.uiGuideAgent.GetGuideByCondition(1, level.ToString());

        if (list != null && list.Count > 0 && list != null && list.Count > 0)
        {
            foreach (UIGuideInfo _i in list)
            {
                if (!m_curLevelGuide.Contains(_i))
                {
                    m_curLevelGuide.Add(_i);
                }
            }
        }

        // The order of the && terms matters. CheckLevelModuleOpen, which queues level modules,
        // runs only when no room change is under way and the player is in the main city. When it
        // starts announcements, the guide check is skipped and FinishedOpen calls CheckGuideStart
        // later.
        if (!MainThread.instance.roomManager.isChangeing && MainThread.instance.IsMainCity() && !GameModuleMgr.CheckLevelModuleOpen() && !IsGuidePlaying)
        {
            CheckGuideStart();
        }
        return true;
    }

    /// <summary>
    /// Expects eventArgs.m_obj to hold the task id string. Guides are looked up with condition 3
    /// but modules with condition 2 for the same task, and both are only queued here, not started.
    /// </summary>
    public static bool OnMissionFinish(CE.EventArgs eventArgs = null)
    {
        string taskId = (string)eventArgs.m_obj;
        List<UIGuideInfo> list = NGUIManager.instance.uiGuideAgent.GetGuideByCondition(3, taskId);

        if (list != null && list.Count > 0 && list != null && list.Count > 0)
        {
            foreach (UIGuideInfo _i in list)
            {
                if (!m_curMissionGuide.Contains(_i))
                {
                    m_curMissionGuide.Add(_i);
                }
            }
        }
		//开启模块
		GameModuleMgr.CheckMissionFinishedOpen(taskId);
        return true;
    }

    public static void AddOtherGuide(string guideNum)
    {
        UIGuideInfo gi = NGUIManager.instance.uiGuideAgent.GetUnfinishGuideById(guideNum);

        if (gi != null && !m_curOtherGuide.Contains(gi))
        {
            m_curOtherGuide.Add(gi);
			//解决引导过程中，一次添加其他引导，此方法里过滤掉正在引导的情况下，这次添加无效--如果没有则不会开始其他引导
			CheckGuideStart ();
        }
    }

    /// <summary>
    /// Bypasses the queues and starts the guide at once, but only when no guide is playing;
    /// otherwise the call does nothing.
    /// </summary>
    public static void PlayGuideImmidiately( string guideNum, Action endFunEx = null )
    {
        UIGuideInfo info = NGUIManager.instance.uiGuideAgent.GetUnfinishGuideById( guideNum );

        if ( info != null && !IsGuidePlaying )
        {
            s_guideLogic.StartGuide( info, CheckGuideStart, endFunEx );
        }
    }

    /// <summary>
    /// Takes the guide straight from UIGuideConfig instead of GetUnfinishGuideById, and starts it
    /// through StartGuideWithoutCheck when no guide is playing.
    /// </summary>
    public static void PlayGuideWithoutCheck(string guideNum, Action endFunEx)
    {
        UIGuideInfo info = UIGuideConfig.GetGuideInfo(guideNum);

        if (info != null && !IsGuidePlaying)
        {
            s_guideLogic.StartGuideWithoutCheck(info, CheckGuideStart, endFunEx);
        }
    }

    /// <summary>
    /// Replacing the UIGuideLogic discards whatever state the old instance held, so the next login
    /// starts with a fresh one.
    /// </summary>
    public static void BackToLogin()
    {
        InterruptGuide();
        s_guideLogic = new UIGuideLogic();
    }

    public static void StartGuideTesting(string guideNum)
    {
        UIGuideInfo info = UIGuideConfig.GetGuideInfo(guideNum);

        if (info == null)
        {
            Debuger.LogError("没有找到引导，编号：" + guideNum);
            return;
        }

        s_guideLogic.StartGuideTesting(info);
    }

	/// <summary>
	/// Logs each guide step whose m_optObjPath names no object in the current scene.
	/// GameObject.Find returns only active objects, so the result depends on which UI is open when
	/// this runs.
	/// </summary>
	public static void CheckAllGuidesPath()
	{
		List<UIGuideInfo> list = UIGuideConfig.GetAllGuides();
        string path = null;
        GameObject pathObj = null;
		for (int i = 0; i < list.Count; i++)
		{
			UIGuideInfo uiGuideInfo = list[i];
            List<UIGuideStepPrototype> steps = UIGuideConfig.GetGuideSteps(uiGuideInfo.m_guideId);
            for (int t = 0; t < steps.Count; t++)
            {
                UIGuideStepPrototype step = steps[t];
                path = step.m_optObjPath;
                if (string.IsNullOrEmpty(path))
                {
                    continue;
                }

                pathObj = GameObject.Find(path);
                if (pathObj == null)
                {
                    Debuger.LogError(string.Format("引导{0}步骤{1}找不到路径：{2}", uiGuideInfo.m_guideId, step.m_step, path));
                }
            }
		}
	}
}
