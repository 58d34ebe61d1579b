/*
 * Drives one pooled projectile from launch to teardown. SetPrototype must run first on each reuse:
 * it picks a movement object from the first type entry, orients the transform, starts events
 * through the collider trigger, plays a sound, optionally attaches a path manager and registers
 * with UFOManage. Update skips the first frame, then ticks events and movement. It tears the
 * projectile down when the movement object reports done, the lifetime runs out, the skill ends, or
 * a bone-bound source dies. Teardown always goes through OnDestroy, and m_finish makes it run once
 * per launch even though DestroyUFO, OnDisable and the engine can each call it.
 */
using UnityEngine;


public class UFO : MonoBehaviour {

    /// <summary>
    /// Movement object chosen by InitUfoType; it is kept across pool reuse when it is pooled and
    /// was built for the same prototype.
    /// </summary>
    UFOBaseType m_ufoType;
    /// <summary>
    /// MainTime timestamp taken at SetPrototype; Update passes timePass minus this value to
    /// IsTimeFinish as the elapsed time.
    /// </summary>
    float m_playTime;
    public float PlayTime { get { return m_playTime; } }
    public UFOBaseType UfoType { get { return m_ufoType; } }

    public BaseRole m_source;
    public BaseRole m_target;
    public Vector3 m_targetPos;
    public UFOPrototype m_ufoPrototype;
    public string m_debugShowId;
    public Skill m_skill;
    /// <summary>
    /// Rotation captured before moveAngle is applied; PlayNextUFO uses it as the rotation of the
    /// follow-up projectile.
    /// </summary>
    public Quaternion m_rotation;

    public GameObject m_effectSkillModel;
    public SkillInputLogic.Info m_inputInfo;
    public UFOColliderTrigger m_colliderTrigger = new UFOColliderTrigger();

    /// <summary>
    /// Set by SetPrototype so the first Update after launch returns without moving or checking for
    /// destruction.
    /// </summary>
    bool m_firstFrame;
    /// <summary>
    /// Ensures the finish projectile is spawned at most once per launch.
    /// </summary>
    bool m_triggerNextUFO;
    SndManage.SndClip m_sndEffClip;

    UFOColliderList m_ufoColliderList;
    UFOPathSetting m_pathsetting;

    Collider m_collider;

    bool m_finish; // 是否已经被处理掉了（防止重复执行）（OnDestroy）

    void Awake()
    {
        // The collider is looked up once; Update reads its enabled flag every frame.
        m_collider = collider;
    }

    // 删除飞出物
    public void DestroyUFO()
    {
        // Teardown runs before the object goes back to the pool; the OnDisable call that pooling
        // may trigger then returns early on m_finish.
        OnDestroy();
        ObjectPool.Destroy(this.gameObject);
    }

    // 设置为不会因运行时间过长而删除。
    public void SetNoDestroyByTime()
    {
        // With MaxValue as the start time, the elapsed value Update passes to IsTimeFinish becomes
        // hugely negative.
        m_playTime = float.MaxValue;
    }

    // 初始化飞出物类型
    // return 返回:成功或失败
    bool InitUfoType(UFOPrototype ufoPrototype)
    {
        // On reuse, a pooled movement object built for the same prototype is kept, and none of the
        // checks below run.
        if (m_ufoType != null && m_ufoType.IsObjectPool() && ufoPrototype == m_ufoType.m_ufo.m_ufoPrototype)
        {
            return true;
        }
        m_ufoPrototype = ufoPrototype;
        // The first type entry selects the movement class. Constructors that do not receive this
        // get m_ufo assigned afterwards in SetPrototype.
        if (ufoPrototype.type[0] == "目的地")
        {
            m_ufoType = new UFOTargetType(this);
        }
        else if (ufoPrototype.type[0] == "水平直线")
        {
            m_ufoType = new UFOFireType();
        }
        else if (ufoPrototype.type[0] == "跟随")
        {
            m_ufoType = new UFOFollowType(this);
        }
        else if (ufoPrototype.type[0] == "抛物线")
        {
            m_ufoType = new UFOParabolicType(this);
        }
        else if (ufoPrototype.type[0] == "回转")
        {
            m_ufoType = new UFOTurnBackType(this);
        }
        else if (ufoPrototype.type[0] == "目标四周")
        {
            m_ufoType = new UFOTargetRandomType(this);
        }
        else if (ufoPrototype.type[0] == "抛物线目标")
        {
            m_ufoType = new UFOParabolicTargetType(this);
        }
        else if (ufoPrototype.type[0] == "抛物线自动")
        {
            m_ufoType = new UFOParabolicAutoType(this);
        }
        else if (ufoPrototype.type[0] == "点击降落")
        {
            m_ufoType = new UFODropClickType(this);
        }
        else if(ufoPrototype.type[0] == "目标点")
        {
            m_ufoType = new UFOTargetType2(this);
        }
        else if (ufoPrototype.type[0] == "水平正弦")
        {
            m_ufoType = new UFOSinType();
        }
        else if (ufoPrototype.type[0] == "水平圆形")
        {
            m_ufoType = new UFOCircleType();
        }
        else if (ufoPrototype.type[0] == "复合直线")
        {
            m_ufoType = new UFOFireExType();
        }
        else if (ufoPrototype.type[0] == "弹射")
        {
            m_ufoType = new UFOEjectionType();
        }
        else if (ufoPrototype.type[0] == "复合转向")
        {
            m_ufoType = new UFOTurnType();
		}
		else if (ufoPrototype.type[ 0 ] == "转向")
		{
			m_ufoType = new UFOTurnSingleType();
        }
        else
        {
            // An unknown type logs, destroys the GameObject directly rather than through the pool,
            // and returns false so SetPrototype stops before registering.
            Debuger.LogError("飞出物类型出错 id=" + ufoPrototype.id + " " + ufoPrototype.type[0]);
            Destroy(gameObject);
            return false;
        }
        return true;
    }

