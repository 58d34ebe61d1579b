/*
 * Moves a spawning object through fixed steps: optional spawn effect, delay, spawn animation, a
 * movement style, then a protected wait. InitLogic chooses the spawn data from level settings or
 * from the given index, optionally starts a camera zoom and a boss banner, and enters
 * EffectCreate. Each OnUpdateLogic call runs the virtual step for the current State, and each step
 * advances the state by calling SetState, which also stamps the time that later delays are
 * measured from. BornLogicObstacles and BornLogicRole hide the model 100 units below its start
 * position during the early steps and put it back when the spawn finishes.
 */
using UnityEngine;
using System.Collections;

public abstract class BornLogicBase
{
    public enum State
    {
        /// <summary>
        /// Null is also used as a parked state while the spawn effect loads asynchronously; nothing
        /// advances until OnLoadEffect sets ModelDelay.
        /// </summary>
        Null,
        EffectCreate,           //创建特效
        ModelDelay,             //模型延时
        ModelAnim,              //模型动画
        BornTypeUpdate,         //出生动画类型
        BornWaitAnimation,      //等待出生动画结束
    }
    protected IObject m_object;
    protected RolePrototype.BornData m_bornData;
    protected State m_state = State.Null;

    /// <summary>
    /// Clock time of the last SetState call; delays and protect times are counted from it.
    /// </summary>
    protected float m_stateTime = float.MaxValue;
    protected Vector3 m_initPos;
    protected AnimationState m_bornAni;
    protected AnimationState m_lastAnim;
    protected ModuleAnimSndPlayer m_animSndPlayer;
    /// <summary>
    /// Seconds after entering BornWaitAnimation before the spawn counts as finished and events may
    /// fire.
    /// </summary>
    protected float m_bornProtectTime;

    /// <summary>
    /// Camera field of view saved before the spawn zoom, so ExitLogic can zoom back to it.
    /// </summary>
    private float m_bornFov = -1;

    private UIBossAppearTips m_tipsObj;

    protected BornLogicBase()
    {
    }

    public bool InitLogic(IObject role, int bornIndex = 0)
    {
        m_object = role;

        SetState(State.Null);

        // An object without a transform or with an inactive GameObject gets no spawn sequence, and
        // the caller is told false.
        if (m_object.transform == null || !m_object.transform.gameObject.activeSelf)
            return false;

        if (m_animSndPlayer == null)
            m_animSndPlayer = new ModuleAnimSndPlayer();
        m_animSndPlayer.m_isActive = false;

        var roomparam = m_object.GetRoomParamData();
        // Level settings can switch the spawn sequence off for this object altogether.
        if (roomparam != null && roomparam.closeBornSetting)
            return false;

        //由关卡配置自定义的出生
        if (roomparam != null)
        {
            // When level settings exist, their bornIndex replaces the bornIndex argument.
            m_bornData = m_object.prototype.GetBronData(roomparam.bornIndex);
            if(m_bornData != null && roomparam.HasBornCamForce())
            {
                //记录原始fov
                m_bornFov = MainThread.instance.m_cameraCtrl.currentCamera.fieldOfView;
                
                // Config values with defaults: target FOV 20, speed 3, duration 5 s, time scale
                // 0.35. A positive bornCamToFov in the spawn data replaces the target FOV.
                float fov = Singleton<ConfigMgr>.Instance.GetFloat("born_tofov", 20f);
                float speed = Singleton<ConfigMgr>.Instance.GetFloat("born_speed", 3f);
                float timelen = Singleton<ConfigMgr>.Instance.GetFloat("born_timeLen", 5f);
                float timescale = Singleton<ConfigMgr>.Instance.GetFloat("born_timeScale", 0.35f);
                if (m_bornData.bornCamToFov > 0)
                    fov = m_bornData.bornCamToFov;

                //镜头缩放
                MainThread.instance.m_cameraCtrl.FovChange(m_object.transform, fov, speed, timelen, timescale,
                    true,
                    m_bornData.bornCamFovBeginTime, m_bornData.bornCamFovEndTime);

                //boss显示
                this.PlayBossTips(m_object.prototype.name, m_bornData.showBossTipsTime);
            }
        }
        else
        {
            m_bornData = m_object.prototype.GetBronData(bornIndex);
        }

        if (m_bornData != null)
        {
            SetState(State.EffectCreate);

            // The protect time is set here and set again when the animation starts, where the role
            // logic may derive it from the animation's attack frame.
            m_bornProtectTime = m_bornData.bornCanAttackTime;
            this.Init();
            return true;
        }
        else
        {
            return false;
        }
    }

    private void PlayBossTips(string bossName, float showStartTime)
    {
        // Loads the boss banner asynchronously; the name and start time travel as an object array
        // and are unpacked in LoadBossTipsAsyn.
        ObjectPool.LoadPrefab("fx_ui_bossChuchangTips",
            new ObjectPool.OnPrefabLoadEnd(this.LoadBossTipsAsyn), new object[] { bossName, showStartTime });
    }

