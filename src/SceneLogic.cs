/*
 * Runs one level's scripted logic. BeginSceneLogic registers a per-frame Update that drives the
 * spawn points (Refresh), the timed scene skills (SkillRefresh), the trigger areas (RoomArea) and
 * the configured checks, and it ends the level through End or OnLost. Checks and areas fire lists
 * of configured actions. These are dispatched by type through the FireActionList delegate table,
 * and coroutines on RoomRoot delay them. Events are judged through the EventCheckFun table against
 * death counters, timers, progress and the state kept here. Call Reset before BeginSceneLogic and
 * BeginRun after it; Release returns the pooled parts and clears the state. Configs are parsed
 * from XML once per key and cached in a static dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using PackTool;
using UnityEngine;
using CE;

/**
 * 关卡SCENELOGIC
 **/
public class SceneLogic
{
    /// <summary>
    /// Room this logic works on, set by Reset and cleared by Release; spawning, removal, enemy
    /// counts and total time all go through it.
    /// </summary>
    protected Room mRoom;
    /// <summary>
    /// Role whose skillAgent fires the Skill action; that action does nothing while it is null.
    /// </summary>
    protected BaseRole SceneSkillNpc;
    /// <summary>
    /// Global role taken from GlobalRole.instance in BeginSceneLogic; every SkillRefresh casts its
    /// skills through it.
    /// </summary>
    protected GlobalRole mGlobalRole;

    /// <summary>
    /// Death counts keyed by npc prototype id, filled by OnNpcDead and read by the NpcIDDead event
    /// check.
    /// </summary>
    protected Dictionary<string, int> npcidList;

    /// <summary>
    /// Death counts keyed by npc Flag, filled by OnNpcDead for npcs with a non-empty flag and read
    /// by the NpcFlagDead event check.
    /// </summary>
    protected Dictionary<string, int> npcflagList;

    /// <summary>
    /// Creation counts keyed by id, kept only through AddNpcCreateNum and read through
    /// GetNpcCreateNum.
    /// </summary>
    protected Dictionary<string, int> npcAllList;

    /// <summary>
    /// Working copy of the config's checks. A check is removed once its actions fire, so each check
    /// fires at most once per run.
    /// </summary>
    List<SceneLogicConfig.Check> CheckList;

    /// <summary>
    /// Level state: Null after Reset or Release, eStart while BeginSceneLogic runs, eIng while
    /// checks or areas are live, and eWin or eLost once decided.
    /// </summary>
    enum State
    {
        Null,
        eStart,
        eIng,
        eWin,
        eLost,
    };

    /// <summary>
    /// Moves only forward through BeginSceneLogic, the Win and Lost actions, CheckAutoWin, Win and
    /// Lost; Reset and Release put it back to Null.
    /// </summary>
    State mState = State.Null;
    /// <summary>
    /// Read through WinDestroyRoomRole; the Win action sets it from its first parameter, with true
    /// as the default.
    /// </summary>
    bool mWinDestroyRoomRole = true;
    /// <summary>
    /// While true, chained action lists waiting in DelayFireActionList hold before firing;
    /// StopSceneAction changes it.
    /// </summary>
    bool m_isStopSceneAction = false;
    /// <summary>
    /// Handle of the registered Update; Release sets bCannel on it so the timer stops calling
    /// Update.
    /// </summary>
    TimerFrame.Frame FrameUpdateFlag;


    /// <summary>
    /// Guards End and OnLost so the win or lose sequence starts at most once, even though Update
    /// calls them every frame while the state stays eWin or eLost.
    /// </summary>
    bool IsEnd = false;

    // 进入的时候时间(逻辑时间)
    float EnterTime = 0f;


    /// <summary>
    /// /播放剧情上次时间
    /// </summary>
    float lastPlotTime;
    int FrameNum = 0;

    /// <summary>
    /// Invoked by Refresh.OnCreateNpcEnd for every created BaseRole from any spawn point, after
    /// that spawn point's own callback.
    /// </summary>
    public Action<BaseRole, Refresh> onNpcCreate;
    /// <summary>
    /// Invoked by Refresh.CheckFrame when a tracked BaseRole is found dead, after the spawn point's
    /// own callback.
    /// </summary>
    public Action<BaseRole, Refresh> onNpcDead;

    /// <summary>
    /// Number of created npcs for which IsBattle was true at creation. CheckAutoWin never declares
    /// a win while it is zero, so a level that has spawned no battle npc yet cannot auto-win.
    /// </summary>
    int totalBattleNum = 0;

    /// <summary>
    /// Spawned roles from refreshes with showHpBar set, in creation order; GetShowHpNpc prunes the
    /// dead ones lazily.
    /// </summary>
    List<BaseRole> mShowHpNpcList = new List<BaseRole>();

    /// <summary>
    /// The counters and the scratch check list are created once here and only cleared in Release,
    /// so one instance can be reused across rooms through Reset and Release.
    /// </summary>
    public SceneLogic()
    {
        npcidList = new Dictionary<string, int>();
        npcflagList = new Dictionary<string, int>();
        npcAllList = new Dictionary<string, int>();
        mWinDestroyRoomRole = true;

        TmpCheckList = new List<SceneLogicConfig.Check>();
    }


    /// <summary>
    /// Process-wide cache of parsed configs keyed by text name. Null entries mark keys that were
    /// missing or failed to parse, so those are not loaded again until ClearData.
    /// </summary>
    public static Dictionary<string, SceneLogicConfig> SceneLogicConfigList = new Dictionary<string, SceneLogicConfig>();

    /// <summary>
    /// Returns how many times AddNpcCreateNum was called for the id, or 0 if never.
    /// </summary>
    public int GetNpcCreateNum(string id)
    {
        int total = 0;
        if (npcAllList.TryGetValue(id, out total)) {
            return total;
        }
        return 0;
    }

    /// <summary>
    /// Increments the per-id creation counter and returns the new value, so the first call for an
    /// id returns 1 and the third returns 3.
    /// </summary>
    public int AddNpcCreateNum(string id)
    {
        int total = 0;
        if (npcAllList.TryGetValue(id, out total))
        {
            total++;
        }
        else
        {
            total = 1;
        }
        npcAllList[id] = total;
        return total;
    }

    /// <summary>
    /// Called by Refresh.CheckFrame for each tracked npc found dead. It feeds the default progress
    /// and the two death counters read by the event checks.
    /// </summary>
    protected void OnNpcDead(IObject npc, Refresh refresh)
    {
        // Only enemy refreshes marked isProgress advance CurrentProgress, which is the numerator
        // of DefaultProgress.
        if (refresh.m_refreshData.isEnemy && refresh.m_refreshData.isProgress)
        {
            CurrentProgress++;
        }

        // TryGetValue leaves total at 0 on a miss, so the else branch starts a new id at 1.
        int total = 0;
        if (npcidList.TryGetValue(npc.prototype.id, out total))
        {
            total++;
        }
        else
        {
            total = 1;
        }
        npcidList[npc.prototype.id] = total;

        // Npcs without a flag are counted only by prototype id.
        if (!string.IsNullOrEmpty(npc.Flag))
        {
            if (npcflagList.TryGetValue(npc.Flag, out total))
            {
                total++;
            }
            else
            {
                total = 1;
            }
            npcflagList[npc.Flag] = total;
        }
    }

    /// <summary>
    /// Tells callers whether the win should also destroy the room's roles; it is true unless a Win
    /// action's first parameter parsed to false.
    /// </summary>
    public bool WinDestroyRoomRole
    {
        get { return mWinDestroyRoomRole; }
    }

    /// <summary>
    /// True as soon as the state is eWin or eLost, which can be before End or OnLost has actually
    /// run the end sequence.
    /// </summary>
    public bool isEnd
    {
        get { return mState == State.eWin || mState == State.eLost ? true : false; }
    }

    /// <summary>
    /// Set by Reset; BeginSceneLogic does nothing while it is null.
    /// </summary>
    public SceneLogicConfig mConfig { get; protected set; }


    public bool IsStopSceneAction
    {
        get { return m_isStopSceneAction; }
    }

    /// <summary>
    /// Registers with ShareThingManage, under a key built from the room root's instance ID, one
    /// callback that sets the stop flag to isStop and another that clears it to false. The returned
    /// handle belongs to the caller.
    /// </summary>
    public ShareThingDelegate StopSceneAction(bool isStop)
    {
        ShareThingDelegate std = ShareThingManage.Push("stop_scene_action_" + RoomRoot.instance.GetInstanceID(), delegate(object obj)
        {
            m_isStopSceneAction = isStop;
        }, delegate(object obj)
        {
            m_isStopSceneAction = false;
        }, null, null);
        return std;
    } 