    // 生成飞出物
    public void SetPrototype(UFOPrototype ufoPrototype, Skill skill, BaseRole source, BaseRole target, SkillInputLogic.Info inputInfo, Vector3 targerPos)
    {
        // Runs only on the first launch of this GameObject, because pooled objects keep these
        // fields. It finds or adds the collider list, links it back, and caches the optional path
        // setting.
        if (m_ufoColliderList == null)
        {
            m_ufoColliderList = this.gameObject.GetComponent<UFOColliderList>();
            if (m_ufoColliderList == null) m_ufoColliderList = this.gameObject.AddComponent<UFOColliderList>();
            if (m_ufoColliderList != null) m_ufoColliderList.SetUFO(this);
            m_pathsetting = this.gameObject.GetComponent<UFOPathSetting>();
        }
        if (ufoPrototype.id == ComGMTest.ufoId)
        {
            Debug.LogError(string.Format("飞出物创建 id:{0}", ufoPrototype.id));
        }
        if (ufoPrototype.model == ComGMTest.ufoMod)
        {
            Debug.LogError(string.Format("飞出物模型创建 id:{0} mod:{1} instanceId:{2}", ufoPrototype.id, ufoPrototype.model, gameObject.GetInstanceID()));
        }

        m_debugShowId = ufoPrototype.id; // 调试用。
        m_firstFrame = true;
        m_triggerNextUFO = false;
        // Captured before the moveAngle offset below, so the follow-up projectile gets the launch
        // rotation.
        m_rotation = transform.rotation;
        m_source = source;
        m_target = target;
        m_inputInfo = inputInfo;
        m_skill = skill;
        m_targetPos = targerPos;
        // The offset is applied before OnInit, so the movement object reads the already-offset
        // heading.
        transform.eulerAngles += ufoPrototype.moveAngle;
        if (!InitUfoType(ufoPrototype))
        {
            return;
        }
        // Assigned for both fresh and reused movement objects, because some constructors take no
        // owner.
        m_ufoType.m_ufo = this;
        m_ufoType.OnInit();
        // Faces the movement direction only when parented directly under the effect root and
        // OnInit produced a non-zero m_way.
        if (transform.parent == EffectTriggerManage.GetEffectRoot() && m_ufoType.m_way != Vector3.zero)
        {
            transform.forward = m_ufoType.m_way;
        }
        // modelAngle is either added to the current orientation or replaces it outright.
        if (ufoPrototype.m_relativeRot)
        {
            transform.eulerAngles += ufoPrototype.modelAngle;
        }
        else
        {
            transform.eulerAngles = ufoPrototype.modelAngle;
        }
        
        m_colliderTrigger.Init(m_source, this);
        // Events run for the prototype's lifeTime and share the trigger's touch list, so they see
        // what the collider has touched.
        m_colliderTrigger.m_eventManage.PlayEvents(
            m_source, 
            m_skill, 
            ufoPrototype.lifeTime, 
            null,
            ufoPrototype.m_eventgroundid,
            ufoPrototype.eventprototypes, 
            this.transform, 
            m_colliderTrigger.m_touchTargets,true);
        m_playTime = MainTime.instance.timePass;

        m_sndEffClip = null;
        m_sndEffClip = SndManage.PlaySndTypeEff(m_ufoPrototype.id, SndManage.SndType.UFO, m_source.transform);

        // Cleared on every launch so the guarded teardown in OnDestroy can run again for this
        // reuse.
        m_finish = false;

        // The skill owner's model at launch; Update passes it to IsNeedDestroy each frame.
        m_effectSkillModel = skill.m_role.model;

        if (m_pathsetting != null)
        {
            UFOPathManage.Init(this, m_pathsetting);
        }

        // Registered last; OnDestroy removes it.
        UFOManage.instance.AddUFO(this);
    }

