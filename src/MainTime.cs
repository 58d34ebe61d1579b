/*
 * Acts as the global game clock. It keeps a nested stop count that freezes Time.timeScale, and a
 * pause state that holds role animations and controllers. Each frame it accumulates several
 * elapsed times: logic time advances only in unpaused battle, while real time ignores pauses.
 * MainThread.Update calls Update, which also drives the level logic, the team battle logic and the
 * role updates. Speed changes are multiplied by the test constant, 1.
 */
using UnityEngine;


[System.Serializable]
public class MainTime
{
    private const float m_testTimeScale = 1f;//测试速度倍数

    public static MainTime instance = new MainTime();

    /// <summary>
    /// Although this is a counter, SetGamePausePara never raises it above 1. A second pause returns
    /// early, and a single resume clears it.
    /// </summary>
    [SerializeField]
    private int m_gamePause = 0;
	[SerializeField]
	private bool m_gamePauseAni = false;
    [SerializeField]
    public bool m_gamePauseCamera = false;
    //特殊暂停游戏
    private bool m_logicTimePause = false;
    //停止游戏
    private int m_gameStop = 0;
    //是否是过场播放状态
    private bool m_isGuoChange = false;
    //逻辑流逝时间
    private float m_logicTimePass = 0;
    //上一帧逻辑时间
    private float m_logicTimeDelta = 0;
    //逻辑流逝时间 不受速度影响
    private float m_logicTimePassNoScale = 0;
    //上一帧逻辑时间 不受速度影响
    private float m_logicTimeDeltaNoScale = 0;
    //上一帧逻辑时间 不受速度影响 和游戏暂停无关
    private float m_realTimeDeltaNoScale = 0;
    //上一逻辑时间 不受速度影响 和游戏暂停无关
    private float m_realTimePassNoScale = 0;
    //时间流逝  和游戏暂停无关也和速度无关
    private float m_realTimePass = 0;

    //记录上一帧的绝对时间
    private float m_lastFrameTimeRecord = 0;
    
    /// <summary>
    /// Holds Time.timeScale as it was at the first stop, and restores it when the last stop is
    /// released.
    /// </summary>
    private float m_stopTimeScale = 0;

    private bool m_testStep = false;

    private float m_testStepTime = 0;

    private int m_testStepFrame = 0;

    public float GetTestTimeScale()
    {
        return m_testTimeScale;
    }

    public void SetTestTimeScale(float speed)
    {
    }

    /// <summary>
    /// Stops are counted. Time.timeScale is saved on the first stop and restored only when the
    /// last stop is released.
    /// </summary>
    public void SetGameStop(bool stop)
    {
        // Example: stop, stop gives a count of 2 and a scale of 0. One release gives a count of 1
        // and the scale stays 0. The next release restores the saved scale.
        if (stop)
        {
            if (m_gameStop == 0)
            {
                 m_stopTimeScale  = Time.timeScale;
                 Time.timeScale = 0;
            }
            else
            {
            }
            m_gameStop = m_gameStop + 1;
        }
        else
        {
            if (m_gameStop == 1)
            {
                Time.timeScale = m_stopTimeScale;
            }
            else
            {
            }
            
            m_gameStop = m_gameStop - 1;
        }
    }

    public void SetGamePause()
    {
        SetGamePausePara();
    }

	public void SetGamePauseButAni(){
		SetGamePausePara (false);
	}

    /// <summary>
    /// Refuses while the game is stopped or not paused. Otherwise it clears the camera and
    /// animation flags and resumes the animation and controller of every role.
    /// </summary>
    public void ResumeGamePause()
    {
        if (m_gameStop > 0)
        {
			Debuger.LogError("游戏停止了还调用暂停接口");
            return;
        }
        if (m_gamePause <= 0)
        {
			Debuger.LogError("游戏重复取消暂停");
            return;
        }
        m_gamePause = m_gamePause - 1;
        m_gamePauseCamera = false;
		m_gamePauseAni = false;

        var roles = MainThread.instance.roleManager.GetRoles();
        for (int i = 0; i < roles.Count; i++)
        {
            BaseRole role = roles[i];
            if (role.baseController != null)
            {
                role.baseController.GetAniCtrl().SetPause(false,string.Empty,0);
                role.baseController.controller.GetCurController().OnGamePause(false);
            }
        }
    }