    private void LoadBossTipsAsyn(GameObject go, object p)
    {
        if (go == null)
        {
            Debuger.LogError("加载 fx_ui_bossChuchangTips 资源失败");
            return;
        }

        object[] ps = (object[])p;
        string bossName = (string)ps[0];
        float showStartTime = (float)ps[1];
        var room = MainThread.instance.roomManager.GetCurrentRoom();
        if(room != null)
        {
            // The boss music starts only when the current room names a sound id.
            if (!string.IsNullOrEmpty(room.mMapLevelInfo.bossBgSoundID))
            {
                SndManage.PlaySceneBossBG( room.mMapLevelInfo.bossBgSoundID);
            }
          
        }
        
        go.SetActive(true);

        UIHelper.SetUIEffectQueue(HUDRoot.battleEff, go, 1);
        go.transform.localPosition = Vector3.zero;

        // The loaded prefab is assumed to carry UIBossAppearTips; the banner is kept so ExitLogic
        // can end it and show the battle UI again.
        m_tipsObj = go.GetComponent<UIBossAppearTips>();
        m_tipsObj.SetBoss(bossName, showStartTime);
    }

    public void ExitLogic()
    {
		var roomparam = m_object.GetRoomParamData();
		// Restores the camera to the saved FOV, centred on the battle player, when the level
		// forces a spawn camera.
		if (roomparam != null && roomparam.m_bornWithCamForce)
		{
			var player = MainThread.instance.roleManager.battlePlayer;
			MainThread.instance.m_cameraCtrl.FovChange(player.transform, m_bornFov, 3, 5, 1, false, 0, 0);
		}
        if (m_tipsObj != null && m_tipsObj.gameObject.activeSelf)
        {
            MainThread.instance.nguiManager.battleAgent.SetVisible(true);
            m_tipsObj.PlayEnd();
        }

        // Subclass cleanup runs last; both subclasses use it to put the model back at its start
        // position.
        this.Exit();
    }

    public bool OnUpdateLogic()
    {
        switch (m_state)
        {
            case State.Null:
                // Parked while the effect loads: the step is not reported as finished, and the
                // sound player is not ticked.
                return false;
            case State.EffectCreate:
                UpdateEffectCreate();
                break;
            case State.ModelDelay:
                UpdateModelDelay();
                break;
            case State.ModelAnim:
                UpdateModelAnim();
                break;
            case State.BornTypeUpdate:
                UpdateBornState();
                break;
            case State.BornWaitAnimation:
                // The only state that can report completion; it returns before the sound player
                // update below.
                return UpdateWaitAnim();
        }

        if (m_animSndPlayer != null)
        {
            m_animSndPlayer.Update();
        }

        return false;
    }

    protected virtual void Init()
    {
    }

    protected virtual void Exit()
    {
    }

    protected virtual void UpdateEffectCreate()
    {
    }

    protected virtual void UpdateModelDelay()
    {
    }

    protected virtual void UpdateModelAnim()
    {
    }

    protected virtual void UpdateBornState()
    {
    }

    protected virtual bool UpdateWaitAnim()
    {
        // The wait ends only after the spawn animation is gone or disabled and the protect time
        // has passed since entering this state.
        if (m_bornAni == null || m_bornAni.enabled == false)
        {
            if (m_bornData == null)
                return true;
            else
            if (MainTime.instance.timePass > m_stateTime + m_bornProtectTime)
                return true;
        }

        return false;
    }

    public bool CanTriggerEvent()
    {
        if (m_bornData != null && m_state == State.BornWaitAnimation)
        {
            // Events are allowed only during the final wait, and only after the protect time:
            // entering at 10 s with 1.5 s protection allows them from 11.5 s on.
            return MainTime.instance.timePass > m_stateTime + m_bornProtectTime;
        }

        return false;
    }

    protected void SetState(State state)
    {
        m_state = state;
        m_stateTime = MainTime.instance.timePass;
    }

    protected IEnumerator LoadBornEffect()
    {
        //根据本体的prototype创建出生特效
        string effName = m_bornData.bornEffect;

        // Waits one frame so the object's position is settled before the effect is placed.
        yield return 1;

        Vector3 pos = m_object.transform.position;
        // Places the effect 0.2 above the terrain height under the object, so ground effects are
        // not buried.
        pos.y = ObjectHelp.GetTerrainY(pos) + 0.2f;

        ObjectPool.LoadPrefab(effName,
            new ObjectPool.OnPrefabLoadEnd(OnLoadEffect), null, pos, Quaternion.identity);
    }