    // 被销毁，注意此时可能已经被删除，请勿调用parent等方法，
    // 对象池里没这个问题，管理器被销毁时会调用对象池销毁（不是游戏中隐藏），此时可以正常使用。
    void OnDestroy()
    {
        // Teardown order: stop the sound, end the movement object, mark finished, spawn the
        // follow-up, exit collisions, unregister. Returning early during a scene change leaves
        // m_finish unchanged.
        if (m_ufoPrototype.id == ComGMTest.ufoId)
        {
            Debug.LogError(string.Format("飞出物结束 id:{0}", m_ufoPrototype.id));
        }
        if (m_ufoPrototype.model == ComGMTest.ufoMod)
        {
            Debug.LogError(string.Format("飞出物模型结束 id:{0} mod:{1} instanceId:{2}", m_ufoPrototype.id, m_ufoPrototype.model, gameObject.GetInstanceID()));
        }
        if (MainThread.instance == null || MainThread.instance.roomManager.isChangeing) // 切換場景時不執行。
        {
            return;
        }
        if (m_finish)
        {
            return;
        }
        if (m_sndEffClip != null)
        {
            SndManage.StopEffectSnd(m_sndEffClip);
        }
        m_ufoType.OnDestroy();
        m_finish = true;
        PlayNextUFO();
        // 处理碰撞（可能未处理，因为还有延续效果）
        m_colliderTrigger.Exit();
        UFOManage.instance.RemoveUFO(this);
        m_skill = null;
    }

    void OnDisable()
    {
        // Deactivation through SetActive(false) tears down the same way; the m_finish guard turns
        // repeat calls into no-ops.
        OnDestroy(); // 有些物体直接SetActive(false)了
    }

    void OnApplicationQuit()
    {
        // Marking finished on quit makes any later OnDestroy or Update return at once.
        m_finish = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (m_finish)
        {
            return;
        }
        if (m_firstFrame)
        {
            m_firstFrame = false;
            return;
        }
        // Example: launched at timePass 10.0, now 12.5, so 2.5 is passed to IsTimeFinish.
        bool isFinish = m_ufoPrototype.IsTimeFinish(MainTime.instance.timePass - m_playTime);
        bool isSkillEnd = m_ufoPrototype.IsNeedDestroy(m_skill, m_effectSkillModel);
        // All three end conditions are sampled before this frame's movement update.
        bool isFollowEnd = IsFollowNeedDestroy();
        m_colliderTrigger.m_eventManage.Update();
        m_ufoType.OnUpdate();
        // Destruction happens after this frame's OnUpdate; the collider check below still runs
        // during the same call.
        if (m_ufoType.IsDestroy() || isFinish || isSkillEnd || isFollowEnd) // 飞行结束或时间结束。
        {
            OnDestroy();
            ObjectPool.Destroy(this.gameObject);
        }
        // 飞出物关闭collider碰撞组件时，关闭碰撞。（以便隐藏飞出物等效果时不会产生非法的碰撞）
        if (m_collider != null && !m_collider.enabled)
        {
            m_colliderTrigger.Clear();
        }
    }

    bool IsFollowNeedDestroy()
    {
        // True only when the source exists and is dead, the prototype follows a bone, and a bind
        // bone name is set.
        if ((m_source != null) && m_source.isdeath && m_ufoPrototype.m_moveFollowBone && !string.IsNullOrEmpty(m_ufoPrototype.m_bindBone))
        { //绑骨飞行物绑定骨骼，死亡后销毁。
            return true;
        }
        return false;
    }

    // 飞出物碰触到对象
    public void OnTouchRole(BaseRole role)
    {
        m_ufoType.OnTouchRole(role);
    }

    // 播放下一个飞出物
    void PlayNextUFO()
    {
        // Uses the current position but the launch rotation; nothing is spawned when finishUFOId
        // is null.
        if (!m_triggerNextUFO)
        {
            m_triggerNextUFO = true;
            if (m_ufoPrototype.finishUFOId != null)
            {
                UFOEvent ufoEvent = EventManage.s_instance.GetUFOEvent();
                Vector3 pos = transform.position;
                // 添加target，以后没有现成的都要用这个。
                ufoEvent.PlayEvent(m_skill, m_source, m_target, pos, m_rotation, 1f, m_ufoPrototype.finishUFOId);
            }
        }
    }
}