    /// <summary>
    /// True if any id resolves to a prototype that RolePrototype.IsAddToProgress accepts. Unknown
    /// ids are skipped, and an empty list gives false.
    /// </summary>
    static bool IsBattleNpcList(List<string>npcids)
    {
        foreach(var key in npcids)
        {
            RolePrototype rp = RolePrototype.Get(key);
            if (rp != null && RolePrototype.IsAddToProgress(rp))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Builds the run from mConfig: it creates pooled Refresh objects, copies the checks, starts
    /// the initial spawn points and areas, and registers Update. It needs a prior Reset.
    /// RefreshList.Add throws on a repeated key, so Release must have emptied the lists from any
    /// earlier run.
    /// </summary>
    public void BeginSceneLogic()
    {
        if (mConfig == null)
        {
            return;
        }

        // isStartRun is cleared so Update returns early, before any check, area or spawn logic
        // runs, until BeginRun is called.
        mState = State.eStart;
        isStartRun = false;
        
        // The global role is initialised for the enemy team with the config's scene skill npc id;
        // SkillRefresh casts rely on it.
        mGlobalRole = GlobalRole.instance;
        mGlobalRole.InitGlobalRole(IObject.Team.Enemy, mConfig.SceneSkillNpcid);

        // Default progress is a kill ratio. It is used only while every counted spawn point has a
        // fixed maxNum and the summed MaxProgress is positive.
        mIsDefaultProgress = true;
        MaxProgress = 0;
        CurrentProgress = 0;
        foreach (var pair in mConfig.RefreshList)
        {
            // For example, two battle refreshes with hasProgress and maxNum 5 and 3 give
            // MaxProgress 8, so four counted kills yield 0.5. If one of them had maxNum -1, the
            // default ratio would be switched off and the SceneProgress action's value would be
            // used instead.
            if (pair.Value.hasProgress && IsBattleNpcList(pair.Value.npcids))
            {
                if (pair.Value.maxNum < 0)
                {
                    mIsDefaultProgress = false;
                }
                MaxProgress += pair.Value.maxNum;
            }

            // TotalBatch is the denominator of the wave UI; each batch refresh counts once here,
            // however often it later activates.
            if (pair.Value.isBatch)
            {
                TotalBatch++;
            }

            // Refresh objects come from the Buff pool and go back to it in Release.
            Refresh ts = Buff<Refresh>.instance.Get();
            ts.Reset(this, pair.Value);
            RefreshList.Add(pair.Key, ts);
        }

        // Also catches configs with no counted spawn points, so Progress never divides by zero.
        if (MaxProgress <= 0)
        {
            mIsDefaultProgress = false;
        }

        // The list is reused across runs; copying keeps the cached config's own CheckList intact
        // while fired checks are removed from this copy.
        if (CheckList != null)
        {
            CheckList.Clear();
        }
        else
        {
            CheckList = new List<SceneLogicConfig.Check>();
        }

        CheckList.AddRange(mConfig.CheckList);

        // The level counts as live if anything can still happen: a spawn point activated at start,
        // a pending check or a trigger area.
        bool isStart = false;

        // AcitveRefresh both activates and starts each listed refresh, so their first npcs are
        // requested here, before BeginRun.
        if (mConfig.StartActivateList.Count > 0)
        {
            isStart = true;
            foreach (string id in mConfig.StartActivateList)
            {
                AcitveRefresh(id);
            }
        }

        if (CheckList.Count != 0)
        {
            isStart = true;
        }

        // StartRoomArea also builds the pooled RoomArea objects, so it must run even when isStart
        // is already true.
        if (StartRoomArea(mConfig))
        {
            isStart = true;
        }

        if (isStart)
        {
            mState = State.eIng;
            FrameUpdateFlag = TimerMgrObj.Instance.AddUpdate(Update, null);
        }
        else
        {
            // With nothing to drive the level it is decided as won at once, and no per-frame
            // Update is registered in that case.
            mState = State.eWin;
        }

        // Skill refreshes are built after the state is set; they only tick from Update once
        // BeginRun has run.
        InitSkillRefresh(this);

        AutoPlayManage.instance.SetRoomAutoPlayLogic(mConfig.HangingData);

        // Builds the event-check table once per instance; CheckEvent indexes it, and Update
        // reaches the checks only after BeginRun.
        InitCheckEvent();

    }
    public void InitSceneEnd()
    {
        
    }

    /// <summary>
    /// Cleared by BeginSceneLogic and Release and set by BeginRun; Update does no level logic while
    /// it is false.
    /// </summary>
    public bool isStartRun
    {
        get;
        protected set;
    }

    /// <summary>
    /// Starts the level clock and gives every refresh its first Start. Refreshes that are inactive
    /// or already in Check state ignore the call, so the ones started by BeginSceneLogic are not
    /// spawned twice.
    /// </summary>
    public void BeginRun()
    {
        isStartRun = true;
        // timePass, timeLeft and the EnterTime event are all measured from this logic time.
        EnterTime = MainTime.instance.logicTimePass;
        Debuger.LogWarning("游戏逻辑开始时间：" + EnterTime);
        foreach (var pair in RefreshList)
        {
            pair.Value.Start(mRoom);
        }
    }

    /// <summary>
    /// Runs the lose path once. While a scene animation plays it returns without setting IsEnd, so
    /// Update retries it on a later frame.
    /// </summary>
    void OnLost()
    {

        if (SceneAnimPlayer.Instance.isPlay)
        {
            return;
        }

        if (!IsEnd)
        {
            IsEnd = true;

            Lost();
        }
    }

    /// <summary>
    /// Runs the win path once: it completes the room, optionally plays the pass effect, and then
    /// hands over to OnPassEffect. Like OnLost, it defers while a scene animation is playing.
    /// </summary>
    public void End()
    {
        if (SceneAnimPlayer.Instance.isPlay)
        {
            return;
        }
        
        if (!IsEnd)
        {
            IsEnd = true;

            // The room is completed before any effect plays, so room completion does not wait for
            // the pass effect.
            mRoom.Complete();

            // The pass effect needs both a configured effect name and a last dead role recorded by
            // RoleDeadFallDown; otherwise the reward path runs at once.
            if (!string.IsNullOrEmpty(mConfig.PassEffectName) && RoleDeadFallDown.LastRoleDead != null)
            {
                // Each pass-effect parameter is read from ConfigMgr with 3 as its fallback value.
                ScenePassEffect.tofov = Singleton<ConfigMgr>.Instance.GetFloat("spe_tofov", 3f);
                ScenePassEffect.speed = Singleton<ConfigMgr>.Instance.GetFloat("spe_speed", 3f);
                ScenePassEffect.timeLen = Singleton<ConfigMgr>.Instance.GetFloat("spe_timeLen", 3f);
                ScenePassEffect.timeScale = Singleton<ConfigMgr>.Instance.GetFloat("spe_timeScale", 3f);
                ScenePassEffect.Play(mConfig.PassEffectName, OnPassEffect);
            }
            else
            {
                OnPassEffect();
            }
        }
    }

    /// <summary>
    /// Fires the scene-reward plot event for the level, switches the level logic time mode and
    /// starts the coroutine that reports the win.
    /// </summary>
    void OnPassEffect()
    {
        CE.EventArgs args = new CE.EventArgs();
        args.m_obj = mRoom.mMapLevelInfo.levelId;
        GlobalEventSet.FireEvent(eEventType.plot_playerSceneReward, args);

        // Called with true here, before the win is reported to LevelLogicManage.
        MainTime.instance.SetLevelLogicTimePass(true);

        // Coroutines run on RoomRoot's MonoBehaviour because this class is not one.
        RoomRoot.instance.StartCoroutine(CheckEndGamePause());
    }

    IEnumerator SendPassRoomPlot()
    {
        while (MainTime.instance.IsGamePause())
        {
            yield return 0;
        }

        CE.EventArgs args = new CE.EventArgs();
        args.m_obj = mRoom.mMapLevelInfo.levelId;
        GlobalEventSet.FireEvent(eEventType.plot_playerSceneReward, args);
    }

    /// <summary>
    /// Waits out any game pause and then, except in isYinDaoType rooms, the configured
    /// LevelWinWaitTime in scaled seconds, before reporting the win.
    /// </summary>
    IEnumerator CheckEndGamePause()
    {
        while (MainTime.instance.IsGamePause())
        {
            yield return 0;
        }

        // WaitForSeconds follows Unity's time scale, unlike the logic-time waits used for actions.
        if (!MainThread.instance.roomManager.isYinDaoType)
        {
            float waitTime = ConfigBattleLocal.instance.LevelWinWaitTime;
            yield return new WaitForSeconds(waitTime);
        }

        OnSetWin();
    }

    /// <summary>
    /// Only sets the state; Update then runs End on its next live frame.
    /// </summary>
    public void Win()
    {
        mState = State.eWin;
    }

    /// <summary>
    /// Reports the win to LevelLogicManage; it is reached only through CheckEndGamePause.
    /// </summary>
    void OnSetWin()
    {
        LevelLogicManage.instance.OnWinLost(true);
    }


    /// <summary>
    /// Sets eLost and reports the loss at once. Unlike OnLost it ignores IsEnd and the scene
    /// animation.
    /// </summary>
    public void Lost()
    {
        mState = State.eLost;
        LevelLogicManage.instance.OnWinLost(false);
    }

    /// <summary>
    /// Logic seconds since BeginRun stored EnterTime.
    /// </summary>
    public float timePass
    {
        get
        {
            return MainTime.instance.logicTimePass - EnterTime;
        }
    }

    /// <summary>
    /// Remaining level time, clamped at zero. For example, a room total of 120 with 30 seconds
    /// passed gives 90, and 130 passed gives 0.
    /// </summary>
    public float timeLeft
    {
        get
        {
            float time = (float)mRoom.GetTotalTime() - timePass;
            return time < 0 ? 0 : time;
        }
    }

    /// <summary>
    /// Moves EnterTime so that timeLeft becomes exactly time. With a total of 120 and time 5,
    /// EnterTime becomes now - 115, so timePass is 115 and timeLeft is 5.
    /// </summary>
    public void TestSetDeadTime(float time)
    {
        EnterTime = MainTime.instance.logicTimePass - mRoom.GetTotalTime() + time;
    }


    /// <summary>
    /// Removes every tracked npc of one refresh from the room and from npcList. Npcs removed here
    /// never reach CheckFrame's death scan, so they add nothing to the death counters or the
    /// progress.
    /// </summary>
    public void RemoveNpcByRefreshID(string id, bool withDead)
    {
        Refresh refresh = GetRefreshByID(id);
        if (refresh != null && refresh.npcList.Count > 0)
        {
            // Walks backwards so RemoveAt does not shift the entries still to be visited.
            for (int i = refresh.npcList.Count - 1; i >= 0; --i)
            {
                IObject obj = refresh.npcList[i];
                if (withDead)
                {
                    mRoom.RemoveWithDead(obj);
                }
                else
                {
                    mRoom.Remove(obj, true);
                }
                refresh.npcList.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Same as RemoveNpcByRefreshID, applied to every refresh whose flag matches.
    /// </summary>
    public void RemoveNpcByFlag(string flag,bool withDead)
    {
        IObject obj = null;
        foreach (var value in RefreshList)
        {
            Refresh refresh = value.Value;
            if (refresh.m_refreshData.flag != flag)
            {
                continue;
            }
            for (int i = refresh.npcList.Count - 1; i >= 0; --i)
            {
                obj = refresh.npcList[i];
                if (withDead)
                {
                    mRoom.RemoveWithDead(obj);
                }
                else
                {
                    mRoom.Remove(obj, true);
                }
                refresh.npcList.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Skips null or empty action lists before OnFireActionList, which would otherwise sort and
    /// start a coroutine for nothing.
    /// </summary>
    void FireAction(List<SceneLogicConfig.Action> actionList)
    {
        if (actionList == null || actionList.Count == 0)
        {
            return;
        }

        OnFireActionList(actionList);
    }

    /// <summary>
    /// Per-frame driver registered in BeginSceneLogic. The room still updates during room changes'
    /// later stages, but level logic waits for scene animations, pause and BeginRun. Every path
    /// returns true, and exceptions are logged so one bad frame does not escape the timer.
    /// </summary>
    bool Update(object p)
    {
        try
        {
            // While the room manager is changing rooms, nothing, not even mRoom.Update, runs.
            if (MainThread.instance.roomManager.isChangeing)
            {
                return true;
            }

            // The room updates before the animation, pause and start gates, so it keeps ticking
            // while the level logic is held.
            mRoom.Update();

            // Both "not done" and "playing" animation states block the level logic.
            if (!SceneAnimPlayer.Instance.isDone)
            {
                return true;
            }
            
            if (SceneAnimPlayer.Instance.isPlay)
            {
                return true;
            }

            if (MainTime.instance.IsGamePause())
            {
                return true;
            }

            // Before BeginRun, only the room update above runs.
            if (!isStartRun)
            {
                return true;
            }

            FrameNum++;

            // End and OnLost are retried every frame while the state is decided; their IsEnd guard
            // makes the repeat calls harmless.
            switch (mState)
            {
                case State.eWin:
                    End();
                    break;
                case State.eLost:
                    OnLost();
                    break;
            }

            // Spawning and scene skills stop once the level is decided, but checks, areas and the
            // auto-win test below still run.
            if (mState != State.eWin && mState != State.eLost)
            {
                if (RefreshList.Count != 0)
                {
                    foreach (var pair in RefreshList)
                    {
                        pair.Value.CheckFrame(mRoom);
                    }
                }

                UpdateSkillRefresh();
            }

            // Checks run even after a win or loss so that Win and Lost events can react to the
            // decision.
            UpdateForCheckList();

            UpdateRoomArea();

            // bAutoCheckWin is set while the config is loaded, and it is false if any check or
            // area has a Win action.
            if (mConfig.bAutoCheckWin)
            {
                CheckAutoWin();
            }

        }
        catch (System.Exception e)
        {
            Debuger.LogError(string.Format("关卡:SceneLogic.Update Error:{0}!", PackTool.Util.ExceptionError(e)));
        }

        return true;
    }

    /// <summary>
    /// Declares a win while the level is running only if at least one battle npc has been created,
    /// every enemy refresh reports isDead, and the room holds no enemy npc.
    /// </summary>
    void CheckAutoWin()
    {
        if (mState == State.eIng)
        {
            // Without this gate, a level whose enemies have not spawned yet would pass both tests
            // below and win at once.
            if (totalBattleNum <= 0)
            {
                return;
            }
            bool isDead = true;
            if (RefreshList.Count != 0)
            {
                foreach (var value in RefreshList)
                {
                    if (value.Value.m_refreshData.isEnemy && !value.Value.isDead)
                    {
                        isDead = false;
                        break;
                    }
                }
            }
       
            // Both tests are needed: refresh isDead looks only at tracked npcs, while the room
            // count also covers enemies spawned elsewhere.
            if (isDead && mRoom.GetTotalNpcByEnemy() == 0)
            {
                mState = State.eWin;

            }
        }
    }

    /// <summary>
    /// Sum of tracked live npcs across all refreshes.
    /// </summary>
    int CurrentNpcNum
    {
        get
        {
            int npcCount = 0;
            foreach (var pair in RefreshList)
            {
                npcCount += pair.Value.npcList.Count;
            }
            return npcCount;
        }
    }

    /// <summary>
    /// Scratch list for the checks that passed this frame, so CheckList is not changed while it is
    /// being scanned.
    /// </summary>
    List<SceneLogicConfig.Check> TmpCheckList;

    /// <summary>
    /// A check passes if any isOr event holds, with a true result returned as soon as one is found.
    /// Otherwise it passes only when every event holds and no isOr event failed. For example, [A
    /// true, B or false, C or true] passes at C, while [A true, B or false] fails. An empty list
    /// passes, so a check with no events fires on the first live frame.
    /// </summary>
    bool IsYesEventList(List<SceneLogicConfig.Event> etlist)
    {
        bool isAllYes = true;
        for (int i = 0; i < etlist.Count; ++i)
        {
            SceneLogicConfig.Event ev = etlist[i];
            // A failed or-event also clears isAllYes, so a list made only of or-events passes only
            // if one of them holds.
            if (ev.isOr)
            {
                if (CheckEvent(ev))
                {
                    return true;
                }
                isAllYes = false;
                continue;
            }
            // Plain events are all evaluated, even after one fails, until an or-event passes.
            if (!CheckEvent(ev))
            {
                isAllYes = false;;
            }
        }
        return isAllYes;
    }

    /// <summary>
    /// Fires each check whose events pass this frame and removes it, so every check fires at most
    /// once.
    /// </summary>
    void UpdateForCheckList()
    {
        // Scanning backwards means checks that pass in the same frame fire in reverse config
        // order.
        for (int i = CheckList.Count - 1; i >= 0; --i)
        {
            SceneLogicConfig.Check ck = CheckList[i];
            if (!IsYesEventList(ck.evList))
            {
                continue;
            }
            TmpCheckList.Add(ck);
        }

        // With no pause, plot or stop in effect, StartCoroutine runs the coroutine up to its first
        // yield, so zero-delay actions take effect inside this loop.
        for (int i = 0; i < TmpCheckList.Count; ++i)
        {
            SceneLogicConfig.Check ck = TmpCheckList[i];
            FireAction(ck.actionList.actionList);
            // List.Remove removes the first reference-equal entry, which is this check.
            CheckList.Remove(ck);
        }

        TmpCheckList.Clear();
    }

    /// <summary>
    /// Handler signature shared by every entry of the action table.
    /// </summary>
    delegate void OnFireAction(SceneLogicConfig.Action action);

    /// <summary>
    /// Action table indexed by (int)ActionType and sized by ActionType.Max; types without a handler
    /// stay null and are logged and skipped when fired.
    /// </summary>
    OnFireAction[] FireActionList;

    /// <summary>
    /// Builds the table once per instance, called from Reset; later Resets keep the same delegates,
    /// which are bound to this instance.
    /// </summary>
    void InitFireAction()
    {
        if (FireActionList != null)
        {
            return;
        }

        // Adding an action type means adding a handler line here; a handler missing from the table
        // is only reported at run time.
        FireActionList = new OnFireAction[(int)SceneLogicConfig.ActionType.Max];
        FireActionList[(int)SceneLogicConfig.ActionType.Skill] = OnSkillFireAction;
        FireActionList[(int)SceneLogicConfig.ActionType.RemoveNpcid] = OnRemoveNpcidFireAction;
        FireActionList[(int)SceneLogicConfig.ActionType.RemoveNpcFlag] = OnRemoveNpcFlagFireAction;
        FireActionList[(int)SceneLogicConfig.ActionType.ActivaRefresh] = OnActivaRefreshFireAction;
        FireActionList[(int)SceneLogicConfig.ActionType.UnactivaRefresh] = OnUnactivaRefreshFireAction;
        FireActionList[(int)SceneLogicConfig.ActionType.Win] = OnWinFireAction;
        FireActionList[(int)SceneLogicConfig.ActionType.Lost] = OnLostFireAction;
        FireActionList[(int)SceneLogicConfig.ActionType.ActivaSkillRefresh] = OnActivaSkillRefreshFireAction;
        FireActionList[(int)SceneLogicConfig.ActionType.UnactivaSkillRefresh] = OnUnactivaSkillRefreshFireAction;
        FireActionList[(int)SceneLogicConfig.ActionType.PlaySceneAnim] = OnPlaySceneAnimFireAction;
        FireActionList[(int)SceneLogicConfig.ActionType.SceneProgress] = OnSceneProgressFireAction;
        FireActionList[(int)SceneLogicConfig.ActionType.SceneBatch] = OnSceneBatchFireAction;
        FireActionList[(int)SceneLogicConfig.ActionType.CustomEvent] = OnCustomEventFireAction;
        FireActionList[(int)SceneLogicConfig.ActionType.ShowAreaArrows] = OnShowAreaArrowsFireAction;
        FireActionList[(int)SceneLogicConfig.ActionType.SetDefaultGoArrow] = OnSetDefaultGoArrowFireAction;
        FireActionList[(int)SceneLogicConfig.ActionType.ActivaArea] = OnActivaAreaFireAction;
        FireActionList[(int)SceneLogicConfig.ActionType.UnactivaArea] = OnUnactivaAreaFireAction;
        FireActionList[(int)SceneLogicConfig.ActionType.ActivaRefreshFlag] = OnActivaRefreshFlagFireAction;
        FireActionList[(int)SceneLogicConfig.ActionType.UnactivaRefreshFlag] = OnUnactivaRefreshFlagFireAction;
        FireActionList[(int)SceneLogicConfig.ActionType.CameraWeatherFx] = OnCameraWeatherFxFireAction;
        FireActionList[(int)SceneLogicConfig.ActionType.Story] = OnStoryFireAction;
        FireActionList[(int)SceneLogicConfig.ActionType.SkillGuide] = OnSkillGuideFireAction;
        FireActionList[(int)SceneLogicConfig.ActionType.AutoPlayGuide] = OnAutoPlayGuideGuideFireAction;
        FireActionList[(int)SceneLogicConfig.ActionType.OpenAllSkills] = OnOpenAllSkillsFireAction;
        FireActionList[(int)SceneLogicConfig.ActionType.ShowLevelBattleButton] = OnShowLevelBattleButtonFireAction;
        FireActionList[(int)SceneLogicConfig.ActionType.OpenAssembleSkill] = OnOpenAssembleSkill;
        FireActionList[(int)SceneLogicConfig.ActionType.RoleCanHit] = OnRoleCanHitFireAction;
        FireActionList[(int)SceneLogicConfig.ActionType.RoleProtect] = OnRoleProtectFireAction;
        FireActionList[(int)SceneLogicConfig.ActionType.HasPlayGuideLevel] = OnHasPlayGuideLevelFireAction;
        FireActionList[(int)SceneLogicConfig.ActionType.PlayJoystickGuideTouch] = OnPlayJoystickGuideTouchFireAction;
        FireActionList[(int)SceneLogicConfig.ActionType.PlayJoystickGuideJoystick] = OnPlayJoystickGuideJoystickFireAction;
        FireActionList[(int)SceneLogicConfig.ActionType.PlayJoystickGuideJoystickAnim] = OnPlayJoystickGuideJoystickAnimFireAction;
        FireActionList[(int)SceneLogicConfig.ActionType.PlayJoystickGuideSelection] = OnPlayJoystickGuideSelectionFireAction;

        FireActionList[(int)SceneLogicConfig.ActionType.UIStartTips] = OnUIStartTipsFireAction;
        FireActionList[(int)SceneLogicConfig.ActionType.UIContentTips] = OnUIUIContentTipsFireAction;
        FireActionList[(int)SceneLogicConfig.ActionType.ShowUIHP] = OnShowUIHPFireAction;
        FireActionList[(int)SceneLogicConfig.ActionType.SetHpShow] = OnSetHpShowFireAction;
        FireActionList[(int)SceneLogicConfig.ActionType.ShowBossUITips] = OnShowBossUITipsFireAction;
        FireActionList[(int)SceneLogicConfig.ActionType.ShowWaveUI] = OnShowWaveUIFireAction;
        FireActionList[(int)SceneLogicConfig.ActionType.ShowLeftTime] = OnShowLeftTimeFireAction;
        FireActionList[(int)SceneLogicConfig.ActionType.Play321Fight] = OnPlay321FightFireAction;
        FireActionList[(int)SceneLogicConfig.ActionType.ShowUI_IsTimeEnd] = OnShowUI_IsTimeEndFireAction;


        FireActionList[(int)SceneLogicConfig.ActionType.MoveToArea] = OnMoveToAreaFireAction;
        FireActionList[(int)SceneLogicConfig.ActionType.RefreshAddAIAction] = OnRefreshAddAIActionFireAction;
        FireActionList[(int)SceneLogicConfig.ActionType.RefreshChangeRoleAI] = OnRefreshChangeRoleAIFireAction;
        FireActionList[(int)SceneLogicConfig.ActionType.RefreshAddRoleAI] = OnRefreshAddRoleAIFireAction;
        FireActionList[(int)SceneLogicConfig.ActionType.ChangeTeamRoleAI] = OnChangeTeamRoleAIFireAction;
        FireActionList[(int)SceneLogicConfig.ActionType.AddTeamRoleAI] = OnAddTeamRoleAIFireAction;
        FireActionList[(int)SceneLogicConfig.ActionType.ClearRefreshHart] = OnClearRefreshHartFireAction;

        FireActionList[(int)SceneLogicConfig.ActionType.SetSceneInteraction] = OnSetSceneInteractionFireAction;
        FireActionList[(int)SceneLogicConfig.ActionType.PlaySceneInteractionEvent] = OnPlaySceneInteractionEventFireAction;
        FireActionList[(int)SceneLogicConfig.ActionType.SetSceneCamera] = OnSetSceneCameraFireAction;
        FireActionList[(int)SceneLogicConfig.ActionType.ActiveSceneCamera] = OnActiveSceneCameraFireAction;
        FireActionList[(int)SceneLogicConfig.ActionType.DisactiveSceneCamera] = OnDisactiveSceneCameraFireAction;
        
        FireActionList[(int)SceneLogicConfig.ActionType.SndBgSetting] = OnSndBgSettingFireAction;
        FireActionList[(int)SceneLogicConfig.ActionType.SndEventPlay] = OnSndEventPlayireAction;
    }

    /// <summary>
    /// Fires a single action through the delay coroutine, on RoomRoot because this class is not a
    /// MonoBehaviour.
    /// </summary>
    public void OnFireActionList(SceneLogicConfig.Action action)
    {
        RoomRoot.instance.StartCoroutine(DelayFireActionList(action));

    }

    /// <summary>
    /// Checks the type first, then waits action.delay logic seconds from the moment it started,
    /// then waits out pause and any plot, and finally runs the handler.
    /// </summary>
    IEnumerator DelayFireActionList(SceneLogicConfig.Action action)
    {
        int index = (int)action.type;
        // An unknown or unmapped type ends the coroutine before any wait.
        if (FireActionList == null || index >= FireActionList.Length || FireActionList[index] == null)
        {
            Debuger.LogError("OnFireAction Error:" + action.type);
            yield break;
        }

        // One frame is skipped before comparing times, so even a tiny delay fires a frame later.
        if (action.delay > 0f)
        {
            float current = MainTime.instance.logicTimePass;
            yield return 0;
            while (MainTime.instance.logicTimePass < current + action.delay)
            {
                yield return 0;
            }
        }

        // The pause and plot waits come after the delay, so the handler can run later than the
        // delay alone would give.
        while (MainTime.instance.IsGamePause())
        {
            yield return 0;
        }

        while (PlotManager.IsPlaying)
        {
            yield return 0;
        }

        FireActionList[index](action);
    }

    /// <summary>
    /// Fires a list of actions, each at its own delay measured from the logic time of this call.
    /// The caller's list is sorted in place by delay, and a cached config list stays sorted
    /// afterwards.
    /// </summary>
    public void OnFireActionList(List<SceneLogicConfig.Action> actionList)
    {
        // List.Sort is not stable, so actions with equal delays may run in any order relative to
        // each other.
        actionList.Sort(CompareActionDelay);
        if (actionList.Count == 0)
        {
            return;
        }
        // The chain starts at index 0 with a current delay of 0, and startTime is fixed here for
        // every later link.
        RoomRoot.instance.StartCoroutine(DelayFireActionList(actionList, 0, 0f, MainTime.instance.logicTimePass));
    }

    /// <summary>
    /// Starts the next link of an action chain on RoomRoot.
    /// </summary>
    void StartCoroutineFireAction(List<SceneLogicConfig.Action> actionList, int curIndex, float delay, float startTime)
    {
        RoomRoot.instance.StartCoroutine(DelayFireActionList(actionList, curIndex, delay, startTime));
    }

    /// <summary>
    /// One link of an action chain. It waits for pause, plot and the stop flag, then for startTime
    /// plus the delay of the action at curIndex, fires every following action whose delay is at
    /// most delay, and hands the first later one to a new link. For delays [0, 0, 1.5, 3] it fires
    /// the first two at once, a second link fires the 1.5 action 1.5 seconds after startTime, and a
    /// third fires the last at 3 seconds.
    /// </summary>
    IEnumerator DelayFireActionList(List<SceneLogicConfig.Action> actionList, int curIndex, float delay, float startTime)
    {

        // Every link waits out pause and plot again, so a plot started by one action holds the
        // later ones.
        while (MainTime.instance.IsGamePause())
        {
            yield return 0;
        }
        while (PlotManager.IsPlaying)
        {
            yield return 0;
        }
        // The stop flag is read from the current room's logic, not necessarily from this instance.
        while (MainThread.instance.roomManager.GetCurrentRoom().mSceneLogic != null && MainThread.instance.roomManager.GetCurrentRoom().mSceneLogic.IsStopSceneAction)
        {
            yield return 0;
        }
        // The link at curIndex may need to wait for its own delay; the first link, started with a
        // current delay of 0, skips this only when the first action has no delay.
        SceneLogicConfig.Action action = actionList[curIndex];
        // If the first action has a positive delay, the first link waits here but fires nothing,
        // because that delay exceeds the link's 0, and the next link it starts fires it after one
        // more frame.
        if (action.delay > 0f)
        {
            yield return 0;
            while (MainTime.instance.logicTimePass < startTime + action.delay)
            {
                yield return 0;
            }
        }
        // Actions are sorted by delay, so the first one above the link's delay ends this link.
        int index = curIndex;
        while (index < actionList.Count)
        {
            action = actionList[index];
            // Actions at or below the link's delay fire in list order within this same frame.
            if (action.delay <= delay)
            {
                int atype = (int)action.type;
                if (FireActionList == null || atype >= FireActionList.Length || FireActionList[atype] == null)
                {
                    Debuger.LogError("场景触发事件，没有该行为类型OnFireAction Error: " + action.type);
                    ++index;
                    continue;
                }
                FireActionList[atype](action);
                ++index;
                continue;
            }

            // The new link takes the next action's delay as its own, so it fires that action and
            // every other action sharing its delay together.
            StartCoroutineFireAction(actionList, index, actionList[index].delay, startTime);
            break;
        }

    }

    /// <summary>
    /// Ascending order by delay for List.Sort; equal delays compare as 0.
    /// </summary>
    static int CompareActionDelay(SceneLogicConfig.Action a1, SceneLogicConfig.Action a2)
    {
        if (a1.delay == a2.delay)
        {
            return 0;
        }
        if (a1.delay < a2.delay)
        {
            return -1;
        }
        return 1;
    }



    /// <summary>
    /// Casts the skill id in param1 through SceneSkillNpc; it does nothing if there is no such npc
    /// or the id is empty.
    /// </summary>
    void OnSkillFireAction(SceneLogicConfig.Action action)
    {
        if (SceneSkillNpc != null)
        {
            string skillid = null;
            if (!string.IsNullOrEmpty(skillid = GetString(ref action.param1)))
            {
                SceneSkillNpc.skillAgent.FireSkill(skillid, null);
            }
        }
    }

    /// <summary>
    /// Removes room npcs by npc id. param2 chooses removal with death and defaults to true when
    /// empty or unparsable.
    /// </summary>
    void OnRemoveNpcidFireAction(SceneLogicConfig.Action action)
    {
        string npcid = GetString(ref action.param1);
        bool withDead = GetBool(ref action.param2, true);
        mRoom.RemoveByID(npcid, withDead);
    }

    /// <summary>
    /// param1 is a refresh flag. The special value "-1" clears every enemy through the role manager
    /// and ignores withDead.
    /// </summary>
    void OnRemoveNpcFlagFireAction(SceneLogicConfig.Action action)
    {
        string flag = GetString(ref action.param1);
        bool withDead = GetBool(ref action.param2, true);
        // Any other flag goes through RemoveNpcByFlag, which covers every refresh with that flag.
        if (flag == "-1")
        {
            MainThread.instance.roleManager.ClearRoleEnemy();
        }
        else
        {
            RemoveNpcByFlag(flag, withDead);
        }
    }

    /// <summary>
    /// Activates one refresh by id; Active does nothing for an already active refresh, and unknown
    /// ids are ignored.
    /// </summary>
    void OnActivaRefreshFireAction(SceneLogicConfig.Action action)
    {
        string id = GetString(ref action.param1);
        Refresh refresh = GetRefreshByID(id);
        if (refresh != null)
        {
            refresh.Active();
        }
    }

    void OnUnactivaRefreshFireAction(SceneLogicConfig.Action action)
    {
        string id = GetString(ref action.param1);
        Refresh refresh = GetRefreshByID(id);
        if (refresh != null)
        {
            refresh.UnActive();
        }
    }

    /// <summary>
    /// Marks the level won; Update then runs End. param1 decides WinDestroyRoomRole, defaulting to
    /// true.
    /// </summary>
    void OnWinFireAction(SceneLogicConfig.Action action)
    {
        mState = State.eWin;
        mWinDestroyRoomRole = true;
        if (action != null)
        {
            // The null test lets the handler be called without an action, in which case the flag
            // stays true.
            mWinDestroyRoomRole = GetBool(ref action.param1, true);
        }
    }

    void OnLostFireAction(SceneLogicConfig.Action action)
    {
        mState = State.eLost;
    }

    /// <summary>
    /// Switches a skill refresh on; UpdateSkillRefresh only ticks active ones. Unknown ids are
    /// ignored.
    /// </summary>
    void OnActivaSkillRefreshFireAction(SceneLogicConfig.Action action)
    {
        string id = GetString(ref action.param1);
        SkillRefresh refresh = null;
        if (SkillRefreshList.TryGetValue(id, out refresh))
        {
            refresh.IsActive = true;
        }
    }

    void OnUnactivaSkillRefreshFireAction(SceneLogicConfig.Action action)
    {
        string id = GetString(ref action.param1);
        SkillRefresh refresh = null;
        if (SkillRefreshList.TryGetValue(id, out refresh))
        {
            refresh.IsActive = false;
        }
    }

    /// <summary>
    /// Plays the scene animation named in param1. Update holds all level logic while it is not done
    /// or still playing.
    /// </summary>
    void OnPlaySceneAnimFireAction(SceneLogicConfig.Action action)
    {
        SceneAnimPlayer.Instance.PlayerAnim(GetString(ref action.param1), null, null, null);
    }

    /// <summary>
    /// Sets the explicit progress value that Progress reports when default progress is off.
    /// </summary>
    void OnSceneProgressFireAction(SceneLogicConfig.Action action)
    {
        mProgress = GetFloat(ref action.param1);
    }

    /// <summary>
    /// Adds param1 to the current wave number on top of the automatic count from batch activations.
    /// </summary>
    void OnSceneBatchFireAction(SceneLogicConfig.Action action)
    {
        mBatch += GetInt(ref action.param1);
    }

    /// <summary>
    /// param1 is an area id. param2 is "a" or "a|b": a first part of "1" turns off the center
    /// check, and a second part of "1" keeps the arrow shown forever. For example, "1|1" gives no
    /// center check and a permanent arrow, "0" gives the defaults, and three or more parts also
    /// give the defaults.
    /// </summary>
    void OnShowAreaArrowsFireAction(SceneLogicConfig.Action action)
    {
        string id = GetString(ref action.param1);
        string param = GetString(ref action.param2);
        bool checkOnCenter = true;
        bool showForever = false;

        // An empty param2 splits into one empty element and so also gives the defaults.
        string[] args = param.Split(new char[] { '|' });
        if (args.Length == 1)
        {
            showForever = false;
            if (param == "1")
            {
                checkOnCenter = false;
            }
        }
        else if (args.Length == 2) 
        {
            if (args[0] == "1")
            {
                checkOnCenter = false;
            }
            if (args[1] == "1")
            {
                showForever = true;
            }
        }

        RoomArea area = null;
        if (RoomAreaList.TryGetValue(id, out area))
        {
            area.ShowArrow(checkOnCenter, null, showForever);
        }
        else
        {
            Debuger.LogError("场景显示区域指示器，查找区域失败! id:"+id);
        }
    }

    /// <summary>
    /// Points the HUD's go arrow at a refresh by id, or clears it when the refresh is unknown or
    /// already isDead.
    /// </summary>
    void OnSetDefaultGoArrowFireAction(SceneLogicConfig.Action action)
    {
        string id = GetString(ref action.param1);
        
        Refresh refresh = GetRefreshByID(id);
        if (refresh == null || refresh.isDead)
        {
            HudManager.SetGoRefreshRole(null);
        }
        else
        {
            HudManager.SetGoRefreshRole(id);
        }
    }

    /// <summary>
    /// Activates a trigger area by id; an area with destroyRole also shows its destroy-area object.
    /// </summary>
    void OnActivaAreaFireAction(SceneLogicConfig.Action action)
    {
        string id = GetString(ref action.param1);
        RoomArea area = null;
        if (RoomAreaList.TryGetValue(id, out area))
        {
            area.Active();
        }
        else
        {
            Debuger.LogError("场景显示区域设置激活，查找区域失败! id:" + action.param1);
        }
    }

    /// <summary>
    /// Deactivates a trigger area by id and hides its destroy-area object if it has one.
    /// </summary>
    void OnUnactivaAreaFireAction(SceneLogicConfig.Action action)
    {
        string id = GetString(ref action.param1);
        RoomArea area = null;
        if (RoomAreaList.TryGetValue(id, out area))
        {
            area.Unactive();
        }
        else
        {
            Debuger.LogError("场景显示区域设置未激活，查找区域失败! id:" + action.param1);
        }
    }

    /// <summary>
    /// Activates every refresh whose flag matches param1. Each activation of a batch refresh also
    /// advances the wave count.
    /// </summary>
    void OnActivaRefreshFlagFireAction(SceneLogicConfig.Action action)
    {
        string flag = GetString(ref action.param1);

        foreach (var value in RefreshList)
        {
            if (value.Value.m_refreshData.flag == flag)
            {
                value.Value.Active();
            }
        }
    }

    /// <summary>
    /// Deactivates every refresh whose flag matches param1; their already spawned npcs stay in the
    /// room.
    /// </summary>
    void OnUnactivaRefreshFlagFireAction(SceneLogicConfig.Action action)
    {
        string flag = GetString(ref action.param1);

        foreach (var value in RefreshList)
        {
            if (value.Value.m_refreshData.flag == flag)
            {
                value.Value.UnActive();
            }
        }
    }

    /// <summary>
    /// An empty resource name destroys every child of the current camera's transform. Otherwise the
    /// prefab is loaded from the pool and attached to the camera when loading finishes.
    /// </summary>
    void OnCameraWeatherFxFireAction(SceneLogicConfig.Action action)
    {
        string res = action.param1 as string;
        // param1 is read with a plain cast rather than GetString, so a non-string value also
        // counts as empty here.
        if (string.IsNullOrEmpty(res))
        {
            Camera cam = MainThread.instance.m_cameraCtrl.CurCam;
            Transform trans = cam.transform;
            for (int i = 0; i < trans.childCount; i++)
            {
                Transform child = trans.GetChild(i);
                if (child == null)
                {
                    continue;
                }
                AssetsUnLoadLite.Destroy(child.gameObject);
            }
        }
        else
        {
            // The load is asynchronous; OnWeatherFxPrefabLoadEnd decides whether the result is
            // still wanted.
            ObjectPool.LoadPrefab(res, OnWeatherFxPrefabLoadEnd, new object[0], Vector3.zero, Quaternion.identity, true);
        }
    }

    /// <summary>
    /// A prefab that arrives after the level is decided or reset is deactivated instead of
    /// attached. A live one is parented to the current camera with zero local position and
    /// rotation.
    /// </summary>
    void OnWeatherFxPrefabLoadEnd(GameObject go, object p)
    {
        object[] array = p as object[];
        if (mState != State.eStart && mState != State.eIng)
        {
            go.SetActive(false);
            return;
        }

        Camera cam = MainThread.instance.m_cameraCtrl.CurCam;
        go.transform.parent = cam.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localEulerAngles = Vector3.zero;
    }

    /// <summary>
    /// Passes param1 as the event name and param2 as its parameter to GuideManager.
    /// </summary>
    void OnCustomEventFireAction(SceneLogicConfig.Action action)
    {
        OnCustomEvent(GetString(ref action.param1), GetString(ref action.param2));
    }

    /// <summary>
    /// param2 is a story id whose first talk id is tied to a role for GetTalkRole. param1 picks the
    /// role: "-1" means the living battle player, and anything else means the first created
    /// BaseRole with a transform in that refresh. The guide event fires even if no role was found.
    /// </summary>
    void OnStoryFireAction(SceneLogicConfig.Action action)
    {
        string param = GetString(ref action.param1);

        string storyID = GetString(ref action.param2);

        OtherTalkTable.OtherTalkInfo talkInfo = OtherTalkTable.GetTriggerPlot(storyID);

        if (talkInfo == null || talkInfo.list.Count == 0)
        {
            Debuger.LogError("场景剧情行为找不到剧情ID: " + storyID);
            return;
        }

        // Only the first talk id of the story is mapped; later entries in the list get no role
        // from this action.
        string talkID = talkInfo.list[0];

        Refresh refresh = null;

        // Re-running the action replaces the role mapped to that talk id.
        if (param == "-1")
        {
            BaseRole role = MainThread.instance.roleManager.battlePlayer;
            if (role != null && !role.isdeath)
            {
                if (m_storyRoleDict.ContainsKey(talkID))
                {
                    m_storyRoleDict[talkID] = role;
                }
                else
                {
                    m_storyRoleDict.Add(talkID, role);
                }
                
            }
        }
        else
        {
            // The first matching npc wins, and npcs that are not created yet or lack a transform
            // are skipped.
            refresh = GetRefreshByID(param);
            if (refresh != null && refresh.npcList.Count > 0)
            {
                foreach (IObject npc in refresh.npcList)
                {
                    if (npc is BaseRole)
                    {
                        BaseRole role = (BaseRole)npc;
                        if (role != null && role.transform != null && role.isCreate)
                        {
                            if (m_storyRoleDict.ContainsKey(talkID))
                            {
                                m_storyRoleDict[talkID] = role;
                            }
                            else
                            {
                                m_storyRoleDict.Add(talkID, role);
                            }
                            break;
                        }
                    }
                }
            }
        }

        // The trigger_plot guide event carries the story id, not the talk id.
        GuideManager.OnGuideEvent("trigger_plot", storyID);
    }

    void OnSkillGuideFireAction(SceneLogicConfig.Action action)
    {
        GuideManager.OnGuideEvent("skill_guide", string.Empty);
    }

    void OnAutoPlayGuideGuideFireAction(SceneLogicConfig.Action action)
    {
        GuideManager.OnGuideEvent("guide_autoPlay", string.Empty);
    }

    void OnOpenAssembleSkill(SceneLogicConfig.Action action)
    {
        if (NGUIManager.instance.battleAgent != null && NGUIManager.instance.battleAgent.GLPanel != null)
        {
            NGUIManager.instance.battleAgent.GLPanel.OpenAssembleSkill();
        }
    }

    void OnOpenAllSkillsFireAction(SceneLogicConfig.Action action)
    {
        if (NGUIManager.instance.battleAgent != null && NGUIManager.instance.battleAgent.GLPanel != null)
        {
            NGUIManager.instance.battleAgent.GLPanel.OpenPlayerAllSkills();
        }
    }

    void OnShowLevelBattleButtonFireAction(SceneLogicConfig.Action action)
    {
        if (NGUIManager.instance.battleAgent != null && NGUIManager.instance.battleAgent.GLPanel != null)
        {
            NGUIManager.instance.battleAgent.GLPanel.ShowLevelBattleButton();
        }
    }

    //场景事件行为：设置某个刷新点怪物碰撞能被击
    void OnRoleCanHitFireAction(SceneLogicConfig.Action action)
    {
        // The flag set here, through SetRoleCanHit, is the one that OnRoleProtectFireAction
        // clears; a missing or empty refresh is logged.
        string param = GetString(ref action.param1);
        Refresh refresh = GetRefreshByID(param);
        if (refresh != null && refresh.npcList.Count > 0)
        {
            refresh.SetRoleCanHit();
        }
        else
        {
            Debuger.LogError("刷新点角色能被击->未找到场景刷新点，id:" + param);
        }

    }

    void OnPlayJoystickGuideTouchFireAction(SceneLogicConfig.Action action)
    {
        UIGuideJoystick.Play(UIGuideJoystick.PlayType.Touch);
    }

    void OnPlayJoystickGuideJoystickFireAction(SceneLogicConfig.Action action)
    {
        UIGuideJoystick.Play(UIGuideJoystick.PlayType.Joystick);
    }

    void OnPlayJoystickGuideJoystickAnimFireAction(SceneLogicConfig.Action action)
    {
        UIGuideJoystick.Play(UIGuideJoystick.PlayType.JoyStick2Scene);
    }

    void OnPlayJoystickGuideSelectionFireAction(SceneLogicConfig.Action action)
    {
        UIGuideJoystick.Play(UIGuideJoystick.PlayType.Selection);
    }

    //场景事件行为：设置某个刷新点怪物碰撞不能被击
    void OnRoleProtectFireAction(SceneLogicConfig.Action action)
    {
        string param = GetString(ref action.param1);
        Refresh refresh = GetRefreshByID(param);
        if (refresh != null && refresh.npcList.Count > 0)
        {
            refresh.SetRolePretect();
        }
        else
        {
            Debuger.LogError("刷新点角色不能被击->未找到场景刷新点，id:" + param);
        }
    }

    /// <summary>
    /// Marks the guide level as played in settings, but only when the current room is of
    /// isYinDaoType.
    /// </summary>
    void OnHasPlayGuideLevelFireAction(SceneLogicConfig.Action action)
    {
        if (MainThread.instance.roomManager.isYinDaoType)
        {
            SysSettingLoader.SetHasPlayedGuideLevel();
        }
    }


    /// <summary>
    /// param1 is the title text and param2 names a UITipsType. A missing or Null type is logged and
    /// ignored. Boss uses the boss title, and the remaining types are cast straight to
    /// UIGameTitleBegin.PlayType.
    /// </summary>
    void OnUIStartTipsFireAction(SceneLogicConfig.Action action)
    {
        string param = GetString(ref action.param1);
        SceneLogicConfig.UITipsType tipsType = SceneLogicConfig.UITipsType.Null;
        // Enum.Parse throws on a name that is not in UITipsType; only empty or non-string values
        // come back as null.
        Enum egType = GetEnum(typeof(SceneLogicConfig.UITipsType), ref action.param2);
        if (egType != null)
        {
            tipsType = (SceneLogicConfig.UITipsType)egType;
        }
        if (tipsType == SceneLogicConfig.UITipsType.Null)
        {
            Debuger.LogError("场景事件：开场提示UI，类型参数出错，参数：" + action.param2.ToString());
            return;
        }

        if (tipsType == SceneLogicConfig.UITipsType.Boss)
        {
            NGUIManager.instance.battleAgent.InitTile(GuanQiaType.Boss, param, UIGameTitleBegin.PlayType.None);
        }
        else
        {
            // The cast relies on the numeric values of UITipsType and UIGameTitleBegin.PlayType
            // lining up.
            NGUIManager.instance.battleAgent.InitTile(GuanQiaType.Normal, param, (UIGameTitleBegin.PlayType)tipsType);
        }
    }

    void OnUIUIContentTipsFireAction(SceneLogicConfig.Action action)
    {
        string param = GetString(ref action.param1);

        NGUIManager.instance.battleAgent.SetDialogue(param);
    }

    /// <summary>
    /// Binds the crystal HP bar to the first BaseRole tracked by the given refresh; a refresh that
    /// is empty or has no BaseRole is logged.
    /// </summary>
    void OnShowUIHPFireAction(SceneLogicConfig.Action action)
    {
        string param = GetString(ref action.param1);
        Refresh refresh = GetRefreshByID(param);
        if (refresh != null && refresh.npcList.Count > 0)
        {
            bool isCrystal = false;
            foreach (IObject npc in refresh.npcList)
            {
                if (npc is BaseRole)
                {
                    NGUIManager.instance.battleAgent.InitCryStalBlood((BaseRole)npc);
                    isCrystal = true;
                    break;
                }
            }
            if (!isCrystal)
            {
                Debuger.LogError("刷新点没有出怪，未能初始化ShowUIHP场景事件行为，刷新点ID: " + param);
                return;
            }
        }
        else
        {
            Debuger.LogError("ShowUIHP场景事件行为没有找到刷新点ID: " + param);
        }
    }

    /// <summary>
    /// param2 chooses whether the refresh's npcs show their blood bars, defaulting to shown; the
    /// refresh receives the inverse as its disappear flag.
    /// </summary>
    void OnSetHpShowFireAction(SceneLogicConfig.Action action)
    {
        string param = GetString(ref action.param1);
        bool isShow = GetBool(ref action.param2, true);

        Refresh refresh = GetRefreshByID(param);
        if (refresh != null && refresh.npcList.Count > 0)
        {
            refresh.SetRoleBloodDisappear(!isShow);
        }
        else
        {
            Debuger.LogError("刷新点角色不能被击->未找到场景刷新点，id:" + param);
        }
    }

    void OnShowBossUITipsFireAction(SceneLogicConfig.Action action)
    {
        NGUIManager.instance.battleAgent.InitBossAppearAni();
    }

    /// <summary>
    /// Shows the wave counter with the current batch count, and only when the level has batch
    /// refreshes.
    /// </summary>
    void OnShowWaveUIFireAction(SceneLogicConfig.Action action)
    {
        InitDefenseWaveUI();
    }
    
    /// <summary>
    /// Starts the UI countdown with param1 seconds; the value does not change timeLeft.
    /// </summary>
    void OnShowLeftTimeFireAction(SceneLogicConfig.Action action)
    {
        int time = GetInt(ref action.param1);
        NGUIManager.instance.battleAgent.InitTime(time);
    }

    void OnPlay321FightFireAction(SceneLogicConfig.Action action)
    {
        MainThread.instance.nguiManager.battleAgent.Play321Fight();
    }

    void OnShowUI_IsTimeEndFireAction(SceneLogicConfig.Action action)
    {
        NGUIManager.instance.battleAgent.PlayTimeOut();
    }

    /// <summary>
    /// param2 is a target area id whose origin becomes the destination. param1 is "-1" for the
    /// living battle player, or a refresh id whose living npcs drop their hatred and path to the
    /// point.
    /// </summary>
    void OnMoveToAreaFireAction(SceneLogicConfig.Action action)
    {
        string id = GetString(ref action.param1);
        string moveRefreshId = GetString(ref action.param2);
        RoomArea area = null;
        Refresh refresh = null;
        if (RoomAreaList.TryGetValue(moveRefreshId, out area))
        {
            Vector3 targetPos = area.ori;
            // The player is moved only once created and alive; otherwise nothing happens.
            if (id == "-1")
            {
                BaseRole role = MainThread.instance.roleManager.battlePlayer;
                if (role != null && role.afterCreateAndAlive)
                {
                    role.baseController.controller.ForceChangeController("寻路", PathTargetController.MoveType.Point, targetPos, 0.0f);
                }
            }
            else
            {
                refresh = GetRefreshByID(id);
                if (refresh == null)
                {
                    Debuger.LogError("移动到某区域->场景刷新点数据为空，id:" + id);
                    return;
                }

                if (refresh.npcList.Count == 0)
                {
                    Debuger.LogError("移动到某区域->刷新点没有生成角色，id:" + id);
                    return;
                }

                refresh.MoveToPosition(targetPos);
            }
        }
        else
        {
            Debuger.LogError("移动到某区域行为，查找场景区域失败! 区域id:" + moveRefreshId);
        }
    }


    /// <summary>
    /// param2 is a comma-separated list of AI events played on the battle player ("-1") or on every
    /// created, living npc of the refresh in param1.
    /// </summary>
    void OnRefreshAddAIActionFireAction(SceneLogicConfig.Action action)
    {
        string id = GetString(ref action.param1);
        string aiEvent = GetString(ref action.param2);
        // Split keeps empty parts, so an empty param2 arrives as a single empty event name.
        string[] eventArray = aiEvent.Split(new char[] { ',' });
        if (eventArray == null || eventArray.Length == 0)
        {
            Debuger.LogError("添加刷新点执行的AI行为为空，刷新点id:" + id);
            return;
        }

        if (id == "-1")
        {
            BaseRole role = MainThread.instance.roleManager.battlePlayer;
            if (role != null && role.afterCreateAndAlive)
            {
                RoleAIEvent.PlayActionList(role, eventArray);
            }
        }
        else
        {
            Refresh refresh = null;
            refresh = GetRefreshByID(id);
            if (refresh == null)
            {
                Debuger.LogError("添加刷新点角色AI->场景刷新点数据为空，id:" + id);
                return;
            }

            if (refresh.npcList.Count == 0)
            {
                Debuger.LogError("添加刷新点角色AI->刷新点没有生成角色，id:" + id);
                return;
            }

            foreach (var npc in refresh.npcList)
            {
                if (npc != null && npc is BaseRole && npc.afterCreateAndAlive)
                {
                    BaseRole role = (BaseRole)npc;
                    RoleAIEvent.PlayActionList(role, eventArray);
                }  
            }
        }
    }

    /// <summary>
    /// Replaces the AI of every created, living npc of a refresh with the event in param2. Unknown
    /// or empty refreshes are logged and skipped.
    /// </summary>
    void OnRefreshChangeRoleAIFireAction(SceneLogicConfig.Action action)
    {
        string id = GetString(ref action.param1);
        string aiEvent = GetString(ref action.param2);

        Refresh refresh = GetRefreshByID(id);
        if (refresh == null)
        {
            Debuger.LogError("替换刷新点角色AI->场景刷新点数据为空，id:" + id);
            return;
        }

        if (refresh.npcList.Count == 0)
        {
            Debuger.LogError("替换刷新点角色AI->刷新点没有生成角色，id:" + id);
            return;
        }

        foreach (var npc in refresh.npcList)
        {
            if (npc != null && npc is BaseRole && npc.afterCreateAndAlive && !npc.isdeath)
            {
                BaseRole role = (BaseRole)npc;
                role.aiAgent.m_eventMgr.AddAI(aiEvent, AIEventMgr.LoadMode.Change, false);
            }
        }

    }

    /// <summary>
    /// Same as the change handler but adds the AI with LoadMode.Add. An empty refresh is logged but
    /// still looped over, which has no effect.
    /// </summary>
    void OnRefreshAddRoleAIFireAction(SceneLogicConfig.Action action)
    {
        string id = GetString(ref action.param1);
        string aiEvent = GetString(ref action.param2);

        Refresh refresh = GetRefreshByID(id);
        if (refresh != null)
        {
            if (refresh.npcList.Count == 0)
            {
                Debuger.LogError("刷新点角色AI->刷新点没有生成角色，id:" + id);
            }

            foreach (var npc in refresh.npcList)
            {
                if (npc != null && npc is BaseRole && npc.afterCreateAndAlive && !npc.isdeath)
                {
                    BaseRole role = (BaseRole)npc;
                    role.aiAgent.m_eventMgr.AddAI(aiEvent, AIEventMgr.LoadMode.Add, false);
                }
            }
        }
        else
        {
            Debuger.LogError("刷新点角色AI->未找到场景刷新点，id:" + id);
        }
    }


    /// <summary>
    /// Replaces the AI of every battle-team member except the battle player, and only when the team
    /// has more than one role.
    /// </summary>
    void OnChangeTeamRoleAIFireAction(SceneLogicConfig.Action action)
    {
        string aiEvent = GetString(ref action.param1);
        Role role = MainThread.instance.roleManager.battlePlayer;
        var roles = role.m_battleTeam.battleLogic.GetRoles();
        // A team of one is just the player, so there is nothing to change.
        if (roles.Count > 1)
        {
            for (int i = 0; i < roles.Count; i++)
            {
                if (roles[i] != role)
                    roles[i].aiAgent.m_eventMgr.AddAI(aiEvent, AIEventMgr.LoadMode.Change, false);
            }
        }
    }

    void OnAddTeamRoleAIFireAction(SceneLogicConfig.Action action)
    {
        string aiEvent = GetString(ref action.param1);
        Role role = MainThread.instance.roleManager.battlePlayer;
        var roles =role.m_battleTeam.battleLogic.GetRoles();
        if (roles.Count > 1)
        {
            for (int i = 0; i < roles.Count; i++)
            {
                if (roles[i] != role)
                    roles[i].aiAgent.m_eventMgr.AddAI(aiEvent, AIEventMgr.LoadMode.Add, false);
            }
        }
    }

    /// <summary>
    /// Resets the hatred list of every created, living npc of a refresh.
    /// </summary>
    void OnClearRefreshHartFireAction(SceneLogicConfig.Action action)
    {
        string id = GetString(ref action.param1);
        Refresh refresh = GetRefreshByID(id);
        if (refresh != null)
        {
            refresh.ClearRoleHart();
        }
    }

    /// <summary>
    /// Sets the state of scene interaction objects with the flag in param1 to the integer step in
    /// param2.
    /// </summary>
    void OnSetSceneInteractionFireAction(SceneLogicConfig.Action action)
    {
        string flag = GetString(ref action.param1);
        int step = GetInt(ref action.param2);
        SceneInteractionObject.PlayObjectState(flag, step);
    }

    void OnPlaySceneInteractionEventFireAction(SceneLogicConfig.Action action)
    {
        string flag = GetString(ref action.param1);
        SceneInteractionObjects.PlayEvent(flag);
    }

    void OnSetSceneCameraFireAction(SceneLogicConfig.Action action)
    {
        string id = GetString(ref action.param1);
        MainThread.instance.m_cameraCtrl.SetCustom(id, true);
    }

    void OnActiveSceneCameraFireAction(SceneLogicConfig.Action action)
    {
        string id = GetString(ref action.param1);
        MainThread.instance.m_cameraCtrl.ActiveCustom(id, true);
    }

    void OnDisactiveSceneCameraFireAction(SceneLogicConfig.Action action)
    {
        string id = GetString(ref action.param1);
        MainThread.instance.m_cameraCtrl.ActiveCustom(id, false);
    }

    /// <summary>
    /// param1 names a BGSndType, with Boss_Normal when empty. Only the two boss types change the
    /// default background sound; other values do nothing.
    /// </summary>
    void OnSndBgSettingFireAction(SceneLogicConfig.Action action)
    {
        SceneLogicConfig.BGSndType bgType = SceneLogicConfig.BGSndType.Boss_Normal;
        Enum egType = GetEnum(typeof(SceneLogicConfig.BGSndType), ref action.param1);
        if (egType != null)
        {
            bgType = (SceneLogicConfig.BGSndType)egType;
        }

        bool isChange = GetBool(ref action.param2, true);

        switch (bgType)
        {
            case SceneLogicConfig.BGSndType.Boss_Normal:
                SndManage.SetBGDefaultSnd("battle_boss_normal");
                break;
            case SceneLogicConfig.BGSndType.Boss_zhangyu:
                SndManage.SetBGDefaultSnd("battle_boss_zhangyu");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Plays the effect sound in param1 at the origin. Unless param2 forces it, the sound plays
    /// only while the current level has no record or no stars, or while the plot debug flag is set.
    /// </summary>
    void OnSndEventPlayireAction(SceneLogicConfig.Action action)
    {
        string param = GetString(ref action.param1);
        bool isForceHit = GetBool(ref action.param2,false);
        if (!string.IsNullOrEmpty(param))
        {
            // The forced path skips the record lookup entirely.
            if (isForceHit)
            {
                SndManage.PlayEffectSnd(param, Vector3.zero);
            }
            else
            {
                Room room = MainThread.instance.roomManager.GetCurrentRoom();
                BattleRecord.Record record = GameData.instance.summoner.battleRecord.GetRecord(room.mMapLevelInfo.levelId);
                // A record with star 0 counts as not cleared, the same as a missing record.
                if ((record == null || record.star <= 0) || ComGMTest.s_plotDebug)
                {
                    SndManage.PlayEffectSnd(param, Vector3.zero);
                }
            }
        }
    }
    #region RoomArea
    /// <summary>
    /// Pooled runtime copy of a configured trigger area. It tests positions against a rectangle or
    /// a sphere and fires its action list once when the battle player enters while it is active and
    /// set to detect the player.
    /// </summary>
    public class RoomArea : SceneLogicConfig.Area
    {
        public SceneLogic Logic { get; protected set; }

        /// <summary>
        /// Copies the config into this pooled instance and builds the destroy-area object if the
        /// area has one. The config object itself is never changed.
        /// </summary>
        public void Reset(SceneLogic l, SceneLogicConfig.Area area)
        {
            Logic = l;
            area.copyTo(this);
            CreateDestroyArea();
        }

        /// <summary>
        /// Drops the back-reference and the cached matrix before the object returns to the pool.
        /// The destroy-area object is only dereferenced here, not destroyed.
        /// </summary>
        public void Release()
        {
            Logic = null;
            rect_matrix = null;
            m_destroyAreaObj = null;
        }

        /// <summary>
        /// Inverse area transform, computed on the first rectangle test and kept for later ones; it
        /// is boxed in an object so null can mark "not built yet".
        /// </summary>
        object rect_matrix;

        /// <summary>
        /// Position test that can change state: a hit on an area that is not set to detect the
        /// player deactivates the area through DetectOtherRole. Event checks that call this can
        /// therefore switch such an area off.
        /// </summary>
        public bool isInArea(Vector3 pos)
        {
            switch(type)
            {
                case Type.Rect:
                    {
                        // The matrix assumes ori, rot and scale do not change after the first
                        // test.
                        if (rect_matrix == null)
            {
                            rect_matrix = Matrix4x4.TRS(ori, Quaternion.Euler(rot), scale).inverse;
                        }
                        // The point is moved into the area's local space, so bounds are checked
                        // there, unrotated and unscaled.
                        Vector3 p = ((Matrix4x4)rect_matrix).MultiplyPoint3x4(pos);
                        // Height is flattened to the bounds' center, so only the horizontal
                        // footprint counts.
                        p.y = bounds.center.y;
                        if (bounds.Contains(p))
            {
                            DetectOtherRole();
                            return true;
            }
                    }
                    break;
                // The round test uses full 3D distance, height included. For example, radius 5 and
                // an offset of (3, 0, 4) gives 25 <= 25, which is inside.
                case Type.Round:
                    pos = this.ori - pos;
                    if (pos.sqrMagnitude <= this.radius * this.radius)
                    {
                        DetectOtherRole();
            return true;
        }
                    break;
        }
            return false;
        }

        /// <summary>
        /// Areas meant for the player stay active after a hit by this test; UpdateRoomArea
        /// deactivates them itself when the player triggers them.
        /// </summary>
        void DetectOtherRole()
        {
            if (detectPlayer)
            {
                return;
    }
            active = false;
        }

        /// <summary>
        /// Sends the same area id and center flag to both the auto-play logic and the HUD arrow.
        /// </summary>
        public void ShowArrow(bool checkOnCenter, string guideId, bool showForever = false)
        {
            AutoPlayManage.instance.SetGoArea(id, checkOnCenter);
            HudManager.SetGoArea(id, checkOnCenter, guideId, showForever);
        }

        /// <summary>
        /// Fires the area's actions once when the battle player is inside. The area is deactivated
        /// before firing, so an action that re-activates it starts a fresh trigger.
        /// </summary>
        public void UpdateRoomArea(SceneLogic logic)
        {
            if (!active)
            {
                return;
            }

            if (!detectPlayer)
            {
                return;
    }

            BaseRole role = MainThread.instance.roleManager.battlePlayer;

            if (!isInArea(role.transform.position))
            {
                return;
            }

            // Deactivating first also stops this area from firing again on the next frame while
            // the actions are still pending.
            active = false;
            logic.FireAction(actionList.actionList);
        }

        /// <summary>
        /// Does nothing if already active. Otherwise it also shows the destroy-area object when the
        /// area destroys roles.
        /// </summary>
        public void Active()
        {
            if (active)
            {
                return;
}
            active = true;

            if (destroyRole)
            {
                ActiveDestroyArea(true);
            }
        }

        /// <summary>
        /// Does nothing if already inactive, so the destroy-area object is only hidden on a real
        /// transition.
        /// </summary>
        public void Unactive()
        {
            if (!active)
    {
            return;
        }
            active = false;

            ActiveDestroyArea(false);

        }


        /// <summary>
        /// Built once per Reset and only for areas with destroyRole; ActiveDestroyArea tolerates
        /// its absence.
        /// </summary>
        public void CreateDestroyArea()
        {
            if (destroyRole)
            {
                m_destroyAreaObj = SceneDestroyRoleArea.Create(this);
            }
        }

        GameObject m_destroyAreaObj;

        public void ActiveDestroyArea(bool active)
        {
            if (m_destroyAreaObj != null)
            {
                m_destroyAreaObj.SetActive(active);
            }
        }

    }

    /// <summary>
    /// Live trigger areas keyed by area id, filled by StartRoomArea and returned to the pool in
    /// Release.
    /// </summary>
    Dictionary<string, RoomArea> RoomAreaList = new Dictionary<string, RoomArea>();

    /// <summary>
    /// Lookup that logs a missing id and returns null.
    /// </summary>
    public RoomArea GetArea(string id)
    {
        RoomArea area = null;
        if (RoomAreaList.TryGetValue(id, out area))
        {
            return area;
        }
        Debuger.LogError("没有找到区域ID: " + id);
        return null;
    }

    /// <summary>
    /// Builds every configured area. It returns false when there are none, which BeginSceneLogic
    /// uses to decide whether the level has anything to drive.
    /// </summary>
    bool StartRoomArea(SceneLogicConfig config)
    {
        if (config.mAreaList == null || config.mAreaList.Count == 0)
        {
            return false;
        }
        foreach (var pair in config.mAreaList)
        {
            AddRoomArea(pair.Value);
        }
        return true;
    }

    void AddRoomArea(SceneLogicConfig.Area area)
    {
        RoomArea r = Buff<RoomArea>.instance.Get();
        r.Reset(this, area);
        // Dictionary.Add throws on a repeated id, so area ids must be unique per config.
        RoomAreaList.Add(area.id, r);
    }

    /// <summary>
    /// Inactive areas are skipped here, and UpdateRoomArea itself rechecks active and detectPlayer.
    /// </summary>
    void UpdateRoomArea()
    {
        if (RoomAreaList.Count == 0)
        {
            return;
        }
        foreach (var pair in RoomAreaList)
        {
            if (!pair.Value.active)
            {
                continue;
            }
            pair.Value.UpdateRoomArea(this);
        }
    }

    #endregion

    #region Check
    /// <summary>
    /// Event-check table indexed by (int)EventType and sized by EventType.Max; CheckEvent reports
    /// types without an entry as true.
    /// </summary>
    Func<SceneLogicConfig.Event, bool>[] EventCheckFun;

    /// <summary>
    /// Built once per instance on the first BeginSceneLogic; later runs reuse the same delegates.
    /// </summary>
    void InitCheckEvent()
    {
        if (EventCheckFun != null)
        {
            return;
    }

        EventCheckFun = new Func<SceneLogicConfig.Event, bool>[(int)SceneLogicConfig.EventType.Max];
        EventCheckFun[(int)SceneLogicConfig.EventType.EnterTime] = OnCheckEventTime;
        EventCheckFun[(int)SceneLogicConfig.EventType.NpcIDDead] = OnCheckNpcIDDead;
        EventCheckFun[(int)SceneLogicConfig.EventType.NpcFlagDead] = OnCheckNpcFlagDead;
        EventCheckFun[(int)SceneLogicConfig.EventType.Win] = OnCheckWin;
        EventCheckFun[(int)SceneLogicConfig.EventType.Lost] = OnCheckLost;
        EventCheckFun[(int)SceneLogicConfig.EventType.SceneProgress] = OnCheckSceneProgress;
        EventCheckFun[(int)SceneLogicConfig.EventType.NpcRefDeadID] = OnCheckNpcRefDeadID;
        EventCheckFun[(int)SceneLogicConfig.EventType.RefreshIDSwitchOpen] = OnCheckRefreshIDSwitchOpen;
        EventCheckFun[(int)SceneLogicConfig.EventType.RefreshIDSwitchClose] = OnCheckRefreshIDSwitchClose;
        EventCheckFun[(int)SceneLogicConfig.EventType.RefreshMoreHp] = OnCheckRefreshMoreHp;
        EventCheckFun[(int)SceneLogicConfig.EventType.RefreshLessHp] = OnCheckRefreshLessHp;
        EventCheckFun[(int)SceneLogicConfig.EventType.RefreshArriveArea] = OnCheckRefreshArriveArea;
        EventCheckFun[(int)SceneLogicConfig.EventType.PlayerNoEnemy] = OnCheckPlayerNoEnemy;
        EventCheckFun[(int)SceneLogicConfig.EventType.IsLevelPassed] = OnCheckIsLevelPassed;
    }

    /// <summary>
    /// True once timePass reaches param1 seconds since BeginRun.
    /// </summary>
    bool OnCheckEventTime(SceneLogicConfig.Event e)
    {
        if (timePass >= GetFloat(ref e.param1))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True once the prototype id in param1 has died at least param2 times. An id with no recorded
    /// death gives false, even when param2 is 0.
    /// </summary>
    bool OnCheckNpcIDDead(SceneLogicConfig.Event e)
    {
        int deadCount = 0;
        if (npcidList.TryGetValue(GetString(ref e.param1), out deadCount))
        {
            if (deadCount >= GetInt(ref e.param2))
            {
                return true;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// True once npcs with the flag in param1 have died at least param2 times. A param2 of -1 was
    /// replaced at load time by the summed maxNum of refreshes with that flag.
    /// </summary>
    bool OnCheckNpcFlagDead(SceneLogicConfig.Event e)
    {
        int deadCount = 0;
        if (npcflagList.TryGetValue(GetString(ref e.param1), out deadCount))
        {
            if (deadCount >= GetInt(ref e.param2))
            {
                return true;
            }
            return false;
    }
        return false;
    }

    bool OnCheckWin(SceneLogicConfig.Event e)
    {
        if (mState == State.eWin)
        {
            return true;
        }
        return false;
    }

    bool OnCheckLost(SceneLogicConfig.Event e)
    {
        if (mState == State.eLost)
        {
            return true;
        }
        return false;
    }

    bool OnCheckSceneProgress(SceneLogicConfig.Event e)
    {
        if (mProgress >= GetFloat(ref e.param2))
        {
            return true;
    }

        return false;
    }

    /// <summary>
    /// True when the refresh in param1 has spawned its full maxNum and has no tracked npc left,
    /// which is the isGrayDead flag set in CheckFrame. An unknown refresh id counts as true.
    /// </summary>
    bool OnCheckNpcRefDeadID(SceneLogicConfig.Event e)
    {
        string id = GetString(ref e.param1);
        Refresh refresh = GetRefreshByID(id);
        if (refresh != null)
    {
            if (refresh.isGrayDead)
            {
                return true;
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// Counts the SwitchRole npcs of a refresh that are in Open state and compares the count with
    /// param2; -1 means the refresh's maxNum. An unknown refresh gives false.
    /// </summary>
    bool OnCheckRefreshIDSwitchOpen(SceneLogicConfig.Event e)
    {
        string id = GetString(ref e.param1);
        int resIndex = GetInt(ref e.param2);
        Refresh refresh = GetRefreshByID(id);
        if (refresh != null)
 {
            // For example, maxNum 3 with param2 -1 needs all three switches open.
            if (resIndex == -1)
            {
                resIndex = refresh.m_refreshData.maxNum;
            }
            int cNum = 0;
            int switchCount = 0;
            foreach (IObject obj in refresh.npcList)
            {
                if (obj is SwitchRole)
                {
                    switchCount++;
                    SwitchRole swRole = (SwitchRole)obj;
                    if (swRole.m_switchState == SwitchRole.SwitchState.Open)
     {
                        cNum++;
         }
         }
     }
            // Once the refresh has spawned all of maxNum with no SwitchRole among them, the check
            // can only pass if the required count is 0 or less, so it logs.
            if (refresh.m_refreshData.maxNum == refresh.npcList.Count && switchCount == 0)
            {
                Debuger.LogError("该刷新点不存在开关机关角色102类型(SwitchRole)，刷新点id:" + id);
            }
            if (cNum >= resIndex)
            {
                return true;
     }
            return false;
 }
        return false;
 }

    /// <summary>
    /// Mirror of the open check: counts SwitchRole npcs in Close state against param2, with -1
    /// meaning maxNum.
    /// </summary>
    bool OnCheckRefreshIDSwitchClose(SceneLogicConfig.Event e)
    {
        string id = GetString(ref e.param1);
        int resIndex = GetInt(ref e.param2);
        Refresh refresh = GetRefreshByID(id);
        if (refresh != null)
        {
            if (resIndex == -1)
            {
                resIndex = refresh.m_refreshData.maxNum;
            }
            int cNum = 0;
            int switchCount = 0; 
            foreach (IObject obj in refresh.npcList)
            {
                if (obj is SwitchRole)
                {
                    switchCount++;
                    SwitchRole swRole = (SwitchRole)obj;
                    if (swRole.m_switchState == SwitchRole.SwitchState.Close)
                    {
                        cNum++;
                    }
                }
            }
            if (refresh.m_refreshData.maxNum == refresh.npcList.Count && switchCount == 0)
            {
                Debuger.LogError("该刷新点不存在开关机关角色102类型(SwitchRole)，刷新点id:" + id);
            }
            if (cNum >= resIndex)
            {
                return true;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// True when the refresh's first npc with a positive max HP has at least param2 of its HP as a
    /// fraction. Npcs without HP are skipped, and later npcs do not affect the result.
    /// </summary>
    bool OnCheckRefreshMoreHp(SceneLogicConfig.Event e)
    {

        string id = GetString(ref e.param1);
        float val = GetFloat(ref e.param2);
        Refresh refresh = GetRefreshByID(id);
        if (refresh != null)
    {
            foreach (IObject obj in refresh.npcList)
    {
                int maxHp = obj.getMaxHp();
                if (maxHp <= 0)
    {
                    continue;
    }

                float value = (float)obj.getHp() / (float)maxHp;
                if (value >= val)
    {
                    return true;
    }
                return false;
    }
        }
        return false;
    }

    /// <summary>
    /// True when an active refresh is finished (isDead), or when its first npc with a positive max
    /// HP is dead or at or below param2 of its HP. For example, param2 0.3 with 250 of 1000 HP
    /// gives 0.25, which is true.
    /// </summary>
    bool OnCheckRefreshLessHp(SceneLogicConfig.Event e)
    {
        string id = GetString(ref e.param1);
        float val = GetFloat(ref e.param2);
        Refresh refresh = GetRefreshByID(id);
        if (refresh != null)
    {
            // An active, finished refresh counts as reaching low HP even with no npc left to
            // measure.
            if (refresh.IsAvtive && refresh.isDead)
            {
                return true;
            }
            foreach (IObject obj in refresh.npcList)
            {
                int maxHp = obj.getMaxHp();
                if (maxHp <= 0)
        {
                    Debuger.LogError("刷新点角色没有血量概念，刷新点id:" + id + ", 角色id:" + obj.prototype.id);
                    //可能没有生成角色，可能角色类型没有血量(buff，特效角色)
                    continue;
        }
                // A dead npc counts as true before its HP is read.
                if (obj.isdeath)
                {
                    return true;
                }
                float value = (float)obj.getHp() / (float)maxHp;

                if (value <= val)
                {
                    return true;
                }
                return false;
    }
        }
        return false;
    }

    /// <summary>
    /// param1 is "-1" for the battle player or a refresh id, and param2 is an area id. It is true
    /// when the player, or any living npc of the refresh that has a transform, is inside the area.
    /// A hit can deactivate an area that does not detect the player, as isInArea describes.
    /// </summary>
    bool OnCheckRefreshArriveArea(SceneLogicConfig.Event e)
    {
        string refreshId = GetString(ref e.param1);
        string areaid = GetString(ref e.param2);
        RoomArea area = GetArea(areaid);
        if (area != null)
        {
            // A missing area is logged by GetArea and the check gives false.
            if(refreshId == "-1")
            {
                Role role = MainThread.instance.roleManager.battlePlayer;
                if (role != null && area.isInArea(role.transform.position))
                {
                    return true;
                }
            }
            else
            {
                Refresh refresh = GetRefreshByID(refreshId);
                if (refresh != null)
                {
                    for (int i = 0; i < refresh.npcList.Count; ++i )
                    {
                        IObject npc = refresh.npcList[i];
                        if (!npc.isdeath && npc.transform != null && area.isInArea(npc.transform.position))
                        {
                            return true;
                        }
                    }
                }
            }
            
        }
        return false;
    }

    /// <summary>
    /// True only when the role manager returns a list and that list is empty.
    /// </summary>
    bool OnCheckPlayerNoEnemy(SceneLogicConfig.Event e)
    {
        List<BaseRole> roles = MainThread.instance.roleManager.GetRoles();
        if (roles != null && roles.Count == 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True when plot debugging is off and the current level's record has at least one star, so
    /// debug runs always read as not passed.
    /// </summary>
    bool OnCheckIsLevelPassed(SceneLogicConfig.Event e)
    {
        if (!ComGMTest.s_plotDebug)
        {
            // 通过调试界面调试的剧情，如果完成条件不是星级，则需要判断剧情是否白播
            Room room = MainThread.instance.roomManager.GetCurrentRoom();
            if (room != null && room.mMapLevelInfo != null && room.mMapLevelInfo.GetRecordStar() > 0)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Dispatches an event to its checker. A null event or an out-of-range type gives false, but a
    /// type in range with no checker gives true, so such an event does not hold its check back.
    /// </summary>
    bool CheckEvent(SceneLogicConfig.Event e)
    {
        if (e == null)
        {
            Debuger.LogError("CheckEvent: e == null!");
            return false;
        }
        int t = (int)e.type;
        if (t < 0 || t >= EventCheckFun.Length)
        {
            Debuger.LogError("CheckEvent: type error!" + t + " " + e.type);
            return false;
        }
        // Because this case passes, a newly added event type without an InitCheckEvent entry fires
        // its check on the first frame.
        if (EventCheckFun[t] == null)
        {
            Debuger.LogError("CheckEvent: EventCheckFun[index] == null! " + t + " " + e.type);
            return true;
        }
        return EventCheckFun[t](e);
    }

#endregion

    /// <summary>
    /// Forwards the custom event name and parameter to GuideManager.
    /// </summary>
    void OnCustomEvent(string name, string param)
    {
        GuideManager.OnGuideEvent(name, param);
    }

    #region Scene Progress；
    /// <summary>
    /// Ratio of counted kills to MaxProgress, or 0 while MaxProgress is 0.
    /// </summary>
    private float DefaultProgress
    {
        get { return MaxProgress == 0 ? 0 : ((float)CurrentProgress / MaxProgress); }
    }

    int MaxProgress { get; set; }
    int CurrentProgress { get; set; }
    /// <summary>
    /// Progress is 1 once won; otherwise it is the default kill ratio when enabled, or else the
    /// value last set by the SceneProgress action.
    /// </summary>
    public float Progress
    {
        get
        {
            if (mState == State.eWin)
            {
                return 1;
            }
            if (mIsDefaultProgress)
            {
                return DefaultProgress;
            }
            return mProgress;
        }
    }
    /// <summary>
    /// Explicit progress from the SceneProgress action; it is 0 until one fires.
    /// </summary>
    float mProgress = 0f;
    /// <summary>
    /// Decided in BeginSceneLogic; false when any counted refresh is unlimited or MaxProgress is
    /// not positive.
    /// </summary>
    bool mIsDefaultProgress = true;
    #endregion

    /// <summary>
    /// Returns the named path's points and radius from the config; a missing path is logged, with
    /// radius 0 and null returned.
    /// </summary>
    public List<Vector3> GetPathPoints(string pathName, out float radius)
    {
        SceneLogicConfig.Path path = mConfig.GetPath(pathName);
        if (path != null)
        {
            radius = path.radius;
            return path.Points;
        }
        Debuger.LogError("找不到场景路径：" + pathName);
        radius = 0;
        return null;
    }

    /// <summary>
    /// Gives the first point of a named path; a missing or empty path is logged, with false
    /// returned and the point set to zero.
    /// </summary>
    public bool TryGetPathFirstPoint(string pathName, out Vector3 point)
    {
        SceneLogicConfig.Path path = mConfig.GetPath(pathName);
        point = Vector3.zero;
        if (path != null && path.Points.Count > 0)
        {
            point = path.Points[0];
            return true;
        }
        Debuger.LogError("找不到场景路径：" + pathName);
        return false;
    }

    #region BatchBatch

    /// <summary>
    /// Current wave number: each activation of a batch refresh adds 1, and the SceneBatch action
    /// adds its parameter.
    /// </summary>
    int mBatch = 0;
    public int CurrentBatch
    {
        get
        {
            return mBatch;
        }
    }

    /// <summary>
    /// Number of batch refreshes in the config, counted once each in BeginSceneLogic.
    /// </summary>
    public int TotalBatch { get; protected set; }

    /// <summary>
    /// Shows the wave counter; it is skipped when the level has no batch refresh, and it stores the
    /// shown value for later change detection.
    /// </summary>
    public void InitDefenseWaveUI()
    {
        if (TotalBatch > 0)
        {
            m_lastDefenseWave = CurrentBatch;
            NGUIManager.instance.battleAgent.SetDefenseWave(m_lastDefenseWave, TotalBatch);
        }
    }

    /// <summary>
    /// Pushes the wave counter to the UI only when the batch number differs from the last value
    /// shown.
    /// </summary>
    void UpdateDefenseWaveUI()
    {
        if (m_lastDefenseWave != CurrentBatch)
        {
            m_lastDefenseWave = CurrentBatch;
            NGUIManager.instance.battleAgent.SetDefenseWave(m_lastDefenseWave, TotalBatch);
        }
    }

    private int m_lastDefenseWave = 0;

    /// <summary>
    /// Called by Refresh.Active on every activation, forced re-activations included, so one batch
    /// refresh activated twice advances the wave twice.
    /// </summary>
    void OnNpcRefreshActive(Refresh refresh)
    {
        if (refresh.m_refreshData.isBatch)
        {
            mBatch++;
            UpdateDefenseWaveUI();
        }
    }

    #endregion

    #region EventFunction

    /// <summary>
    /// Parses a string parameter as a member name of the given enum type. Null, non-string and
    /// empty values give null; Enum.Parse throws on an unknown name.
    /// </summary>
    static Enum GetEnum(Type type, ref object obj)
    {
        if (obj != null && obj is string)
        {
            if (string.IsNullOrEmpty(obj.ToString()))
            {
                return null;
            }

            return (Enum)Enum.Parse(type, obj.ToString());
        }
        return null;
    }

    /// <summary>
    /// Returns the parameter as a string. Non-string values are logged, and null or non-string
    /// values are replaced in the field by string.Empty, so later reads return the same empty
    /// string.
    /// </summary>
    static string GetString(ref object obj)
    {
        if (obj != null)
        {
            if (obj is string)
            {
                return (string)obj;
            }
            Debuger.LogError("SceneLogic GetString Error:" + obj.ToString());
        }
        obj = string.Empty;
        return string.Empty;
    }

    /// <summary>
    /// Reads a float parameter. A string that parses is written back as a float, so later calls
    /// take the fast path; anything else is logged unless null and replaced with 0. For example,
    /// "2.5" becomes 2.5f in the field.
    /// </summary>
    static float GetFloat(ref object obj)
    {
        if (obj != null)
        {
            if (obj is float)
            {
                return (float)obj;
            }
            if (obj is string)
            {
                float res = 0f;
                if (float.TryParse((string)obj, out res))
                {
                    obj = res;
                    return res;
                }
            }
            Debuger.LogError("SceneLogic GetFloat Error:" + obj.ToString());
        }
        obj = 0f;
        return 0f;
    }

    /// <summary>
    /// Integer version of GetFloat with the same write-back: "3" becomes 3 in the field, and
    /// unparsable or null values become 0.
    /// </summary>
    static int GetInt(ref object obj)
    {
        if (obj != null)
        {
            if (obj is int)
            {
                return (int)obj;
            }
            if (obj is string)
            {
                int res = 0;
                if (int.TryParse((string)obj, out res))
                {
                    obj = res;
                    return res;
                }
            }
            Debuger.LogError("SceneLogic GetInt Error:" + obj.ToString());
        }
        obj = 0;
        return 0;
    }

    /// <summary>
    /// Reads "true" or "false" from a string parameter; null, non-string, empty or unparsable
    /// values give defaultValue.
    /// </summary>
    static bool GetBool(ref object obj, bool defaultValue)
    {
        if (obj != null)
        {
            if (obj is string)
            {
                if (string.IsNullOrEmpty(obj.ToString()))
                {
                    return defaultValue;
                }
                bool res = defaultValue;
                if (!bool.TryParse(obj.ToString(), out res))
                {
                    return defaultValue;
                }
                return res;
            }
        }
        return defaultValue;
    }
    #endregion

    #region config
    /// <summary>
    /// Empties the static config cache, including null markers, so every key is loaded again on its
    /// next request.
    /// </summary>
    public static void ClearData()
    {
        SceneLogicConfigList.Clear();
    }

    /// <summary>
    /// Runs once per config after parsing. It derives per-flag npc totals, lists the npcs, flying
    /// objects and skills the level can create, fills in -1 flag-death counts, decides
    /// bAutoCheckWin and derives totalTime from EnterTime and Lost pairs. Results are stored on the
    /// cached config.
    /// </summary>
    static void CheckSceneLogicConfig(SceneLogicConfig config, string key)
    {
        // A local dictionary that shadows the instance field: it holds the summed maxNum per
        // refresh flag, used only to resolve -1 counts below.
        Dictionary<string, int> npcflagList = new Dictionary<string, int>();

        foreach (SceneLogicConfig.Refresh rf in config.RefreshList.Values)
        {
            int total = 0;
            if (npcflagList.TryGetValue(rf.flag, out total))
            {
                total += rf.maxNum;
                npcflagList[rf.flag] = total;
            }
            else
            {
                npcflagList.Add(rf.flag, rf.maxNum);
            }

            // Every npc id of a refresh shares that refresh's born method and team in
            // AllCreateNpcList.
            int bornMothed = MonsterParam.TryGetBornMothed(rf);
            foreach (string rk in rf.npcids)
            {
                SceneLogicConfig.CreateNpcInfo info = new SceneLogicConfig.CreateNpcInfo();
                info.npcid = rk;
                info.bornEffectId = bornMothed;
                info.team = rf.team;
                config.AllCreateNpcList.Add(info);
            }
        }

        // Gathers the mod names of each skill refresh's flying object and its skill id, each added
        // once.
        foreach (SceneLogicConfig.SkillRefresh rf in config.SkillRefreshList.Values)
        {
            if (!string.IsNullOrEmpty(rf.flyid))
            {
                UFOPrototype up = AllConfigLoad.instance.skillManager.GetUFOPrototype(rf.flyid);
                if (up != null)
                {
                    List<string> al = up.GetMods();
                    foreach (string k in al)
                    {
                        if (!config.AllCreateUfoList.Contains(k))
                        {
                            config.AllCreateUfoList.Add(k);
                        }
                    }
                }
                else
                {
                    // A skill refresh whose flyid resolves to nothing is skipped entirely, and its
                    // skill id is not listed either.
                    continue;
                }
            }
            if (!config.AllCreateSkillList.Contains(rf.skillid))
            {
                config.AllCreateSkillList.Add(rf.skillid);
            }
        }

        // Auto-win stays on only if no check and no area carries a Win action.
        config.bAutoCheckWin = true;
        // Holds the last EnterTime seen, so a Lost action in a check uses that check's own
        // EnterTime only when the check has one.
        float enterTime = -1;
        foreach (SceneLogicConfig.Check ck in config.CheckList)
        {
            bool hasEnterTime = false;
            foreach (SceneLogicConfig.Event et in ck.evList)
            {
                switch (et.type)
                {
                    case SceneLogicConfig.EventType.NpcFlagDead:
                        // For example, refreshes flagged "b" with maxNum 3 and 4 turn a -1 here
                        // into 7, which is stored on the event for OnCheckNpcFlagDead.
                        if (GetInt(ref et.param2) == -1)
                        {
                            int tota = 0;
                            if (npcflagList.TryGetValue(GetString(ref et.param1), out tota))
                            {
                                et.param2 = tota;
                            }
                            else
                            {
                                Debuger.LogError(string.Format("{1}:配置了NPC标识{0}死亡数量-1之后触发事件，但是刷新点并没有标识为:{0}的", et.param1, key));
                            }
                        }
                        break;
                    // GetFloat also caches the parsed time in the event parameter.
                    case SceneLogicConfig.EventType.EnterTime:
                        hasEnterTime = true;
                        enterTime = GetFloat(ref et.param1);
                        break;
                }
            }
            foreach (SceneLogicConfig.Action ac in ck.actionList.actionList)
            {
                switch (ac.type)
                {
                    // Any explicit Win action turns off the automatic all-enemies-dead win.
                    case SceneLogicConfig.ActionType.Win:
                        config.bAutoCheckWin = false;
                        break;
                    case SceneLogicConfig.ActionType.Lost:
                        // A check that loses after an EnterTime of 90 with a Lost delay of 2 sets
                        // totalTime to 92.
                        if (hasEnterTime)
                        {
                            config.totalTime = enterTime + ac.delay;
                        }
                        break;
                }

            }
        }

        // Areas are scanned only if the checks left auto-win on; the break exits just the inner
        // loop.
        if (config.bAutoCheckWin)
        {
            foreach (var kp in config.mAreaList)
            {
                foreach (var ac in kp.Value.actionList.actionList)
                {
                    if (ac.type == SceneLogicConfig.ActionType.Win)
                    {
                        config.bAutoCheckWin = false;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the cached config for key, or loads the text, parses it as XML with the given or a
    /// new handler, post-processes it and caches it. A missing text or a parse failure caches null
    /// for the key.
    /// </summary>
    public static SceneLogicConfig GetSceneLogicConfig(string key, SceneLogicHandler handler = null)
    {
        SceneLogicConfig config = null;
        if (SceneLogicConfigList.TryGetValue(key, out config))
        {
            return config;
        }

        Stream stream = TextLoad.GetText(key);
        if (stream == null)
        {
            // Caching null keeps later requests for a missing key from hitting the loader again.
            SceneLogicConfigList.Add(key, null);
            return null;
        }

        try
        {
            config = new SceneLogicConfig();
            if (handler == null)
            {
                handler = new SceneLogicHandler(config);
            }
            else
            {
                // A handler passed in is reused by pointing it at the new config.
                handler.Reset(config);
            }
            XMLParser.parseXMLFile(handler, stream);

            // Post-processing happens before caching, so every cached config already has its
            // derived lists and flags.
            CheckSceneLogicConfig(config, key);

            SceneLogicConfigList.Add(key, config);
            return config;
        }
        catch (System.Exception e)
        {
            UnityEngine.Debug.LogException(e);
            Logger.LogError("file:{0} message:{1} st:{2}", key, e.Message, e.StackTrace);
            // A failed parse is cached as null like a missing file; ClearData is needed to retry
            // it.
            SceneLogicConfigList.Add(key, null);
            return null;
        }
    }
    #endregion

    public static void Init()
    {
    }

    #region Debug

    /// <summary>
    /// Instance ID of the role's transform, or 0 when it has none.
    /// </summary>
    static int GetRoleInstance(IObject role)
    {
        if (role.transform != null)
        {
            return role.transform.GetInstanceID();
        }
        return 0;
    }

    /// <summary>
    /// Conditional on COM_DEBUG: calls to these methods, and the evaluation of their arguments, are
    /// removed from builds that do not define the symbol.
    /// </summary>
    [System.Diagnostics.Conditional("COM_DEBUG")]
    void OnNpcStateLog(IObject role)
    {
    }
    [System.Diagnostics.Conditional("COM_DEBUG")]
    void OnCreateNpcLog(IObject role)
    {
    }
    [System.Diagnostics.Conditional("COM_DEBUG")]
    void OnNpcDeadLog(IObject role)
    {
    }


    [System.Diagnostics.Conditional("COM_DEBUG")]
    void OnCheckEventLog(SceneLogicConfig.Check check)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.AppendFormat("关卡事件名:{0} 个数:{1}\n", check.name, check.evList.Count);
        for (int i = 0; i < check.evList.Count; ++i)
        {
            sb.AppendFormat("事件类型:{0} 参数1:{1} 参数2:{2}", check.evList[i].type, check.evList[i].param1, check.evList[i].param2);
        }

        foreach (SceneLogicConfig.Action ac in check.actionList.actionList)
        {
            sb.AppendFormat("事件类型:{0} 参数1:{1} 参数2:{2}", ac.type, ac.param1, ac.param2);
        }
    }
    [System.Diagnostics.Conditional("COM_DEBUG")]
    void OnFireActionLog(SceneLogicConfig.Action action)
    {
    }
    #endregion

    /// <summary>
    /// False while any tracked npc is still in WaitToBeINPC state, so callers can wait until every
    /// requested npc has finished initialising.
    /// </summary>
    public bool isInitEnd
    {
        get
        {
            foreach (var pair in RefreshList)
            {
                for (int i = 0; i < pair.Value.npcList.Count; i++)
                {
                    if (pair.Value.npcList[i].m_state == IObject.State.WaitToBeINPC)
                        return false;
                }
            }
            return true;
        }
    }
    #region PlotSet
    /// <summary>
    /// Roles chosen by Story actions, keyed by the talk id, and read back through GetTalkRole.
    /// </summary>
    Dictionary<string, BaseRole> m_storyRoleDict = new Dictionary<string, BaseRole>();

    /// <summary>
    /// 获取剧情目标角色
    /// </summary>
    /// <param name="talkID"></param>
    /// <returns></returns>
    public BaseRole GetTalkRole(string talkID)
    {
        BaseRole role = null;
        if (m_storyRoleDict.TryGetValue(talkID, out role))
        {
            return role;
        }
        return null;
    }
    #endregion

    #region Refresh
    /// <summary>
    /// Live spawn points keyed by refresh id, built in BeginSceneLogic from pooled objects and
    /// returned to the pool in Release.
    /// </summary>
    Dictionary<string, Refresh> RefreshList = new Dictionary<string, Refresh>();

    /// <summary>
    /// Hands out the live dictionary itself, not a copy.
    /// </summary>
    public Dictionary<string, Refresh> GetRefreshList()
    {
        return RefreshList;
    }

    /// <summary>
    /// Returns the refresh for an id, or null. A key stored with a null value is logged as well.
    /// </summary>
    public Refresh GetRefreshByID(string refreshID)
    {
        Refresh refresh = null;
        if (RefreshList.TryGetValue(refreshID, out refresh))
        {
            if (refresh == null)
            {
                Debuger.LogError("!!场景刷新点数据为空，id:" + refreshID);
            }
            return refresh;
        }
        return null;
    }

    /// <summary>
    /// Builds a new list of the refreshes with the given flag; an unknown flag gives an empty list.
    /// </summary>
    public List<Refresh> GetFlagRefreshList(string flag)
    {
        List<Refresh> tlist = new List<Refresh>();
        foreach (var pair in RefreshList)
        {
            if (pair.Value.m_refreshData.flag == flag)
            {
                tlist.Add(pair.Value);
            }
        }
        return tlist;
    }

    /// <summary>
    /// Spawns startNum more npcs from a refresh immediately, without queueing retries for failures;
    /// it does not look at whether the refresh is active.
    /// </summary>
    public void NpcRefresh(string id)
    {
        Refresh refresh = null;
        if (!RefreshList.TryGetValue(id, out refresh))
        {
            Debuger.LogError("查找刷新点失败!id:" + id);
            return;
        }
        refresh.DefaultCheckCreateNpc(mRoom, refresh.m_refreshData.startNum, false);
    }

    /// <summary>
    /// Activates and starts a refresh that is not active yet; unknown or already active ids are
    /// logged and skipped.
    /// </summary>
    public void AcitveRefresh(string id)
    {
        Refresh refresh = null;
        if (!RefreshList.TryGetValue(id, out refresh))
        {
            Debuger.LogError("查找刷新点失败!id:" + id);
            return;
        }
        // The log avoids the second Start that would otherwise spawn startNum again.
        if (refresh.IsAvtive)
        {
            Debuger.LogError(string.Format("刷新点：{0}已经激活了！", id));
            return;
        }
        refresh.Active();
        refresh.Start(mRoom);
    }

    /// <summary>
    /// Called from Refresh.OnCreateNpcEnd for each created npc; only BaseRole npcs of refreshes
    /// marked showHpBar are added to the HP list.
    /// </summary>
    void OnCreateNpc(Refresh refresh, IObject obj)
    {
        if (!(obj is BaseRole))
        {
            return;
        }
        if (refresh.m_refreshData.showHpBar)
        {
            AddToShowHpNpcList(obj as BaseRole);
        }
    }

    /// <summary>
    /// No duplicate check; a role added twice appears twice.
    /// </summary>
    public void AddToShowHpNpcList(BaseRole role)
    {
        mShowHpNpcList.Add(role);
    }

    /// <summary>
    /// Removes dead roles from the list in place and returns the first remaining one, or null. For
    /// example, [dead A, B, dead C] becomes [B] and returns B.
    /// </summary>
    public BaseRole GetShowHpNpc()
    {
        if (mShowHpNpcList == null || mShowHpNpcList.Count == 0)
        {
            return null;
        }
        int i = 0;
        // The index only advances past live entries, so removal does not skip the next element.
        while (i < mShowHpNpcList.Count)
        {
            if (mShowHpNpcList[i].isdeath)
            {
                mShowHpNpcList.RemoveAt(i);
            }
            else
            {
                i++;
            }
        }
        if (mShowHpNpcList.Count == 0)
        {
            return null;
        }
        return mShowHpNpcList[0];
    }

    /// <summary>
    /// Attaches this logic to a room and config. It must precede BeginSceneLogic, and the action
    /// table is built here on first use.
    /// </summary>
    public void Reset(Room r, SceneLogicConfig config)
    {
        mRoom = r;
        mConfig = config;
        MaxProgress = 0;
        CurrentProgress = 0;
        m_isStopSceneAction = false;
        InitFireAction();
        mState = State.Null;
    }

    /// <summary>
    /// Tears down a run: it destroys the skill and global roles, stops Update, aborts scene
    /// animations, clears counters and state, and returns every Refresh, RoomArea and SkillRefresh
    /// to its pool. Afterwards the instance can take another Reset.
    /// </summary>
    public void Release()
    {
        mRoom = null;
        if (SceneSkillNpc != null)
        {
            SceneSkillNpc.DestoryObject();
            SceneSkillNpc = null;
        }
        if (mGlobalRole != null)
        {
            mGlobalRole.DestoryObject();
            mGlobalRole = null;
        }
        // Setting bCannel is how the timer is told to drop Update.
        if (FrameUpdateFlag != null)
        {
            FrameUpdateFlag.bCannel = true;
            FrameUpdateFlag = null;
        }
        SceneAnimPlayer.Instance.abort();
        npcidList.Clear();
        npcflagList.Clear();
        npcAllList.Clear();
        SceneSkillNpc = null;
        mState = State.Null;
        mWinDestroyRoomRole = true;
        mConfig = null;
        m_isStopSceneAction = false;
        isStartRun = false;
        IsEnd = false;
        EnterTime = 0f;
        lastPlotTime = 0f;
        FrameNum = 0;
        TmpCheckList.Clear();
        // Each pooled object is released before Free so no reference to this logic or its room
        // survives in the pool.
        foreach (var pair in RoomAreaList)
        {
            pair.Value.Release();
            Buff<RoomArea>.instance.Free(pair.Value);
        }
        RoomAreaList.Clear();
        mProgress = 0f;
        mIsDefaultProgress = true;
        MaxProgress = 0;
        CurrentProgress = 0;
        mBatch = 0;
        TotalBatch = 0;
        m_lastDefenseWave = 0;
        onNpcCreate = null;
        onNpcDead = null;
        totalBattleNum = 0;
        m_storyRoleDict.Clear();
        foreach (var pair in RefreshList)
        {
            pair.Value.Release();
            Buff<Refresh>.instance.Free(pair.Value);
        }
        RefreshList.Clear();
        mShowHpNpcList.Clear();
        foreach (var pair in SkillRefreshList)
        {
            pair.Value.Release();
            Buff<SkillRefresh>.instance.Free(pair.Value);
        }
        SkillRefreshList.Clear();
    }

    /// <summary>
    /// Runtime spawn point for one configured refresh. It creates npcs at configured positions
    /// under limits, tracks the ones it listens to, counts their deaths, and schedules more spawns
    /// by time or by deaths once in its Check state.
    /// </summary>
    public class Refresh
    {
        public SceneLogic Logic;
        public SceneLogicConfig.Refresh m_refreshData;

        /// <summary>
        /// Tracked npcs, live or not yet reaped. CheckFrame removes the dead ones, and only npcs
        /// created with isListen set are added.
        /// </summary>
        public List<IObject> npcList = new List<IObject>();
        /// <summary>
        /// Logic times at which one more npc is due; CheckFrame removes an entry only once its
        /// spawn succeeds.
        /// </summary>
        protected List<float> timeCreateList = new List<float>();
        /// <summary>
        /// Set once maxNum is reached and every tracked npc is gone; read by the NpcRefDeadID
        /// event.
        /// </summary>
        public bool isGrayDead = false;
        /// <summary>
        /// Index into the config's npcids; it advances after each created npc and wraps to 0 in
        /// GetNpcId.
        /// </summary>
        int current_npc_index = 0;

        public Action<BaseRole, Refresh> onNpcCreate;
        public Action<BaseRole, Refresh> onNpcDead;

        /// <summary>
        /// Null until activated, Begin until a first spawn succeeds, then Check for ongoing
        /// spawning and reaping; End is not set anywhere in this class.
        /// </summary>
        public enum State
        {
            Null,
            Begin,
            Check,
            End
        }

        State mState = State.Null;

        /// <summary>
        /// Last chosen position index; -1 means none yet, so sequential mode starts at 0.
        /// </summary>
        private int randposindex = -1;
        float lastTime = 0f;
        /// <summary>
        /// Count of tracked npcs created since the last reset; it is compared with maxNum.
        /// </summary>
        public int total { get; private set; }
        /// <summary>
        /// Deaths not yet turned into respawns under the Dead condition.
        /// </summary>
        int totalDeadNum = 0;
        /// <summary>
        /// Npcs created at each position index, used by GetNextPosIndex to prefer empty positions;
        /// dead entries are pruned lazily there.
        /// </summary>
        private Dictionary<int, List<IObject>> rolePosRecord = new Dictionary<int, List<IObject>>();
        private List<IObject> posDeadObj = new List<IObject>();

        /// <summary>
        /// Returns the list for a position index, creating and storing an empty one on first use.
        /// </summary>
        List<IObject> GetRolePosList(int id)
        {
            List<IObject> op = null;
            if (rolePosRecord.TryGetValue(id, out op))
            {
                return op;    
            }
            op = new List<IObject>();
            rolePosRecord.Add(id, op);
            return op;
        }

        /// <summary>
        /// Binds the pooled object to a config entry, inactive and with nothing spawned. Mismatched
        /// position and direction lists are only logged, since spawning indexes both lists with the
        /// same index.
        /// </summary>
        public void Reset(SceneLogic logic, SceneLogicConfig.Refresh data)
        {
            m_refreshData = data;
            IsAvtive = false;
            Logic = logic;
            total = 0;
            if (m_refreshData.positions == null ||
                m_refreshData.directions == null ||
                m_refreshData.positions.Count != m_refreshData.directions.Count)
            {
                Debuger.LogError("positions == null || directions == null || positions.Count != directions.Count");
            }
        }

        /// <summary>
        /// Clears every field before the object returns to the pool; npcs in the room are not
        /// touched.
        /// </summary>
        public void Release()
        {
            m_refreshData = null;
            Logic = null;
            IsAvtive = false;
            npcList.Clear();
            timeCreateList.Clear();
            isGrayDead = false;
            current_npc_index = 0;
            total = 0;
            onNpcCreate = null;
            onNpcDead = null;
            mState = State.Null;
            lastTime = 0f;
            randposindex = -1;
            rolePosRecord.Clear();
            posDeadObj.Clear();
            totalDeadNum = 0;
        }

        public bool IsAvtive
        {
            get;
            protected set;
        }
        /// <summary>
        /// Activates the refresh and notifies the logic, which advances the wave for batch
        /// refreshes. With force, even an active refresh restarts from zero and spawns its first
        /// batch again; tracked npcs are dropped from the list but stay in the room.
        /// </summary>
        public void Active(bool force = false)
        {
            if (IsAvtive && !force)
            {
                return;
            }
            IsAvtive = true;
            // The notification comes before the forced reset, so a forced re-activation also
            // counts as a new wave.
            Logic.OnNpcRefreshActive(this);
            // Without force, activation alone spawns nothing; CheckFrame or an explicit Start does
            // that.
            if (force)
            {
                total = 0;
                current_npc_index = 0;
                totalDeadNum = 0;
                isGrayDead = false;
                randposindex = -1;
                npcList.Clear();
                timeCreateList.Clear();
                mState = State.Null;
                Start(Logic.mRoom);
            }
        }

        public void UnActive()
        {
            if (!IsAvtive)
            {
                return;
            }
            IsAvtive = false;
        }

        /// <summary>
        /// Lets every created, living tracked BaseRole be hit; a refresh with none is logged.
        /// </summary>
        public void SetRoleCanHit()
        {
            int surpirsAttackNpcNum = 0;
            foreach (var npc in npcList)
            {
                if (npc != null && npc.afterCreateAndAlive && npc is BaseRole)
                {
                    BaseRole role = (BaseRole)npc;
                    role.SetCanBeTriggerEvent(true);
                    surpirsAttackNpcNum++;
                }
            }

            if (surpirsAttackNpcNum == 0)
            {
                Debuger.LogError("刷新点没有角色设置能被击");
            }
        }

        /// <summary>
        /// Sets the blood bar's disappear flag on every created, living tracked BaseRole; none is
        /// logged.
        /// </summary>
        public void SetRoleBloodDisappear(bool isDisappear)
        {
            int itotal = 0;
            foreach (var npc in npcList)
            {
                if (npc != null && npc.afterCreateAndAlive && npc is BaseRole)
                {
                    BaseRole role = (BaseRole)npc;
                    role.SetBloodIsDisappear(isDisappear);
                    itotal++;
                }
            }

            if (itotal == 0)
            {
                Debuger.LogError("刷新点没有角色设置血条是否显示成功！！");
            }
        }

        public void SetRolePretect()
        {
            int surpirsAttackNpcNum = 0;
            foreach (var npc in npcList)
            {
                if (npc != null && npc.afterCreateAndAlive && npc is BaseRole)
                {
                    BaseRole role = (BaseRole)npc;
                    role.SetCanBeTriggerEvent(false);
                    surpirsAttackNpcNum++;
                }
            }

            if (surpirsAttackNpcNum == 0)
            {
                Debuger.LogError("刷新点没有角色设置不能被击");
            }
        }

        /// <summary>
        /// Clears hatred on every created, living tracked BaseRole and forces it to path to pos.
        /// </summary>
        public void MoveToPosition(Vector3 pos)
        {
            int surpirsAttackNpcNum = 0;
            foreach (var npc in npcList)
            {
                if (npc != null && npc.afterCreateAndAlive && npc is BaseRole)
                {
                    BaseRole role = (BaseRole)npc;
                    // Hatred is reset first so combat targets do not take priority over the forced
                    // move.
                    role.m_hartred.ResetHatredList(null);
                    role.baseController.controller.ForceChangeController("寻路", PathTargetController.MoveType.Point, pos, 0.0f);
                    surpirsAttackNpcNum++;
                }
            }

            if (surpirsAttackNpcNum == 0)
            {
                Debuger.LogError("刷新点没有角色设置移动到某区域");
            }
        }

        public void ClearRoleHart()
        {
            foreach (var npc in npcList)
            {
                if (npc != null && npc.afterCreateAndAlive && npc is BaseRole)
                {
                    BaseRole role = (BaseRole)npc;
                    role.m_hartred.ResetHatredList(null);
                }
            }
        }

        /// <summary>
        /// Whether this refresh is finished for win and target purposes. It is true when inactive,
        /// never for unlimited maxNum, and otherwise only after maxNum spawns once no tracked npc
        /// is still IsBattle.
        /// </summary>
        public bool isDead
        {
            get
            {
                if (!IsAvtive)
                {
                    return true;
                }
                // A negative maxNum means unlimited, so such a refresh never counts as finished
                // while active.
                if (m_refreshData.maxNum < 0)
                {
                    return false;
                }
                if (total < m_refreshData.maxNum)
                {
                    return false;
                }

                // Dead npcs not yet reaped are still in npcList, so this looks at IsBattle rather
                // than at the list size.
                foreach (var obj in npcList)
                {
                    if (obj.IsBattle())
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// True when the position, dropped to terrain height, falls strictly inside the central
        /// part of the main camera's viewport, between 0.2 and 0.8 on both axes. For example, (0.5,
        /// 0.5) is inside and (0.85, 0.5) is not; with no main camera it gives false.
        /// </summary>
        bool IsInMainCamera(Vector3 position)
        {
            Camera cam = Camera.main;
            if (cam == null)
            {
                return false;
            }
            // The terrain height is used so that configured heights do not push the point out of
            // view.
            position.y = ObjectHelp.GetTerrainY(position, true);
            Vector3 point = cam.WorldToViewportPoint(position);

            if (point.x >= 0.8f || point.x <= 0.2f || point.y >= 0.8f || point.y <= 0.2f)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Cycles through the configured npc ids: with [a, b] successive spawns get a, b, a, b. An
        /// empty list gives an empty id.
        /// </summary>
        string GetNpcId()
        {
            if (current_npc_index < 0 || current_npc_index >= m_refreshData.npcids.Count)
            {
                current_npc_index = 0;
            }
            if (current_npc_index >= m_refreshData.npcids.Count)
            {
                return string.Empty;
            }
            return m_refreshData.npcids[current_npc_index];
        }

        /// <summary>
        /// Whether another npc may spawn now. It is false once maxNum is reached, when the live
        /// tracked count hits lifeTotal, when the room reaches the config's NpcTotalNum, when there
        /// is no npc id, or when the room already holds the NpcidExistMaxList limit for the next
        /// id. A value of -1 turns off lifeTotal and NpcTotalNum.
        /// </summary>
        public bool isCanCreate
        {
            get
            {
                // Only a positive maxNum limits spawning here; 0 or negative values mean no cap.
                if (m_refreshData.maxNum > 0 && total >= m_refreshData.maxNum)
                {
                    return false;
                }
                // lifeTotal counts npcs still in npcList, including dead ones not yet reaped this
                // frame.
                if (m_refreshData.lifeTotal != -1 && npcList.Count >= m_refreshData.lifeTotal)
                {
                    return false;
                }
                if (Logic.mConfig.NpcTotalNum != -1 && Logic.mRoom.GetTotlaNpc() >= Logic.mConfig.NpcTotalNum)
                {
                    return false;
                }

                string npcid = GetNpcId();
                if (string.IsNullOrEmpty(npcid))
                {
                    return false;
                }
                // The local total shadows the property and holds the room's count of this npc id.
                if (Logic.mConfig.NpcidExistMaxList.Count > 0)
                {
                    int value = 0;
                    if (Logic.mConfig.NpcidExistMaxList.TryGetValue(npcid, out value))
                    {
                        int total = Logic.mRoom.GetTotalNpcid(npcid);
                        if (total >= value)
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Requests one npc from the room at the given placement. When ischeck is set the limits in
        /// isCanCreate apply. The refresh's createDelayTime is added to delayTime, and the npc is
        /// recorded under bornIndex. An npc that is not listened to is not tracked or counted, yet
        /// the call still reports success.
        /// </summary>
        private bool CreateNpc(Room room, Vector3 pos, Vector3 dir, Vector3 scale, bool ischeck, int bornIndex, float delayTime = 0f)
        {
            // The debugNoNpc switch makes every spawn fail, which in Start keeps the refresh in
            // Begin.
            if (MainThread.instance.debugNoNpc)
            {
                return false;
            }

            if (ischeck && !isCanCreate)
            {
                return false;
            }

            string npcid = GetNpcId();
            if (string.IsNullOrEmpty(npcid))
            {
                Debuger.LogError("string.IsNullOrEmpty(npcid)! 刷新点id:" + m_refreshData.id);
                return false;
            }

            Room.MonsterData monster = new Room.MonsterData();
            monster.npcid = npcid;
            monster.refreshID = m_refreshData.id;
            monster.refreshFlag = m_refreshData.flag;
            monster.createParam = m_refreshData.createParam;
            monster.pos = pos;
            monster.rot = dir;
            monster.scale = scale;
            monster.isOriLead = m_refreshData.IsOriLead;
            monster.loadFun = OnCreateNpcEnd;
            monster.loadFunp = new object[] { pos, dir, scale };
            monster.team = (IObject.Team)m_refreshData.team;
            // The JSON monster parameters are parsed on first use and the source text dropped, so
            // later spawns of any run reuse the parsed object.
            if (m_refreshData.json_param == null && m_refreshData.json != null)
            {
                m_refreshData.json_param = MonsterParam.JsonParse(m_refreshData.json);
                m_refreshData.json = null;
            }
            monster.m_paramData = m_refreshData.json_param as MonsterParam;
            monster.isCreateByEditor = true;

            // For example, a group delay of 1 with a refresh createDelayTime of 0.5 gives a
            // creation delay of 1.5.
            float val = delayTime + m_refreshData.createDelayTime;
            if (val > 0)
            {
                monster.createDelayTime = val;
            }

            IObject obj = null;
            obj = room.AddMonster(RolePrototype.Get(monster.npcid), monster.team, monster);
            
            // A null result is still a success when the monster data is not listened to, and a
            // failure otherwise.
            if (obj == null)
            {
                if (!monster.isListen)
                {
                    return true;
                }
                
                return false;
            }

            // The npc id only advances after a room object exists, so a failed spawn retries the
            // same id.
            current_npc_index++;

            // Every spawned object counts for its position, listened or not.
            GetRolePosList(bornIndex).Add(obj);

            // Unlisted npcs stop here and never enter npcList or total.
            if (!monster.isListen)
            {
                return true;
            }

            npcList.Add(obj);

            total++;
            return true;
        }

        /// <summary>
        /// Load callback for each spawned npc. It applies the stored placement, counts battle npcs
        /// for auto-win, applies monster parameters, radar arrows and field of vision to BaseRoles,
        /// then notifies the logic, this refresh's callback and the logic's callback, in that
        /// order.
        /// </summary>
        private void OnCreateNpcEnd(IObject obj, object p)
        {
            if (obj.isdeath)
            {
                return;
            }

            // Counting here, after load, means an npc already dead on load never enables auto-win.
            if (obj.IsBattle())
            {
                Logic.totalBattleNum++;
            }

            // The array is the loadFunp set in CreateNpc: position, direction in Euler angles, and
            // scale.
            object[] placement = (object[])p;
            obj.transform.rotation = Quaternion.Euler((Vector3)placement[1]);
            obj.transform.localScale = (Vector3)placement[2];
            // Real places the npc at the exact stored position; Ground lets SetGroundPosition
            // place it on the ground from that position.
            switch (m_refreshData.posType)
            {
                case SceneLogicConfig.Refresh.PosType.Real:
                    obj.transform.position = (Vector3)placement[0];
                    break;
                case SceneLogicConfig.Refresh.PosType.Ground:
                    Vector3 pos = (Vector3)placement[0];
                    obj.SetGroundPosition(pos);
                    break;
                default:
                    Debuger.LogError("OnCreateNpcEnd posType Error! " + m_refreshData.posType);
                    break;
            }

            if (!(obj is BaseRole))
            {
                return;
            }
            BaseRole baseRole = obj as BaseRole;
            MonsterParam monsterParam = baseRole.GetRoomParamData();
            if (monsterParam != null)
            {
                if (monsterParam.m_setHart)
                {
                    baseRole.m_hartred.SetProvoke(monsterParam.m_hartValue);
                }

                if (monsterParam.m_setSurvivalTime)
                {
                    // Equal bounds give that exact survival time; otherwise a float is drawn from
                    // UnityEngine.Random.Range between them.
                    float temp = monsterParam.m_minSurvivalTime == monsterParam.m_maxSurvivalTime ? monsterParam.m_minSurvivalTime : UnityEngine.Random.Range(monsterParam.m_minSurvivalTime, monsterParam.m_maxSurvivalTime);

                    baseRole.SetSurvivalTime(temp, monsterParam.m_survivalWithDead);
                }
            }

            //根据用户设置,自动装备遥远，惊叹，惊喜的和敌人的位置指示器
            if (baseRole.IsNeedGuideArrow() && Logic.mConfig.RadarMode != 0)
            {
                if (m_refreshData.team == SceneLogicConfig.Refresh.Team.Enemy || m_refreshData.team == SceneLogicConfig.Refresh.Team.Neutral_Enemy)
                {
                    HudManager.AddRadarArrow(baseRole, Logic.mConfig.RadarMode);
                }
            }

            // Values of -1 and above are applied, so only lower values leave the role's field of
            // vision unchanged.
            if (m_refreshData.fieldOfVision >= -1)
            {
                baseRole.m_hartred.SetFov(m_refreshData.fieldOfVision);
            }

            // The logic's hook comes first so the role is in the HP list before outside callbacks
            // run.
            Logic.OnCreateNpc(this, obj);

            if (onNpcCreate != null)
            {
                onNpcCreate(baseRole, this);
            }

            if (Logic.onNpcCreate != null)
            {
                Logic.onNpcCreate(baseRole, this);
            }
        }


        /// <summary>
        /// Finds the first configured position that is in view of the main camera and returns its
        /// direction and scale, with scale defaulting to one. When none is in view it returns false
        /// with zeroed placement.
        /// </summary>
        private bool GetCreatePosition(out Vector3 position, out Vector3 dir, out Vector3 scale)
        {
            for (int i = 0; i < m_refreshData.positions.Count; ++i)
            {
                if (IsInMainCamera(m_refreshData.positions[i]))
                {
                    position = m_refreshData.positions[i];
                    dir = m_refreshData.directions[i];
                    if (i < m_refreshData.scales.Count)
                    {
                        scale = m_refreshData.scales[i];
                    }
                    else
                    {
                        scale = Vector3.one;
                    }
                    return true;
                }
            }
            position = Vector3.zero;
            dir = Vector3.zero;
            scale = Vector3.one;
            return false;
        }

        /// <summary>
        /// Chooses the next position index. Random mode first picks a random unused position, then
        /// a random position with no live npc, then any position. Sequential mode steps 0, 1, 2
        /// until every position has a record, then scans onward from the last index for an empty
        /// position, else takes the one with the fewest live npcs.
        /// </summary>
        private int GetNextPosIndex()
        {
            if (m_refreshData.isRandomPoint)
            {
                // A position gets a record only after a successful spawn there, so positions that
                // failed are still treated as unused.
                if (rolePosRecord.Count < m_refreshData.positions.Count)
                {
                    int[] val = new int[m_refreshData.positions.Count - rolePosRecord.Count];
                    int index = 0;
                    for (int j = 0; j < m_refreshData.positions.Count; j++)
                    {
                        if (!rolePosRecord.ContainsKey(j))
                        {
                            val[index] = j;
                            index++;
                        }
                    }

                    randposindex = val[UnityEngine.Random.Range(0, val.Length)];
                }
                else
                {
                    // Collects the positions whose recorded npcs are all dead or null, pruning
                    // those entries as it goes.
                    List<int> sameNum = new List<int>();
                    foreach (var kp in rolePosRecord)
                    {
                        posDeadObj.Clear();
                        foreach (IObject obj in kp.Value)
                        {
                            if (obj == null || obj.isdeath)
                            {
                                posDeadObj.Add(obj);
                            }
                        }
                        int count = kp.Value.Count - posDeadObj.Count;

                        if (count == 0)
                        {
                            sameNum.Add(kp.Key);;
                        }

                        foreach (IObject obj in posDeadObj)
                        {
                            kp.Value.Remove(obj);
                        }
                    }

                    // Empty positions are preferred; when every position is occupied, any index
                    // may be chosen.
                    if (sameNum.Count > 0)
                    {
                        randposindex = sameNum[UnityEngine.Random.Range(0, sameNum.Count)];
                    }
                    else
                    {
                        randposindex = UnityEngine.Random.Range(0, m_refreshData.positions.Count);
                    }
                }
            }
            else
            {
                // Until every position has been used once, the index just advances, and the final
                // clamp wraps it to 0 past the end.
                if (rolePosRecord.Count == 0 || rolePosRecord.Count < m_refreshData.positions.Count)
                {
                    randposindex++;
                }
                else
                {
                    // The scan starts after the previous index and visits every position once. For
                    // example, with three positions holding [2, 1, 2] live npcs and a last index
                    // of 0, it visits 1, 2 and 0 and picks 1.
                    int tempVal = Int32.MaxValue;
                    int recordIndex = randposindex;
                    for (int j = 0; j < m_refreshData.positions.Count; ++j)
                    {
                        randposindex++;
                        if (randposindex <= -1 || randposindex >= m_refreshData.positions.Count)
                        {
                            randposindex = 0;
                        }

                        if (!rolePosRecord.ContainsKey(randposindex))
                        {
                            tempVal = 0;
                            break;
                        }

                        if (rolePosRecord[randposindex].Count == 0)
                        {
                            tempVal = 0;
                            break;
                        }

                        posDeadObj.Clear();
                        foreach (IObject t_obj in rolePosRecord[randposindex])
                        {
                            if (t_obj == null || t_obj.isdeath)
                            {
                                posDeadObj.Add(t_obj);
                            }
                        }

                        int val = rolePosRecord[randposindex].Count - posDeadObj.Count;
                        foreach (IObject t_obj in posDeadObj)
                        {
                            rolePosRecord[randposindex].Remove(t_obj);
                        }

                        if (val == 0)
                        {
                            tempVal = val;
                            break;;
                        }

                        if (val < tempVal)
                        {
                            tempVal = val;
                            recordIndex = randposindex;
                        }
                    }

                    // tempVal stays positive only when every position had live npcs, in which case
                    // the least crowded one is chosen.
                    if (tempVal > 0)
                    {
                        randposindex = recordIndex;
                    }
                } //rolerposLecord.Count > 0, end
            } //!IsRandom, end

            // Clamps any out-of-range index to 0, so an empty position list still yields 0.
            if (randposindex <= -1 || randposindex >= m_refreshData.positions.Count)
            {
                randposindex = 0;
            }
            return randposindex;
        }

        /// <summary>
        /// Returns the position index nearest to the battle player by ObjectHelp.GetRoleDistance,
        /// or 0 with no player; ties keep the lower index.
        /// </summary>
        private int GetClosestPlayerIndex()
        {
            if (MainThread.instance.roleManager.battlePlayer == null)
            {
                return 0;
            }

            int index = 0;
            float min = float.MaxValue;
            Vector3 val = MainThread.instance.roleManager.battlePlayer.transform.position;
            for (int i = 0; i < m_refreshData.positions.Count; ++i)
            {
                float dis = ObjectHelp.GetRoleDistance(val, m_refreshData.positions[i]);
                if (dis < min)
                {
                    min = dis;
                    index = i;
                }
            }

            return index;
        }

        /// <summary>
        /// Group refreshes spawn their whole count under a single limit check; others check the
        /// limits for each npc.
        /// </summary>
        public int DefaultCheckCreateNpc(Room room, int num,bool bwaitbyerror)
        {
            if (m_refreshData.isGroupRef)
            {
                return CheckOnceCreateNpc(room, num);
            }
            return CheckCreateNpc(room, num, bwaitbyerror);
        }

        /// <summary>
        /// Tries num spawns, each with the limits checked, and returns how many succeeded. With
        /// bwaitbyerror, each failure queues a retry due at time 0, which CheckFrame attempts on
        /// its next Check frame.
        /// </summary>
        public int CheckCreateNpc(Room room, int num, bool bwaitbyerror)
        {
            int result = 0;
            if (m_refreshData.positions == null)
            {
                Debuger.LogError("positions == null");
            }

            for (int i = 0; i < num; ++i)
            {
                int index = 0;
                // Refreshes with id "jingling" in IsSuoYaoTa levels spawn at the position nearest
                // the player instead of the rotating choice.
                if (LevelLogicManage.instance.IsSuoYaoTa() && m_refreshData.id == "jingling")
                {
                    index = GetClosestPlayerIndex();
                }
                else
                {
                    index = GetNextPosIndex();
                }

                if (CreateNpc(room, m_refreshData.positions[index], 
                              m_refreshData.directions[index], 
                              (index < m_refreshData.scales.Count) ? m_refreshData.scales[index] : Vector3.one,
                              true, index))
                {
                    result++;
                    continue;
                }
                
                // Retries from here compete with the same limits, so they succeed only as the
                // limits free up.
                if (bwaitbyerror)
                {
                    timeCreateList.Add(0);
                }
            }

            return result;
        }

        /// <summary>
        /// Spawns a whole group at once when isCanCreate allows the first one; each later member's
        /// creation delay grows by RndIntervalTime. For example, an interval of 0.5 with num 3
        /// gives delays 0, 0.5 and 1.0.
        /// </summary>
        public int CheckOnceCreateNpc(Room room, int num)
        {
            int result = 0;
            if (m_refreshData.positions == null)
            {
                Debuger.LogError("positions == null");
            }

            // The limits are checked once for the group, so later members can exceed maxNum or the
            // room caps.
            if (isCanCreate)
            {
                float timeDelay = 0;
                for (int i = 0; i < num; ++i)
                {
                    int index = 0;
                    if (LevelLogicManage.instance.IsSuoYaoTa() && m_refreshData.id == "jingling")
                    {
                        index = GetClosestPlayerIndex();
                    }
                    else
                    {
                        index = GetNextPosIndex();
                    }
                    if (CreateNpc(room, m_refreshData.positions[index], 
                                  m_refreshData.directions[index],
                                  (index < m_refreshData.scales.Count) ? m_refreshData.scales[index] : Vector3.one,
                                  false, index, timeDelay))
                    {
                        // The interval is added only after a success, so a failed member does not
                        // open a gap in the timing.
                        timeDelay += m_refreshData.RndIntervalTime;
                        result++;
                        continue;
                    }
                    else
                    {
                        Debuger.LogError("创建NPC应该要成功的，却失败了，严重逻辑错误!!!!");
                    }
                }

                return num;
            }
            return result;
        }

        private bool isLimitMax()
        {
            if (m_refreshData.maxNum < 0)
            {
                return false;
            }
            if (total >= m_refreshData.maxNum)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Spawns the first startNum npcs of an active refresh and moves to Check on the first
        /// success. It does nothing when inactive or already in Check, so repeated calls do not
        /// respawn.
        /// </summary>
        public void Start(Room room)
        {
            // An inactive refresh keeps its state, so a later activation can still start it.
            if (!IsAvtive || mState == State.Check)
            {
                return;
            }
            mState = State.Begin;
            lastTime = MainTime.instance.logicTimePass;
            // If nothing spawns, the refresh stays in Begin and CheckFrame calls Start again on
            // later frames. A startNum of 0 therefore never reaches Check.
            if (DefaultCheckCreateNpc(room, m_refreshData.startNum, true) > 0)
            {
                mState = State.Check;
            }
        }

        /// <summary>
        /// Per-frame step called from Update for every refresh. Null moves to Begin when active,
        /// and Begin retries Start. Check handles timed spawns, reaps dead npcs, schedules
        /// death-based respawns and runs due retries.
        /// </summary>
        public void CheckFrame(Room room)
        {
            switch (mState)
            {
                // Activation and the first spawn happen on separate frames: Null, then Begin, then
                // Start.
                case State.Null:
                    if (IsAvtive)
                    {
                        mState = State.Begin;
                    }
                    break;
                case State.Begin:
                    {
                        Start(room);
                    }
                    break;
                case State.Check:
                    {
                        float time = MainTime.instance.logicTimePass;

                        if (IsAvtive)
                        {
                            // Timed spawning stops once total reaches a non-negative maxNum.
                            if (m_refreshData.maxNum < 0 || total < m_refreshData.maxNum)
                            {
                                switch (m_refreshData.condition)
                                {
                                    case SceneLogicConfig.Refresh.Condition.Time:
                                        // Every conditionParam1 seconds startNum more are
                                        // requested. For example, with 10 and 2, two npcs are
                                        // tried every 10 seconds.
                                        if (time - lastTime >= m_refreshData.conditionParam1)
                                        {
                                            if (DefaultCheckCreateNpc(room, m_refreshData.startNum, false) != 0)
                                            {
                                                // The timer only resets when something spawned, so a
                                                // spawn blocked by limits is retried on the next
                                                // frame.
                                                lastTime = time;
                                            }
                                        }
                                        break;
                                }
                            }
                        }

                        IObject obj = null;
                        // Reaping runs even for inactive refreshes, so deaths are still counted
                        // after deactivation.
                        for (int i = npcList.Count - 1; i >= 0; --i)
                        {
                            if ((obj = npcList[i]).isdeath)
                            {
                                npcList.RemoveAt(i);

                                // The logic's counters update before the callbacks, so callbacks
                                // see the new death and progress counts.
                                Logic.OnNpcDead(obj, this);
                                if (onNpcDead != null && obj is BaseRole)
                                {
                                    onNpcDead(obj as BaseRole, this);
                                }
                                if (Logic.onNpcDead != null && obj is BaseRole)
                                {
                                    Logic.onNpcDead(obj as BaseRole, this);
                                }

                                totalDeadNum++;
                                // Deaths are turned into respawns only while active; deaths while
                                // inactive still add to totalDeadNum.
                                if (IsAvtive && m_refreshData.condition == SceneLogicConfig.Refresh.Condition.Dead)
                                {
                                    if (totalDeadNum >= m_refreshData.conditionParam2)
                                    {
                                        // Every conditionParam2 deaths queue conditionParam3
                                        // respawns, due conditionParam1 seconds later. For
                                        // example, with 2, 3 and 5, the second death at time 10
                                        // queues three spawns for time 15, and the extra deaths
                                        // carry over.
                                        totalDeadNum -= (int)m_refreshData.conditionParam2;
                                        for (int j = 0; j < (int)m_refreshData.conditionParam3; ++j)
                                        {
                                            timeCreateList.Add(time + m_refreshData.conditionParam1);
                                        }
                                    }
                                }
                            }
                        }

                        // Due retries are skipped while inactive and stay queued until
                        // reactivation.
                        if (IsAvtive)
                        {
                            for (int i = timeCreateList.Count - 1; i >= 0; --i)
                            {
                                if (time >= timeCreateList[i])
                                {
                                    // Each due entry tries one npc and is kept when the spawn
                                    // fails, so it retries every frame.
                                    if (CheckCreateNpc(room, 1, false) > 0)
                                    {
                                        timeCreateList.RemoveAt(i);
                                    }
                                }
                            }
                            // isGrayDead needs a positive maxNum; it is set once and only cleared
                            // by a forced Active or by Release.
                            if (m_refreshData.maxNum > 0 && total >= m_refreshData.maxNum && npcList.Count == 0)
                            {
                                isGrayDead = true;
                            }
                        }
                    }
                    break;
            }
        }
    }
    #endregion

    #region SkillRefresh
    /// <summary>
    /// Live skill refreshes keyed by their id after cloning; built by InitSkillRefresh and returned
    /// to the pool in Release.
    /// </summary>
    public Dictionary<string, SkillRefresh> SkillRefreshList = new Dictionary<string, SkillRefresh>();

    /// <summary>
    /// Ticks only the active skill refreshes; the Skill refresh actions toggle IsActive.
    /// </summary>
    public void UpdateSkillRefresh()
    {
        if (SkillRefreshList.Count == 0)
        {
            return;
        }
        foreach (var pair in SkillRefreshList)
        {
            if (pair.Value.IsActive)
            {
                pair.Value.Update();
            }
        }
    }

    /// <summary>
    /// Builds one pooled SkillRefresh per configured entry; its initial activity comes from
    /// IsActivateStart.
    /// </summary>
    public void InitSkillRefresh(SceneLogic logic)
    {
        if (logic.mConfig.SkillRefreshList.Count == 0)
        {
            return;
        }
        foreach (var pair in logic.mConfig.SkillRefreshList)
        {
            SkillRefresh sf = Buff<SkillRefresh>.instance.Get();
            sf.Reset(logic, pair.Value);
            sf.IsActive = pair.Value.IsActivateStart;
            // Dictionary.Add throws on a repeated id, so skill refresh ids must be unique per
            // config.
            SkillRefreshList.Add(sf.id, sf);
        }
    }

    /// <summary>
    /// Pooled runtime copy of a configured scene skill. Every cdTime seconds it casts its skill
    /// through the global role at positions derived from the player or from chosen npcs, optionally
    /// showing a warning first and casting after createDelayTime.
    /// </summary>
    public class SkillRefresh : SceneLogicConfig.SkillRefresh
    {
        /// <summary>
        /// Range of distances for RelativeRoleRamdom placement.
        /// </summary>
        public float maxVal;
        public float minVal;
        Vector3 randomRangePos;
        public float LastSkillTime;
        public SceneLogic Logic;
        public bool IsActive;
        /// <summary>
        /// Casts queued behind a warning, each with its due time and its start and destination
        /// pairs.
        /// </summary>
        List<LateFire> mLateFireList = new List<LateFire>();

        /// <summary>
        /// One delayed cast: posList holds start and destination positions in pairs.
        /// </summary>
        class LateFire
        {
            public float time;
            public List<Vector3> posList;
        }

        /// <summary>
        /// Copies the config into this pooled instance through clone and binds the logic.
        /// </summary>
        public void Reset(SceneLogic logic, SceneLogicConfig.SkillRefresh refresh)
        {
            Logic = logic;
            refresh.clone(this);
            maxVal = refresh.maxVal;
            minVal = refresh.minVal;
        }

        public void Release()
        {
            maxVal = 0f;
            minVal = 0f;
            randomRangePos = Vector3.zero;
            LastSkillTime = 0f;
            Logic = null;
            IsActive = false;

            mLateFireList.Clear();
        }

        /// <summary>
        /// Resolves a configured position against a role. RelativeTarget offsets the role's
        /// position, Absolute uses relPos as is, and RelativeCamera applies the offset along the
        /// camera's axes while keeping the role's height. PositionRole is the role itself, and
        /// RelativeRoleRamdom picks a random point around the role. Other values return relPos.
        /// </summary>
        public Vector3 CalculatePosition(IObject role, PosReference type, Vector3 relPos)
        {
            switch (type)
            {
                case PosReference.RelativeTarget:
                    return role.transform.position + relPos;
                case PosReference.Absolute:
                    return relPos;
                case PosReference.RelativeCamera:
                    // The role's position is taken into camera space so relPos moves along the
                    // camera's right, up and forward before being converted back to world space.
                    Vector3 p = Camera.main.transform.worldToLocalMatrix.MultiplyPoint(role.transform.position);
                    p = Camera.main.transform.localToWorldMatrix.MultiplyPoint(p + relPos);
                    p.y = role.transform.position.y;
                    return p;
                case PosReference.PositionRole:
                    return role.transform.position;
                // Tries up to 50 random directions and distances between minVal and maxVal; the
                // first point ObjectHelp.CheckOnRoad accepts wins, otherwise the last try is
                // returned.
                case PosReference.RelativeRoleRamdom:
                    Vector3 mrelPos = role.transform.position;
                    int errorTimes = 0;
                    for (errorTimes = 0; errorTimes < 50; errorTimes++)
                    {
                        Quaternion rd = Quaternion.Euler(0, UnityEngine.Random.Range(0f, 359f), 0) * Quaternion.Euler(Vector3.forward);
                        mrelPos = role.transform.position + rd * Vector3.forward * UnityEngine.Random.Range(minVal, maxVal);
                        if (ObjectHelp.CheckOnRoad(mrelPos))
                        {
                            break;
                        }
                    }
                    return mrelPos;
            }
            return relPos;
        }

        Vector3 GetStartPosition(IObject role)
        {
            return CalculatePosition(role, StartPosRef, startPos);
        }

        Vector3 GetDstPosition(IObject role)
        {
            return CalculatePosition(role, DstPosRef, dstPos);
        }

        /// <summary>
        /// Shows the warning marker at the start position of the newest pair when isStartPos is
        /// set, or at its destination otherwise, lasting createDelayTime; nothing happens without a
        /// warning effect name.
        /// </summary>
        void PlayerWarnEffect(List<Vector3> posList)
        {
            if (!string.IsNullOrEmpty(earlyWarnEffect))
            {
                // posList grows in start and destination pairs, so the last two entries are the
                // pair just added.
                Vector3 pos = isStartPos ? posList[posList.Count - 2] : posList[posList.Count - 1];
                EffectSkillRangeTip.ShowTouchPoint(null, pos, warnEffectSize, true, earlyWarnEffect, null, createDelayTime, Vector3.zero, false);
            }
        }

        /// <summary>
        /// Collects targets by posType: the battle player for FixPos and Player, room npcs by id
        /// for Npcid, and room npcs by flag for Npcflag. For each target it either casts now or,
        /// with iseffect, records the start and destination pair and shows a warning. The returned
        /// list is empty unless iseffect is set.
        /// </summary>
        List<Vector3> FireSkill(bool iseffect = false)
        {
            List<Vector3> posList = new List<Vector3>();
            switch (posType)
            {
                // FixPos and Player behave the same here; their positions differ only through the
                // configured position references.
                case PosType.FixPos:
                    Role role = MainThread.instance.roleManager.battlePlayer;
                    if (role != null)
                    {
                        if (!iseffect)
                        {
                            Logic.mGlobalRole.EffectGlobalSkill(skillid, flyid, 1f, GetStartPosition(role), GetDstPosition(role));
                        }
                        else
                        {
                            posList.Add(GetStartPosition(role));
                            posList.Add(GetDstPosition(role));
                            PlayerWarnEffect(posList);
                        }
                    }
                    else
                    {
                        Debuger.LogError(string.Format("关卡: 技能刷新点:{0} 技能:{1} 飞行物:{2}释放失败! 主角:为空!", id, skillid, flyid));
                    }
                    break;
                case PosType.Player:
                    Role player = MainThread.instance.roleManager.battlePlayer;
                    if (player != null)
                    {
                        if (!iseffect)
                        {
                            Logic.mGlobalRole.EffectGlobalSkill(skillid, flyid, 1f, GetStartPosition(player), GetDstPosition(player));
                        }
                        else
                        {
                            posList.Add(GetStartPosition(player));
                            posList.Add(GetDstPosition(player));
                            PlayerWarnEffect(posList);
                        }
                    }
                    else
                    {
                        Debuger.LogError(string.Format("关卡: 技能刷新点:{0} 技能:{1} 飞行物:{2}释放失败! 主角:为空!", id, skillid, flyid));
                    }
                    break;
                case PosType.Npcid:
                    // The room's npc list is copied before the loop, so the loop runs over a list
                    // of its own.
                    List<IObject> roleList2 = new List<IObject>(Logic.mRoom.GetNpcByNpcid(posParam));
                    if (roleList2 == null || roleList2.Count == 0)
                    {
                    }
                    else
                    {
                        for (int i = 0; i < roleList2.Count; ++i)
                        {
                            if (roleList2[i] != null)
                            {
                                if (!iseffect)
                                {
                                    Logic.mGlobalRole.EffectGlobalSkill(skillid, flyid, 1f, GetStartPosition(roleList2[i]), GetDstPosition(roleList2[i]));
                                }
                                else
                                {
                                    posList.Add(GetStartPosition(roleList2[i]));
                                    posList.Add(GetDstPosition(roleList2[i]));
                                    PlayerWarnEffect(posList);
                                }
                            }
                        }
                    }
                    break;
                case PosType.Npcflag:
                    List<IObject> roleList = Logic.mRoom.GetNpcByFlag(posParam);
                    if (roleList == null || roleList.Count == 0)
                    {
                    }
                    else
                    {
                        Vector3 relPos = Vector3.zero;
                        for (int i = 0; i < roleList.Count; ++i)
                        {
                            if (roleList[i] != null)
                            {
                                if (!iseffect)
                                {
                                    Logic.mGlobalRole.EffectGlobalSkill(skillid, flyid, 1f, GetStartPosition(roleList[i]), GetDstPosition(roleList[i]));
                                }
                                else
                                {
                                    posList.Add(GetStartPosition(roleList[i]));
                                    posList.Add(GetDstPosition(roleList[i]));
                                    PlayerWarnEffect(posList);
                                }
                            }
                        }
                    }
                    break;
            }
            return posList;
        }

        /// <summary>
        /// Casts when cdTime has passed since the last cast, either at once or as a warning
        /// followed by a delayed cast. It then fires every delayed cast that has come due.
        /// </summary>
        public void Update()
        {
            float time = MainTime.instance.logicTimePass;

            // For example, with cdTime 4 and a last cast at 10, the next one happens on the first
            // frame at or after time 14.
            if (time - LastSkillTime >= cdTime)
            {
                LastSkillTime = time;
                // With a delay, the positions are fixed when the warning shows, so the cast lands
                // where the warning was drawn. For example, a warning at time 10 with a delay of
                // 1.5 casts at 11.5.
                if (createDelayTime > 0f)
                {
                    LateFire lf = new LateFire();
                    lf.time = time + createDelayTime;
                    lf.posList = FireSkill(true);
                    mLateFireList.Add(lf);
                }
                else
                {
                    FireSkill();
                }
            }

            // Scanning backwards lets due entries be removed while iterating.
            for (int i = mLateFireList.Count - 1; i >= 0; --i)
            {
                if (time >= mLateFireList[i].time)
                {
                    LateFire lf = mLateFireList[i];
                    mLateFireList.RemoveAt(i);
                    // Each start and destination pair yields one cast.
                    for (int p = 0; p < lf.posList.Count; p += 2)
                    {
                        Logic.mGlobalRole.EffectGlobalSkill(skillid, flyid, 1f, lf.posList[p], lf.posList[p + 1]);
                    }
                }
            }
        }

        void OnEarlyWarnEffectLoadEnd(GameObject obj, object p)
        {
            if (obj == null)
            {
                Debuger.LogError(string.Format("查找预警资源:{0}失败！", earlyWarnEffect));
                return;
            }
            obj = (GameObject)UnityEngine.Object.Instantiate(obj, (Vector3)p, Quaternion.identity);
            EffectDestroy ed = obj.GetComponent<EffectDestroy>();
            if (ed == null)
            {
                if (earlyLifetime < 0)
                {
                    obj.AddComponent<EffectDestroy>().m_destroyTime = 3f;
                }
            }
            else if (earlyLifetime > 0)
            {
                ed.m_destroyTime = earlyLifetime;
            }
        }
    }
    #endregion
}