    void OnLoadEffect(GameObject go, object p)
    {
        // The step advances even when the prefab failed to load, so a missing effect cannot stall
        // the spawn.
        SetState(State.ModelDelay);

        if(go == null)
            return;

        if (m_bornData != null && !string.IsNullOrEmpty(m_bornData.effAnimName))
        {
            // Faces the effect along the object before playing its own animation.
            go.transform.rotation = m_object.transform.rotation;
            var et = go.GetComponentInChildren<EffectTriggerManage>();
            if(et != null)
            {
                et.PlayAni(m_bornData.effAnimName, true);
            }
        }
    }
}

/// <summary>
/// Spawn steps for an Obstacles object; it keeps the model hidden until the animation starts and
/// needs the object to have a controller for effects and animation.
/// </summary>
public class BornLogicObstacles : BornLogicBase
{
    protected Obstacles m_obstacles;

    public BornLogicObstacles()
    {
    }

    protected override void Init()
    {
        // The cast assumes the object passed to InitLogic is an Obstacles.
        m_obstacles = (Obstacles)m_object;

        if (m_obstacles.m_model != null)
        {
            m_initPos = m_obstacles.m_model.transform.localPosition;
            // Hides the model by dropping it to y = -100 while keeping x and z.
            m_obstacles.m_model.transform.localPosition = new Vector3(m_initPos.x, -100, m_initPos.z);
        }
    }

    protected override void Exit()
    {
        if (m_obstacles == null || m_obstacles.m_model == null)
            return;
        m_obstacles.m_model.transform.localPosition = m_initPos;
    }

    protected override void UpdateEffectCreate()
    {
        // Without a controller to run the coroutine, or without an effect name, the effect step is
        // skipped.
        if (m_obstacles.m_controller != null && !string.IsNullOrEmpty(m_bornData.bornEffect))
        {
            SetState(State.Null);
            m_obstacles.m_controller.StartCoroutine(LoadBornEffect());
        }
        else
        {
            SetState(State.ModelDelay);
        }
    }

    protected override void UpdateModelDelay()
    {
        // Without a controller this step never advances.
        if (m_obstacles.m_controller == null)
            return;
        // Waits bornDelayTime seconds after entering ModelDelay before the animation is started.
        if (MainTime.instance.timePass - m_stateTime > m_bornData.bornDelayTime)
        {
            SetState(State.BornTypeUpdate);

            m_bornProtectTime = m_bornData.bornCanAttackTime;
            m_bornAni = null;
            if (!string.IsNullOrEmpty(m_bornData.bornAnimation))
            {
                // The returned state is kept so the wait can detect the animation ending; with no
                // spawn animation the idle loop plays and m_bornAni stays null.
                m_bornAni = m_obstacles.m_controller.AniPlay(m_bornData.bornAnimation, WrapMode.Once, true);
            }
            else
            {
                m_obstacles.m_controller.AniPlayDaijiLoop();
            }
        }
    }

    protected override void UpdateBornState()
    {
        // The model reappears only now, one update after the animation has started.
        if (m_obstacles.m_model != null)
            m_obstacles.m_model.transform.localPosition = m_initPos;
        SetState(State.BornWaitAnimation);
    }
}

/// <summary>
/// Spawn steps for a BaseRole, adding skill-based spawns, the player's spawn voice, a second
/// animation, a rising spawn and an idle fallback during the protected wait.
/// </summary>
public class BornLogicRole : BornLogicBase
{
    protected BaseRole m_role;
    /// <summary>
    /// Makes sure the idle loop is started at most once per instance while waiting for protection
    /// to end.
    /// </summary>
    private bool m_hasPlayIdle = false;
    public BornLogicRole()
    {
    }

    protected override void Init()
    {
        m_role = (BaseRole)m_object;

        // The rest position is taken from the role model's recorded start position, not from the
        // transform's current position.
        m_initPos = m_role.m_roleModel.m_modelInitPos;
        m_role.model.transform.localPosition = new Vector3(m_initPos.x, -100, m_initPos.z);
    }

    protected override void Exit()
    {
        if(m_role == null || m_role.model == null)
            return;
        m_role.model.transform.localPosition = m_role.m_roleModel.m_modelInitPos;
    }

    protected override void UpdateEffectCreate()
    {
        // The Skill path is taken only when bornAnimation is set.
        if (m_bornData.bornType == RolePrototype.BornType.Skill &&
            !string.IsNullOrEmpty(m_bornData.bornAnimation))
        {
            // A skill spawn skips the effect, delay and movement steps and goes straight to the
            // protected wait, so m_bornAni is null there.
            m_role.skillAgent.ForceSkill(m_bornData.bornAnimation, null, null, true, false,
                null);
            SetState(State.BornWaitAnimation);
        }
        else if (string.IsNullOrEmpty(m_bornData.bornEffect))
        {
            SetState(State.ModelDelay);
        }
        else
        {
            SetState(State.Null);
            m_role.baseController.StartCoroutine(LoadBornEffect());
        }
    }

