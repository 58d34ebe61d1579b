/*
 * Owns the single game camera rig: it chooses the current camera (a preset from m_cams, the scene
 * camera under SceneCameraAwake, or one passed in by UI code), keeps a transform following a
 * target role or transform, and hands field-of-view close-ups to GameCameraFov. Each frame,
 * ImplUpdate runs from LateUpdate or FixedUpdate as s_moveUseRigidbody selects. It advances the
 * FOV effect, resolves the target position and passes it to GameCameraFollow, which moves this
 * object or the scene camera's transform. Awake must run before SetCamera, since it creates both
 * helpers and finds the child named "Camera".
 */
using UnityEngine;

//相机控制器,全局唯一
public class GameCameraController : MonoBehaviour
{
    //场景摄像机
    public Camera currentCamera;
    //电影摄像机
    public Camera cgCamera;  

    /// <summary>
    /// Moves this object's transform by default, or the SetCamera-supplied SceneCameraAwake
    /// transform when a scene camera is in use; its axis locks are refreshed from the scene custom
    /// on every update.
    /// </summary>
    public GameCameraFollow m_follow;
    /// <summary>
    /// When true, a role target is followed at a bone position taken from its model instead of its
    /// root transform position.
    /// </summary>
    public bool m_followModel;
    /// <summary>
    /// A role target and a transform target are exclusive: SetMe clears m_targetTrans and SetTarget
    /// clears this, and GetTargetPos checks the role first.
    /// </summary>
    private BaseRole m_targetRole; //跟随的目标
    private Transform m_targetTrans;
    public Camera CurCam { get { return currentCamera; } } 

    private BaseRole m_bossappear;
    private bool m_isbossappear = false;

    /// <summary>
    /// Child named "Camera" found in Awake; its active state is what IsDisableCamra reports.
    /// </summary>
    private GameObject mCameraRoot;

    public GameCameraFov m_fov = new GameCameraFov();
    /// <summary>
    /// Created lazily by the Vector3 overload of FovChange and reused as the close-up target for
    /// every later call of that overload.
    /// </summary>
    private Transform m_posGo;
    /// <summary>
    /// When false, GetTargetPos fails, so neither per-frame following nor SetMe/SetTarget snapping
    /// moves anything.
    /// </summary>
    private bool m_followTarget = true;  //是否跟随目标

    //移动位置计算方式 false:lateUpdate里计算 , true:fixedupdate里计算
    public static bool s_moveUseRigidbody = false;

    /// <summary>
    /// Registers the static instance; GameCameraFollow is given this transform as both its current
    /// and its fallback transform to move.
    /// </summary>
    void Awake()
    {
        instance = this;
        mCameraRoot = transform.FindChild("Camera").gameObject;
        m_fov = new GameCameraFov();
        m_follow = new GameCameraFollow(this, transform);
    }

    /// <summary>
    /// 是否禁用了游戏中的相机
    /// </summary>
    /// <returns></returns>
    public bool IsDisableCamra()
    {
        return !mCameraRoot.activeInHierarchy;
    }

    /// <summary>
    /// 禁用游戏中的相机
    /// </summary>
    /// <param name="disible"></param>
    public void DisableCamera(bool disible = true)
    {
        // Also toggles the parent of currentCamera, so a scene camera living outside this rig is
        // switched with it; with a null camera or no parent, only the rig is toggled.
        mCameraRoot.SetActive(!disible);
        if (currentCamera != null && currentCamera.transform.parent != null)
        {
            currentCamera.transform.parent.gameObject.SetActive(!disible);
        }
    }
    
