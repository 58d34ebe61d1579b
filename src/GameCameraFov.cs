/*
 * Runs a timed close-up on the current camera: it eases the field of view to a target, optionally
 * switches the follow target and game time scale, then eases back to the default FOV.
 * ImplFovChange starts the effect in CLOSE, Update advances it each frame from
 * GameCameraController, FovReset moves to FAR and refocuses on the battle player, and FovExit ends
 * in FINISH and restores the default FOV. Whenever the scene camera is enabled and flagged
 * NeedChange, a new effect is refused and a running one ends.
 */
using UnityEngine;

// 相机控制
public class GameCameraFov
{
    enum State
    {
        CLOSE,      // 特写镜头
        FAR,        // 恢复镜头
        FINISH,     // 特写结束
    }

    private Camera m_camera;            // 当前相机
    public float m_defaultFov;

    private float m_tofov;              // 相机目标视野角
    private float m_speed;              // 相机变化速度
    private float m_timeLen;            // 整个处理过程持续时间
    private float m_beginScaleTime;          //进场时间拉进
    private float m_endScaleTime;           //离开时间缩放时间

    private float m_timeScale;
    private int m_setScaleState;            //0代表没有设置时间缩放,1代表设置了进入时间缩放2代表离开时间缩放
    private float m_timePass;          // 已经过的时间
    private State m_state;              // 处理状态
    private bool m_pauseGame;           //是否会暂停游戏

    /// <summary>
    /// Snaps when within 0.01; otherwise eases by realTimeDeltaNoScale times m_speed. For example,
    /// 60 toward 40 with a delta of 0.02 and speed 5 gives 58 this frame.
    /// </summary>
    private void FovLerp(float tofov)
    {
        if (Mathf.Abs(m_camera.fieldOfView - tofov) < 0.01f)
        {
            m_camera.fieldOfView = tofov;
        }
        else
        {
            int isNe = 1;
            if (m_camera.fieldOfView > tofov)
            {
                isNe = -1;
            }

            m_camera.fieldOfView = Mathf.Lerp(m_camera.fieldOfView * isNe, tofov * isNe, MainTime.instance.realTimeDeltaNoScale * m_speed);
            m_camera.fieldOfView *= isNe;  
        }
    }

    /// <summary>
    /// Ending the old effect first returns the outgoing camera to its saved default before the new
    /// camera's present FOV becomes the default; MainTime and MainThread must exist, since FovExit
    /// calls FovReset.
    /// </summary>
    public void Init(Camera camera)
    {
        FovExit();
        if (m_camera != null)
        {
            m_camera.fieldOfView = m_defaultFov;
        }
        m_camera = camera;
        m_defaultFov = m_camera.fieldOfView;
    }
    public void ResetDefaultFov(float fov)
    {
        m_defaultFov = fov;
    }
    /// <summary>
    /// A tofov of -1 keeps the controller camera's present FOV, and an endScaleTime of 0 makes the
    /// time scale last until timeLen. Any pause from an earlier effect is resumed before pause is
    /// applied again, so pause and resume stay paired.
    /// </summary>
    public void ImplFovChange(Transform trans, float tofov, float speed, float timeLen, float timeScale = 1.0f, bool pause = false,float beginScaleTime = 0,float endScaleTime=0)
    {
        SceneCameraAwake sceneCameraTrans = SceneCameraAwake.instance;
        if (sceneCameraTrans != null && !sceneCameraTrans.disableCamera && sceneCameraTrans.NeedChange)
        {
            return;
        }

        if (trans == null)
            return;
        
        if (MainThread.instance.m_cameraCtrl.currentCamera == null)
            return;

        if(tofov == -1)
        {
            m_tofov = MainThread.instance.m_cameraCtrl.currentCamera.fieldOfView;
        }
        else
        {
            m_tofov = tofov;
        }             //目标视距( -1代表使用场景摄像机的默认视距)
        m_speed = speed;              //相机追踪速度 
        MainThread.instance.m_cameraCtrl.m_follow.instanceSmooth = speed;
        m_timeLen = timeLen;            //动态视距所运行的整个时间
        m_beginScaleTime = beginScaleTime;          //开始时间缩放时间
        m_endScaleTime = endScaleTime == 0? timeLen:endScaleTime;           //离开时间缩放时间
        m_setScaleState = 0;            //暂未开始设置缩放
        m_state = State.CLOSE;         // 开始特写
        m_timePass = 0;        //动态视距持续时间清零
        m_timeScale = timeScale;

        // Smooth, so the follower eases to the new target instead of jumping.
        MainThread.instance.m_cameraCtrl.SetTarget(trans, true);

        if (m_pauseGame)
        {
            MainTime.instance.ResumeGamePause();
        }

        if (pause)
        {
            MainTime.instance.SetGamePauseButAni(); 
        }
        
        m_pauseGame = pause;


        Update();       //马上更新一下
    
    }