    public void SetLevelLogicTimePass(bool pause)
    {
        m_logicTimePause = pause;
    }

    private void SetGamePausePara(bool pauseAni = true, bool pauseCamera = false, bool stopPath = true)
    {
        if (m_gameStop > 0)
		{
			Debuger.LogError("游戏停止了还调用暂停接口");
            return;
        }
        if (m_gamePause > 0)
        {
            return;
        }
        m_gamePause = m_gamePause + 1;
		m_gamePauseAni = pauseAni;
        m_gamePauseCamera = pauseCamera;

        var roles = MainThread.instance.roleManager.GetRoles();
        for (int i = 0; i < roles.Count; i++)
        {
            BaseRole role = roles[i];
            if (role.baseController != null)
            {
				// Roles with a skill effect running keep their animation playing, but their
				// controller is still paused.
				if (pauseAni && (!role.skillAgent.SkillEffecting()))
					role.baseController.GetAniCtrl ().SetPause (true, string.Empty, 0);
                role.baseController.controller.GetCurController().OnGamePause(true);
            }
        }

    }

    public bool IsGameStop()
    {
        return m_gameStop > 0;
    }

    public bool IsGamePause()
    {
        return m_gamePause > 0 || m_gameStop > 0;
    }

	/// <summary>
	/// The animation flag is set by SetGamePause but not by SetGamePauseButAni.
	/// </summary>
	public bool IsGameAnimPause()
	{
		return m_gamePauseAni || m_gameStop > 0;
	}

    public bool IsGameCamPause()
    {
        return m_gamePauseCamera || m_gameStop > 0;
    }
    /// <summary>
    /// 逻辑流逝时间
    /// </summary>
    public float logicTimePass
    {
        get { return m_logicTimePass; }
    }

    /// <summary>
    /// 上一帧逻辑流逝时间
    /// </summary>
    public float logicTimeDelta
    {
        get { return m_logicTimeDelta; }
    }

	/// <summary>
	/// 系统时间(游戏暂停不受影响)
	/// </summary>
	public float timePass
	{
		get { return m_realTimePass; }
	}

	/// <summary>
	/// 系统时间(游戏暂停不受影响)
	/// </summary>
	public float timeDelta
	{
		get { return Time.deltaTime; }
	}

    /// <summary>
    /// 获取上一帧流逝时间 这些时间和游戏暂停无关也和速度无关
    /// </summary>
    public float realTimeDeltaNoScale
    {
        get { return m_realTimeDeltaNoScale; }
    }

    /// <summary>
    /// 获取流逝时间 这些时间和游戏暂停无关也和速度无关
    /// </summary>
    public float realTimePassNoScale
    {
        get { return m_realTimePassNoScale; }
    }

    /// <summary>
    /// 设置游戏速度 系统加速
    /// </summary>
    /// <param name="scale"></param>
    public void SetTimeScale(float scale)
    {
		// While the game is stopped this only logs an error, and Time.timeScale is still written.
		if(m_gameStop > 0)
		{
			Debuger.LogError("游戏停止了还调用变速接口");
		}
        Time.timeScale = m_testTimeScale * scale;
    }

    public void ResetTimeScale()
    {
		if(m_gameStop > 0)
		{
			Debuger.LogError("游戏停止了还调用变速接口");
		}
        Time.timeScale = m_testTimeScale;
    }