    /// <summary>
    /// 设置场景摄像机
    /// </summary>
    /// <param name="type">摄像机预设类型</param>
    public void SetCamera(Type type = Type.Zhaodou)
    {
        if (m_follow == null)
        {
            Debuger.LogError("设置镜头时m_follow没有初始化");
        }

        if (MainThread.instance == null)
        {
            Debuger.LogError("设置镜头时MainThread.instance 没有初始化");
        }

        //隐藏掉已有相机
        for (int i = 0; i < m_cams.Length; ++i)
        {
            // Every preset camera is hidden first, so at most one preset is active after the
            // branch below.
            m_cams[i].gameObject.SetActive(false);
        }
        SceneCameraAwake sceneCameraTrans = SceneCameraAwake.instance;
        // With no scene camera, or one marked disableCamera, a preset is used and the follower
        // moves this rig; otherwise the scene camera's transform is moved and the room picks which
        // of its child cameras is current.
        if (sceneCameraTrans == null || sceneCameraTrans.disableCamera)
        {
            //标记
            m_follow.m_lockx = false;
            m_follow.m_locky = false;
            m_follow.m_lockz = false;
            
            // Custom is not a preset index, so it falls back to Zhaodou; every other Type value
            // indexes m_cams directly, e.g. Tafang (1) activates m_cams[1].
            if (type == Type.Custom)
            {
                type = Type.Zhaodou;
            }
            //启用一个预设
            m_cams[(int)type].gameObject.SetActive(true);
            currentCamera = m_cams[(int)type];
            // Null makes the follower fall back to this rig's own transform.
            m_follow.SetTrans(null);
        }
        else
        {
            //启用场景预设
            Transform sceneCameraTransInst = sceneCameraTrans.transform;
            m_follow.SetTrans(sceneCameraTransInst);

            //根据场景信息初始化场景相机
            Room r = MainThread.instance.roomManager.GetCurrentRoom();
            if (r != null)
            {
                InitSceneCamera(r, sceneCameraTrans);
            }
            else
            {
                Debuger.LogError("设置相机的时候没有初始化Room");
            }
        }

        transform.position = new Vector3(0, 0, 0);         //保证基础的原点处于正确位置
        transform.localEulerAngles = new Vector3(0, 0, 0);
        
        DisableCamera(false);               //需要确保一下摄像机没被禁用
        // Init first ends any running FOV effect and restores the previous camera's default FOV,
        // then records the new camera's present FOV as its default.
        m_fov.Init(currentCamera);          //初始化视距处理
        m_followTarget = true;
        // Non-smooth, so the rig snaps to the battle player at once unless the scene camera is set
        // not to follow.
        SetMe(MainThread.instance.roleManager.battlePlayer);
    }

    /// <summary>
    /// 设置UI摄像机为当前摄像机
    /// </summary>
    /// <param name="camera"></param>
    public void SetCamera(Camera camera,bool follow = true)
    {
        //隐藏掉已有相机
        for (int i = 0; i < m_cams.Length; ++i)
        {
            m_cams[i].gameObject.SetActive(false);
        }
        // Runs before currentCamera is replaced, so it hides the rig and the parent of the camera
        // that was current until now, not of the one passed in.
        DisableCamera(true);                    //禁用自身摄像机
        currentCamera = camera;         //启用指定摄像机

        transform.position = new Vector3(0, 0, 0);         //保证基础的原点处于正确位置
        transform.localEulerAngles = new Vector3(0, 0, 0);
        m_fov.Init(currentCamera);          //初始化视距处理
        // With follow false, GetTargetPos fails and the rig stops tracking any target until
        // SetCamera(Type) sets it back to true.
        m_followTarget = follow;
    }

    /// <summary>
    /// 改变摄像机焦距
    /// </summary>
    /// <param name="trans"></param>
    /// <param name="timeLen"></param>
    public void FovChange(Transform trans, float tofov, float speed, float timeLen, float timeScale = 1, bool pausegame = false, float beginScaleTime = 0, float endScaleTime = 0)
    {
        // Passes straight to GameCameraFov; ImplFovChange handles a tofov of -1, the time values
        // and pausing.
        m_fov.ImplFovChange(trans, tofov, speed, timeLen, timeScale, pausegame, beginScaleTime, endScaleTime);
    }

    /// <summary>
    /// Aims the close-up at a point rather than a transform by moving one shared helper transform
    /// there; pos is assigned as localPosition, so it is relative to that transform's parent.
    /// </summary>
    public void FovChange(Vector3 pos, float tofov, float speed, float timeLen, float timeScale = 1, bool pausegame = false, float beginScaleTime = 0, float endScaleTime = 0)
    {
        if (m_posGo == null)
        {
            m_posGo = PackTool.SceneDestroy.GetTran("[Misc]CamTargetPos");
        }
        m_posGo.localPosition = pos;
        m_fov.ImplFovChange(m_posGo, tofov, speed, timeLen, timeScale, pausegame, beginScaleTime, endScaleTime);
    }

    /// <summary>
    /// 重置视野
    /// </summary>
    public void FovReset()
    {
        m_fov.FovReset();        
    }