    /// <summary>
    /// Called when CLOSE time runs out and by FovExit. Besides starting the return, it clears time
    /// scale and pause and refocuses on the battle player, snapping while the enabled scene camera
    /// has NeedChange set (unless it is set not to follow) and easing otherwise. It also restores
    /// the follower's default smoothing.
    /// </summary>
    public void FovReset()
    {
        MainTime.instance.ResetTimeScale();

        m_state = State.FAR;            // 恢复默认视距

        if (m_pauseGame)
        {
            MainTime.instance.ResumeGamePause();
        }
        m_pauseGame = false;

        if (MainThread.instance.m_cameraCtrl == null)
            return;

        SceneCameraAwake sceneCameraTrans = SceneCameraAwake.instance;
        if (sceneCameraTrans != null && !sceneCameraTrans.disableCamera && sceneCameraTrans.NeedChange)
        {
            if (!sceneCameraTrans.IsNotFollow)
            {                      
                MainThread.instance.m_cameraCtrl.SetMe(MainThread.instance.roleManager.battlePlayer, false);
            }
        }
        else
        {
            MainThread.instance.m_cameraCtrl.SetMe(MainThread.instance.roleManager.battlePlayer, true);
        }

        MainThread.instance.m_cameraCtrl.m_follow.instanceSmooth = GameCameraFollow.SMOOTH;
    }

    /// <summary>
    /// State becomes FINISH after FovReset had set FAR; the FOV is left alone while the enabled
    /// scene camera has NeedChange set.
    /// </summary>
    private void FovExit()
    {
        FovReset();
        m_state = State.FINISH;
        //仍然需要检查一下m_camera这个值是否已经为空,这里依然存在为空的时候

        if (m_camera == null)
            return;

        SceneCameraAwake sceneCameraTrans = SceneCameraAwake.instance;
        if (sceneCameraTrans != null && !sceneCameraTrans.disableCamera && sceneCameraTrans.NeedChange)
        {
            return;
        }

        m_camera.fieldOfView = m_defaultFov;
    }

    public bool IsFovFinish()
    {
        return m_state == State.FINISH;
    }

    /// <summary>
    /// Time advances by unscaled delta unless the camera is paused. With timeLen 2, beginScaleTime
    /// 0.5 and endScaleTime 0, the time scale applies from 0.5 s to 2 s and CLOSE lasts until 2 s.
    /// FAR then ends at 4 s, or sooner once the FOV is within 0.1 of the default.
    /// </summary>
    public void Update()
    {
        if (m_camera == null || m_state == State.FINISH)
            return;

        SceneCameraAwake sceneCameraTrans = SceneCameraAwake.instance;
        if (sceneCameraTrans != null && !sceneCameraTrans.disableCamera && sceneCameraTrans.NeedChange)
        {
            FovExit();
            return;
        }
        if (!MainTime.instance.m_gamePauseCamera)
        {
            m_timePass += MainTime.instance.realTimeDeltaNoScale;
        }

        if (m_setScaleState == 0)
        {
            if (m_timePass >= m_beginScaleTime)
            {
                m_setScaleState = 1;                //代表正在处理进入缩放
                MainTime.instance.SetTimeScale(m_timeScale);
            }
        }
        else if (m_setScaleState == 1)
        {
            if (m_timePass >= m_endScaleTime)
            {
                m_setScaleState = 2;                //代表正在处理离开缩放
                MainTime.instance.ResetTimeScale();
            }
        }

        if (m_state == State.CLOSE)         // 处理特写
        {
            FovLerp(m_tofov);

            if (m_timePass >= m_timeLen )
            {
                FovReset();
            }
        }
        else if (m_state == State.FAR)      // 处理恢复
        {             
            FovLerp(m_defaultFov);
            
            if (m_timePass >= m_timeLen*2 || Mathf.Abs(m_camera.fieldOfView - m_defaultFov) < 0.1f)
            {
                FovExit();               
            }
        }
    }

}