    /// <summary>
    /// 播放转场
    /// </summary>
    /// <param name="play"></param>
    public void PlayGuoChange(bool play)
    {
        // Turning the cutscene on hides the HUD and battle UI, resets speed, and pauses the game.
        // Outside the main city it also disables the camera. Passing false reverses each step.
        if (play)
        {
            HUDRoot.HideHUD();
        }
        else
        {
            HUDRoot.ClearHide();
        }
        MainThread.instance.nguiManager.battleAgent.SetVisible(!play);
        Time.timeScale = m_testTimeScale;
        if (play)
        {
            SetGamePause();            
        }
        else
        {
            ResumeGamePause();
        }
        if (!LevelLogicManage.instance.IsMainCity())
        {
            MainThread.instance.m_cameraCtrl.DisableCamera(play);
        }
        m_isGuoChange = play;
    }

    public bool IsGuoChangePlaying()
    {
        return m_isGuoChange;
    }

   
    public void Update()
    {
        if ((MainThread.instance == null) || (MainThread.instance.loadOver == false))
        {
            return;
        }

        EventManage.s_instance.Update();

        SndManage.CheckPlaySceneBG();

        LevelLogicBase levellogic  = LevelLogicManage.instance.m_curlogic;
        // Logic time advances only when the game is not paused or stopped, the level is in battle
        // state, and logic time has not been held by SetLevelLogicTimePass. In that case the level
        // logic runs once its scene logic has started, followed by the team battle logic and all
        // roles.
        if (!IsGamePause() && LevelLogicManage.instance.IsBattleState() && !m_logicTimePause)
        {
            m_logicTimeDelta = Time.deltaTime;
            // Measured in real time since the previous Update. For example, a record of 10.00 and
            // a current time of 10.05 give 0.05 at any time scale.
            m_logicTimeDeltaNoScale = Time.realtimeSinceStartup - m_lastFrameTimeRecord;
            if (LevelLogicManage.instance.m_curlogic != null)
			{
				if (LevelLogicManage.instance.m_curlogic.mRoom.mSceneLogic != null && LevelLogicManage.instance.m_curlogic.mRoom.mSceneLogic.isStartRun) {
					LevelLogicManage.instance.m_curlogic.OnUpdate ();
				}
				if (MainThread.instance.roleManager.battlePlayer != null && 
					MainThread.instance.roleManager.battlePlayer.m_battleTeam != null) {
					MainThread.instance.roleManager.battlePlayer.m_battleTeam.battleLogic.OnUpdate();
				}
            }
            MainThread.instance.roleManager.UpdateAllRole();
        }
        else
        {
            m_logicTimeDelta = 0;
            m_logicTimeDeltaNoScale = 0;
        }

        // Outside battle state, the current level's ending update runs while the game is not
        // paused.
        if (!IsGamePause() && !LevelLogicManage.instance.IsBattleState() && levellogic != null){
			if (levellogic.mRoom.mSceneLogic != null && levellogic.mRoom.mSceneLogic.isStartRun) {
				levellogic.OnEndingUpdate ();
			}
		}
                

        // This real delta keeps counting during a pause but is 0 while the game is stopped.
        if (!IsGameStop())
        {
            m_realTimeDeltaNoScale = Time.realtimeSinceStartup - m_lastFrameTimeRecord;
        }
        else
        {
            m_realTimeDeltaNoScale = 0;
        }
        

        // Time.deltaTime is scaled, so this total also stops growing while a stop holds the scale
        // at 0.
        m_realTimePass = m_realTimePass + Time.deltaTime;
        m_realTimePassNoScale = m_realTimePassNoScale + m_realTimeDeltaNoScale;

        m_logicTimePass = m_logicTimePass + m_logicTimeDelta;
        m_logicTimePassNoScale = m_logicTimePassNoScale + m_logicTimeDeltaNoScale;

        //记录上一帧的绝对真实时间
        m_lastFrameTimeRecord = Time.realtimeSinceStartup;
        PlotEventAgent.Instance.OnUpdate();
    }

    public float GetTimeScale()
    {
        return m_testTimeScale;
    }
};