    /// <summary>
    /// Starts a FOV change aimed at the battle player using config values that default to -1 (keep
    /// the present FOV), speed 4 and a 2 second length; does nothing without a battle player.
    /// </summary>
    public void RevertToPlayer()
    {
        BaseRole battlePlayer = MainThread.instance.roleManager.battlePlayer;
        if (battlePlayer == null)
            return;
        float tofov = Singleton<ConfigMgr>.Instance.GetFloat("revert_tofov", -1);
        float speed = Singleton<ConfigMgr>.Instance.GetFloat("revert_speed", 4);
        float timeLen = Singleton<ConfigMgr>.Instance.GetFloat("revert_timeLen", 2);
        MainThread.instance.m_cameraCtrl.FovChange(battlePlayer.transform, tofov, speed, timeLen, 1, false, 0, 0);
        
    }

    public bool IsFovFinish()
    {
        return m_fov.IsFovFinish();
    }

    /// <summary>
    /// 设置跟随目标
    /// </summary>
    /// <param name="role">跟随的角色，null则不跟随</param>
    /// <param name="smooth">是否平滑跟随</param>
    public void SetMe(BaseRole role, bool smooth = false)
    {
        // With smooth true, only the target is recorded and ImplUpdate eases toward it. With
        // smooth false, the rig snaps unless the scene camera is set not to follow or no position
        // can be resolved. A null role leaves no target at all, since the transform target is also
        // cleared.
        m_targetRole = role;
        m_targetTrans = null;
        if (m_targetRole == null)
        {
            return;
        }
        if (!smooth)
        {
            SceneCameraAwake sceneCameraTrans = SceneCameraAwake.instance;
            if (sceneCameraTrans != null && sceneCameraTrans.IsNotFollow)
            {
                return;
            }
            Vector3 target;
            if(!GetTargetPos(out target))
                return;
            m_follow.Set(target);
        }
    }

    /// <summary>
    /// Same as SetMe for a plain transform, except that the snap path does not consult the scene
    /// camera's IsNotFollow setting.
    /// </summary>
    public void SetTarget(Transform target, bool smooth = false)
    {
        m_targetRole = null;
        m_targetTrans = target;
        if (m_targetTrans == null)
        {
            return;
        }
        if (!smooth)
        {
            Vector3 target_;
            if (!GetTargetPos(out target_))
                return;
            m_follow.Set(target_);
        }
    }

    /// <summary>
    /// Returns false with pos at zero when following is turned off, when the role's transform is
    /// gone, or when there is no target; callers then leave the camera where it is.
    /// </summary>
    private bool GetTargetPos(out Vector3 pos)
    {
        if (!m_followTarget)
        {
            pos = Vector3.zero;
            return false;
        }
        if (m_targetRole != null)
        {
            if (m_targetRole.transform != null)
            {
                if(m_followModel)
                    pos = m_targetRole.m_roleModel.followBone.GetModelPos(5);
                else
                    pos = m_targetRole.transform.position;
            }
            else
            {
                //该target被销毁了
                pos = Vector3.zero;
                return false;
            }
        }
        else if (m_targetTrans != null)
        {
            pos = m_targetTrans.position;
        }
        else 
        {
            pos = Vector3.zero;
            return false;
        }
        return true;
    }

    /// <summary>
    /// Exactly one of LateUpdate and FixedUpdate calls ImplUpdate, chosen by the static
    /// s_moveUseRigidbody flag, which is shared by every controller.
    /// </summary>
    private void LateUpdate()
    {
        if (!s_moveUseRigidbody)
        {
            ImplUpdate();
        }
    }

    void FixedUpdate()
    {
        if (s_moveUseRigidbody)
        {
            ImplUpdate();
        }
    }

    //更新跟随
    private void ImplUpdate()
    {
        // Skips everything, the FOV effect included, while the game is stopped, the camera is
        // paused or a room change is in progress.
        if (MainTime.instance.IsGameStop() || MainTime.instance.m_gamePauseCamera || MainThread.instance.roomManager.isChangeing)
            return;
        m_fov.Update();  //副本中用的动态视距

        Vector3 target;
        // The FOV effect has already advanced by this point, so it keeps running even when no
        // target position can be resolved.
        if (!GetTargetPos(out target))
            return;

        SceneCameraAwake sceneCameraTrans = SceneCameraAwake.instance;
        if (sceneCameraTrans != null)
        {
            // Axis locks are copied from the scene's active custom every frame, so locks set
            // elsewhere on m_follow are overwritten while a scene camera exists.
            m_follow.m_lockx = sceneCameraTrans.GetCustom().m_lockx;
            m_follow.m_locky = sceneCameraTrans.GetCustom().m_locky;
            m_follow.m_lockz = sceneCameraTrans.GetCustom().m_lockz;
        }
        // Follows when there is no scene camera, when it is disabled, or when its custom allows
        // following.
        if (sceneCameraTrans == null || sceneCameraTrans.disableCamera || !sceneCameraTrans.IsNotFollow)
        {
            m_follow.Update(target);
        }
    }