    protected override void UpdateModelDelay()
    {
        // Until the delay runs out, every update pushes the model back to y = -100, keeping it
        // hidden.
        if (MainTime.instance.timePass > m_stateTime + m_bornData.bornDelayTime)
        {
            //播放角色的出生语音
            if (m_role.m_isMe && string.IsNullOrEmpty(PlotManager.currentAnimName))
                SndManage.PlaySndMyWord(SndManage.SndWordType.Start);

            if (string.IsNullOrEmpty(m_bornData.bornAnim2))
            {
                SetState(State.BornTypeUpdate);
            }
            else
            {
                // With a second animation the model is shown now, because ModelAnim plays both
                // animations before the movement step.
                m_role.model.transform.localPosition = m_initPos;
                SetState(State.ModelAnim);
            }

            m_bornProtectTime = m_bornData.bornCanAttackTime;
            m_bornAni = null;
            if (!string.IsNullOrEmpty(m_bornData.bornAnimation))
            {
                m_bornAni = m_role.baseController.AniPlay(m_bornData.bornAnimation, WrapMode.Once, true);
                if (m_bornAni == null)
                    Debuger.LogError("找不到角色的出生动画：" + m_bornData.bornAnimation + ", 角色id: " + m_role.prototype.id);

                if (m_bornAni != null)
                {
                    m_animSndPlayer.InitPlayer(
                        m_role.prototype.modId,
                        m_bornData.bornAnimation,
                        m_bornAni,
                        m_role.transform
                        );
                }

                if(m_role.m_isMe == true && m_bornAni != null)
                {
                    ConfigAnimationRate rateAnimation = null;
                    if (ConfigAnimationRateLoad.GetModelAniRoleList(m_role.prototype.modId).TryGetValue(m_bornData.bornAnimation, out rateAnimation))
                    {
                        // For the local player the protect time comes from the animation's
                        // configured attack end frame, counted at 24 frames per second: frame 36
                        // gives 1.5 s.
                        m_bornProtectTime = ((float)rateAnimation.attackEndFrame / 24f);
                    }
                }
                    
            }
            else
            {
                m_role.baseController.AniPlayDaijiLoop();
            }
        }
        else
        {
            m_role.model.transform.localPosition = new Vector3(m_initPos.x, -100, m_initPos.z);
        }
    }

    protected override void UpdateModelAnim()
    {
        // Waits for the first spawn animation to end or be disabled before starting bornAnim2.
        if (m_bornAni == null || m_bornAni.enabled == false)
        {
            m_bornAni = m_role.baseController.AniPlay(m_bornData.bornAnim2, WrapMode.Once, true);
            if (m_bornAni == null)
                Debuger.LogError("找不到角色的出生动画：" + m_bornData.bornAnim2 + ", 角色id: " + m_role.prototype.id);
            else
            {
                m_animSndPlayer.InitPlayer(
                       m_role.prototype.modId,
                       m_bornData.bornAnimation,
                       m_bornAni,
                       m_role.transform
                       );
            }

            // Moves on even when bornAnim2 is missing, so a bad name only logs an error.
            SetState(State.BornTypeUpdate);
        }
    }

    protected override void UpdateBornState()
    {
        bool ret = false;
        switch (m_bornData.bornType)
        {
        // Every spawn type except Rise ends at once with the model back at its start.
        default:
            ret = true;
            break;
        case RolePrototype.BornType.Rise:
            {
                float t = MainTime.instance.timePass - m_stateTime;
                // The model rises linearly from -(height + 1) to 0 over 0.5 s. For a follow-bone
                // height of 2 it starts at -3, is at -1.5 at 0.25 s and reaches 0 at 0.5 s, where
                // it is clamped and the step ends.
                float y = (m_role.m_roleModel.followBone.m_height + 1) * (t / 0.5f - 1);
                if (y >= 0)
                {
                    y = 0;
                    ret = true;
                }
                m_role.model.transform.localPosition = new Vector3(m_initPos.x, y, m_initPos.z);
            }
            break;
        }
        if (ret)
        {
            m_role.model.transform.localPosition = m_initPos;
            SetState(State.BornWaitAnimation);
        }
    }

    protected override bool UpdateWaitAnim()
    {
        if (m_bornAni == null || m_bornAni.enabled == false)
        {
            if (m_bornData == null)
                return true;
            else if (MainTime.instance.timePass > m_stateTime + m_bornProtectTime)
                return true;
            else if(!this.m_hasPlayIdle)
            {
                this.m_hasPlayIdle = true;
                // Once the spawn animation ends but protection is still running, the idle loop is
                // started a single time so the role does not freeze on the last frame.
                m_role.baseController.AniPlayDaijiLoop();
            }
        }

        return false;
    }
}
