/*
 * Runs one wave of a layered battle. Load opens the game_level and CSZLevel panels and waits each
 * frame until both exist. OnFinishLoad then sets the camera and enters the fighting state. While
 * fighting, OnUpdate retitles the wave banner whenever the scene's batch changes. NPC spawn and
 * death callbacks scale monsters by the current difficulty and add each kill's hun zhi to the
 * agent's record, with flying pickups on the panel. Player death or a win/loss result moves to
 * end, which stops skills, pauses, closes the panel and reports the wave result through the agent.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary> 超神之路关 </summary>
public class LevelLogicChaoShenZhiLu : LevelLogicBattle
{
    public enum State
    {
        none,
        fighting,
        end,
    }
    
    public enum Result
    {
        Unknown,
        Win,
        Lost,
    }

    /// <summary>
    /// Points carried by one flying pickup; the last pickup of a kill carries the remainder
    /// instead.
    /// </summary>
    public const int hun_zhi_unit = 3;
    /// <summary>
    /// Upper limit on pickups spawned for a single kill, however large its hun zhi.
    /// </summary>
    public const int hun_zhi_max_count = 10;

    /// <summary>
    /// Reported by IsLoadFinish; it becomes true only after both panels exist and ui is assigned.
    /// </summary>
    bool isLoadDone;
    State m_curState;
    Result m_result;

    CSZLAgentNew m_agent;
    CSZLLevel ui;
    /// <summary>
    /// Last batch number shown in the banner; OnUpdate compares it with the scene's CurrentBatch.
    /// </summary>
    int m_curWave;

    List<SceneLogic.Refresh> m_refreshs = new List<SceneLogic.Refresh>();
    
    public LevelLogicChaoShenZhiLu()
    {
        m_curState = State.none;
        // The agent is taken at construction, so NGUIManager.instance must already exist when this
        // level logic is created.
        m_agent = NGUIManager.instance.cszlAgentNew;
    }

    public int CurWave
    {
        get { return m_curWave; }
    }

    public Result CurResult
    {
        get { return m_result; }
    }

    public override System.Collections.IEnumerator Load()
    {
        isLoadDone = false;

        MainThread.instance.nguiManager.ShowPanel("game_level", "");

        while (MainThread.instance.nguiManager.GetPanel("game_level") == null)
        {
            yield return 0;
        }

        MainThread.instance.nguiManager.ShowPanel("CSZLevel", "");
        while (MainThread.instance.nguiManager.GetPanel("CSZLevel") == null)
        {
            yield return 0;
        }
        
        NGUIManager.instance.battleAgent.IngoreDefenseWave();

        // ui stays null until this point; OnNpcDead checks it before spawning pickups.
        ui = MainThread.instance.nguiManager.GetPanel("CSZLevel") as CSZLLevel;

        isLoadDone = true;
        
    }

    public override bool IsLoadFinish()
    {
        return isLoadDone;
    }

    public override bool IsNeedPreLoadResource() {
        return false;
    }

    public override void OnFinishLoad()
    {
        base.OnFinishLoad();

        MainThread.instance.m_cameraCtrl.SetCamera(GameCameraController.Type.Zhaodou);

        //同步创建队伍时立刻显示加速按钮, 可能广播还没收到, 本地没有全自动
        if (m_agent.GetCur().wave > 1 && AutoPlayManage.instance.IsAutoPlay() != m_agent.IsAutoPlay)
        {
            MainThread.instance.nguiManager.battleAgent.GLPanel.fujiang.SetGuaji(true);
        }
        
        // Starting from 0 makes OnUpdate show the banner as soon as the scene reports a nonzero
        // batch.
        m_curWave = 0;
        GotoState(State.fighting);
    }

    public override void OnUpdate()
    {
        // Runs only while fighting. For example, on level 4 when the batch changes to 2, the title
        // becomes 第4层第2波.
        if (m_curState == State.fighting && mRoom.mSceneLogic.CurrentBatch != m_curWave)
        {
            m_curWave = mRoom.mSceneLogic.CurrentBatch;
            NGUIManager.instance.battleAgent.InitTile(GuanQiaType.Ani2, StrUtil.GetStr("第{0}层第{1}波", m_agent.GetCur().wave, m_curWave));
        }
    }

    public override void OnPlayerDead() {
        // A later OnWinLost is turned away by GotoState, because the state is already end.
        GotoState(State.end, Result.Lost);
    }

    public override void OnWinLost(bool win)
    {
        GotoState(State.end, win ? Result.Win : Result.Lost);
    }

    /// <summary> 架空简易状态系统 </summary>
    void GotoState(State s, object param = null)
    {
        // Rejects re-entering the current state and going from end back to fighting. A second end
        // request logs an error and leaves m_result unchanged.
        if (s == m_curState || m_curState == State.end && s == State.fighting)
        {
            Debuger.LogError(string.Format("超神之路状态转换无效 当前状态:{0} 要切换的状态:{1} ", m_curState, s));
            return;
        }

        // The state is stored before the enter handler runs.
        m_curState = s;

        switch (s)
        {
            case State.fighting:
                EnterFighting(param);
                break;
            case State.end:
                EnterEnd(param);
                break;
            // Reachable only for State.none.
            default:
                Debuger.LogError("新超神之路状态出错2");
                break;
        }
    }

    void EnterFighting(object param)
    {
        m_result = Result.Unknown;
        SceneLogic logic = mRoom.mSceneLogic;
        // These assignments replace any handlers already set on the scene logic.
        logic.onNpcCreate = AddExAttrHadle;
        logic.onNpcDead = OnNpcDead;
    }

    void EnterEnd(object param)
    {
        // Both callers pass a Result, so the unboxing matches.
        m_result = (Result)param;

        // Runs on RoomRoot's coroutine host so the teardown can span frames.
        RoomRoot.instance.StartCoroutine(EnterEndCo());
    }

    System.Collections.IEnumerator EnterEndCo()
    {
        //结束所有正在释放的技能
        BaseRole r = MainThread.instance.roleManager.battlePlayer;
        if (r != null && r.afterCreateAndAlive)
        {
            r.skillAgent.StopSkill();
        }

        // Waits one frame after stopping skills before pausing.
        yield return 0;

        //结算界面有缩放动作, 打开会有问题
        if (!MainTime.instance.IsGamePause())
        {
            MainTime.instance.SetGamePauseButAni();
        }

        ui.ClosePanel();

        // Waits another frame after closing the panel before clearing the stop flag and reporting.
        yield return 0;

        if (MainTime.instance.IsGameStop())
        {
            MainTime.instance.SetGameStop(false);
        }
        
        // Sends the win flag together with the scene's batch at the moment of reporting.
        m_agent.SendWaveEnd(m_result == Result.Win, mRoom.mSceneLogic.CurrentBatch);
    }

    void AddExAttrHadle(BaseRole br, SceneLogic.Refresh r2)
    {
        CSZLMonsterConfig cfg = CSZLConfigNew.GetMonsterCfg(br.m_initPrototypeId);
        // Monsters without a config keep their base attributes.
        if (cfg == null)
        {
            Debuger.LogError("角色没有配置魂值掉落，属性会不正确，策划需处理，找不到的角色id=" + br.m_initPrototypeId);
            return;
        }

        CSZLHardInfo curInfo = m_agent.GetCur();
        // The multiplier comes from the current wave config's hardRate and is added on top of the
        // monster's attributes.
        ComAttribute atc = Config.instance.GetAttributeCopy(curInfo.WaveCfg.hardRate);
        br.m_attriAgent.AddExtraMul(atc);
    }

    void OnNpcDead(BaseRole br, SceneLogic.Refresh r2)
    {
        CSZLMonsterConfig cfg = CSZLConfigNew.GetMonsterCfg(br.m_initPrototypeId);
        if (cfg == null)
        {
            Debuger.LogError("角色没有配置魂值掉落，属性会不正确，策划需处理，找不到的角色id=" + br.m_initPrototypeId);
            return;
        }
        CSZLHardInfo curInfo = m_agent.GetCur();
        curInfo.hunZhi = (int)curInfo.hunZhi + cfg.hunZhi;

        if (ui != null && br.transform != null)
        {
            // For hunZhi 7: 7/3=2 pickups, carrying 3 and 7-3=4. For hunZhi 2 the count clamps up
            // to 1, carrying 2. For hunZhi 40 it clamps to 10: nine carry 3 and the last carries
            // 40-27=13. The amounts always add up to cfg.hunZhi.
            int hzNum = Mathf.Clamp(cfg.hunZhi / hun_zhi_unit, 1, hun_zhi_max_count);

            for (int i = 0; i < hzNum; i++)
            {
                // oneHz is declared inside the loop, so each callback captures its own amount.
                int oneHz = i + 1 == hzNum ? cfg.hunZhi - i * hun_zhi_unit : hun_zhi_unit;

                ui.PlayHunZhiFly(br.transform.position, UnityEngine.Random.Range(0, 360f), UnityEngine.Random.Range(0, 0.5f), () => {
                    
                    // The callback can fire after the level or panel has gone; in that case the
                    // panel update is skipped.
                    if (this != null && ui != null)
                    {
                        // The displayed total rises as each pickup lands, while curInfo.hunZhi was
                        // already raised in full above.
                        ui.AddAndUpdateHunZhi(oneHz);
                    }
                });
            }
        }
    }
}