    /// <summary>
    /// 马上立即跟随
    /// </summary>
    public void FollowImmediate()
    {
        // Same steps as ImplUpdate, but it snaps with Set instead of easing and skips the pause,
        // room-change and FOV checks.
        Vector3 target;
        if (!GetTargetPos(out target))
            return;
        SceneCameraAwake sceneCameraTrans = SceneCameraAwake.instance;
        if (sceneCameraTrans != null)
        {
            m_follow.m_lockx = sceneCameraTrans.GetCustom().m_lockx;
            m_follow.m_locky = sceneCameraTrans.GetCustom().m_locky;
            m_follow.m_lockz = sceneCameraTrans.GetCustom().m_lockz;
        }
        if (sceneCameraTrans == null || sceneCameraTrans.disableCamera || !sceneCameraTrans.IsNotFollow)
        {
            m_follow.Set(target);
        }
    }

    /// <summary>
    /// 摄像机定制
    /// </summary>
    /// <param name="r"></param>
    public void InitSceneCamera(Room r, SceneCameraAwake sceneCameraTrans)
    {
        // Walks every Camera under the scene camera root, remembering the first one, the last
        // active one and the one whose name matches the room's configured camera name; an empty
        // configured name never matches.
        Transform sceneCameraTransInst = sceneCameraTrans.transform;
        MapLevelInfo info = r.mMapLevelInfo;

        Camera caActive = null;
        Camera curCa = null;
        Camera caFirst = null;
        UIHelper.DoAllChild(sceneCameraTransInst, delegate(Camera ca)
        {
            if (caFirst == null)
            {
                caFirst = ca;
            }
            if (caActive != null && ca.gameObject.activeInHierarchy)
            {
                Debuger.LogError("同时存在两个场景摄像机，场景id" + info.roomId);
            }
            if (ca.gameObject.activeInHierarchy)
            {
                caActive = ca;
            }
            if (r.GetSceneCameraName() != string.Empty && ca.gameObject.name == r.GetSceneCameraName())
            {
                curCa = ca;
            }
        });

        if (curCa != null)
        {
            // With a named match, any other active camera is untagged and hidden, so only the
            // chosen one carries the MainCamera tag.
            if (caActive != null && caActive != curCa)
            {
                caActive.tag = string.Empty;
                caActive.gameObject.SetActive(false);
            }
            curCa.tag = "MainCamera";
            curCa.gameObject.SetActive(true);
            currentCamera = curCa;
        }
        else
        {
            if (r.GetSceneCameraName() != string.Empty)
            {
                Debuger.LogError("找不到关卡编辑器里填的摄像机名，场景id" + info.roomId + " 摄像机名:" + r.GetSceneCameraName());
            }
            // Without a named match the active camera is used; if none is active the first one found is used.
            if (caActive == null)
            {
                caActive = caFirst;
            }
            caActive.tag = "MainCamera";
            currentCamera = caActive;
        }
        // Passes the chosen camera to the scene's custom setup before the angle and custom set are
        // applied below.
        sceneCameraTrans.InitDefCustomAndCa(currentCamera);

        float cameraAngle = r.GetSceneCameraY();
        // A nonzero room yaw overrides customs: the scene root is turned to that yaw and every
        // custom set is hidden. With zero, the room's named custom set is shown alone.
        if (cameraAngle != 0f)
        {
            SetCameraAngle(cameraAngle);
            CameraCustoms.HideAllCustoms();
        }
        else
        {
           CameraCustoms ccs = CameraCustoms.FindCustomByName(r.GetSceneCameraCustomName());
            if (ccs != null)
            {
                CameraCustoms.HideAllCustoms();
                ccs.gameObject.SetActive(true);

                //如果定制器属级不匹配则置回默认定制器终显示主定制器
                CameraCustomInfo cc = sceneCameraTrans.GetCustom();
                if (cc != sceneCameraTrans.GetDefCustom() && !ccs.IsChild(cc))
                {
                    sceneCameraTrans.SetCustom(null);
                }
            }
        }


        // XOR with -1 flips every bit, so the mask renders all layers except the two UI layers; if
        // they were layers 5 and 8, only bits 5 and 8 would be cleared.
        currentCamera.cullingMask = (1 << ComLayer.instance.Layer_UIHight | 1 << ComLayer.instance.Layer_NGUI) ^ -1;
        sceneCameraTrans.IsGameCameraControllInit = true;
    }  

    /// <summary>
    /// 设置场景预设的俯视角度
    /// </summary>
    /// <param name="angle"></param>
    public void SetCameraAngle(float angle)
    {
        // Only the Y of the scene root's local rotation changes; X and Z keep their values, and
        // SceneCameraAwake.instance must exist.
        Vector3 orgAngle = SceneCameraAwake.instance.gameObject.transform.localEulerAngles;
        SceneCameraAwake.instance.gameObject.transform.localEulerAngles = new Vector3(orgAngle.x, angle, orgAngle.z);
    }

    /// <summary>
    /// An empty or null name returns to the scene's default custom and always eases there, ignoring
    /// smooth. Other names are looked up in the active custom set, and the call returns quietly
    /// after GetCustom logs a miss.
    /// </summary>
    public void SetCustom(string customName, bool smooth = true)
    {
        SceneCameraAwake sceneCameraAwake = SceneCameraAwake.instance;
        if (sceneCameraAwake == null)
        {
            Debuger.LogError("SetCustom.找不到场景相机定制脚本");
            return;
        }

        if (string.IsNullOrEmpty(customName))
        {
            sceneCameraAwake.SetCustom(sceneCameraAwake.GetDefCustom(),true);
            return;
        }

        CameraCustom cc = GetCustom(customName, "SetCustom");
        if (cc == null)
            return;
        sceneCameraAwake.SetCustom(cc.info, smooth);
    }

    /// <summary>
    /// Showing or hiding a custom that is already in that state only logs. Showing one sets the
    /// scene's NeedChange, which GameCameraFov treats as a reason to refuse or end its close-up
    /// while the scene camera is enabled.
    /// </summary>
    public void ActiveCustom(string customName, bool active)
    {
        CameraCustom custom = GetCustom(customName, "OpenCustom");

        if (custom == null)
            return;
        if(custom.gameObject.activeSelf == active)
        {
            string activeState = active ? "显示" : "隐藏";
            Debuger.LogError("定制器已经" + activeState + "。不需要重复" + activeState);
            return;
        }
        custom.gameObject.SetActive(active);

        if (active)
        {
            SceneCameraAwake.instance.NeedChange = true;
        }
    }

    /// <summary>
    /// Returns null, after logging with errorTip as the prefix, when there is no scene camera
    /// script, no active custom set, or no custom with that name in the set.
    /// </summary>
    private CameraCustom GetCustom(string customName, string errorTip)
    {
        SceneCameraAwake sceneCameraAwake = SceneCameraAwake.instance;
        if (sceneCameraAwake == null)
        {
            Debuger.LogError(errorTip + ".找不到场景相机定制脚本");
            return null;
        }

        CameraCustoms currentCustoms = CameraCustoms.FindCustomsByActive();
        if (currentCustoms == null)
        {
            Debuger.LogError(errorTip + ".找不到激活中的相机定制集");
            return null;
        }

        CameraCustom cc = currentCustoms.FindChild(customName);
        if (cc == null)
        {
            Debuger.LogError(errorTip + ".找不到定制器(" + customName + ").确定名字没有填错的情况下，不要关闭游戏联系程序及时处理。");
            return null;
        }
        return cc;
    }
    /// <summary>
    /// Set in Awake; the last controller to wake is the one referenced.
    /// </summary>
    public static GameCameraController instance = null;

    /// <summary>
    /// Indexed by the int value of Type, so it needs an entry for each preset SetCamera(Type) can
    /// select: indices 0 to 2.
    /// </summary>
    public Camera[] m_cams;         //一般会有3中镜头模式的相机 used_flag

    /// <summary>
    /// Preset camera layouts for SetCamera; Custom is mapped to Zhaodou there rather than indexing
    /// m_cams.
    /// </summary>
    public enum Type
    {
        Zhaodou = 0,
        Tafang = 1,
        HaiGang = 2,

        //废弃.2015-6-5.定制镜头从Type类型中脱离掉
        Custom = 3,
        //废弃结束.
    }
}
