/*
 * A pressure switch role driven by a state machine. Outside code sets the state and timings
 * through SetParams, which plays the matching animation at once. OnUpdate then moves Opening to
 * Open and Closing to Close in one of two ways: when the model clip ends (no push or release
 * time), or as press progress reaches 1 or 0 while something stands on the touch block. Progress
 * also feeds an energy bar made in SetParams and six FillingObject children whose clips fill, loop
 * or run back. Create takes the role from a pool and Free returns it there, so Reset must restore
 * every field to its start value.
 */
using UnityEngine;

/// <summary>
/// 机关(开关)角色, 有点击后需要蓄力一定时间后，才会自动打开的效果
/// </summary>
public class SwitchRole : BaseRole
{
    public const string OpeningAnim = "dakai";
    public const string OpenedAnim = "dakai_hou";
    public const string ClosedAnim = "guanbi_hou";
    public const string ClosingAnim = "guanbi";

    public const string FillingAnim = "chufa";
    public const string FillingLoopAnim = "zhandoudaiji";
    /// <summary>
    /// 模型上用于蓄力显示进度的对象数量
    /// </summary>
    public const int FillingObjCnt = 6;
    public enum SwitchState
    {
        /// <summary>
        /// 正在关闭
        /// </summary>
        Closing = -1,
        /// <summary>
        /// 已关闭(初始状态)
        /// </summary>
        Close = 0,
        /// <summary>
        /// 已开启
        /// </summary>
        Open = 1,
        /// <summary>
        /// 正在开启
        /// </summary>
        Opening = 2,
        /// <summary>
        /// 非主逻辑下的状态
        /// </summary>
        Null = -2
    }

    /// <summary>
    /// Null keeps the switch out of the main logic: OnUpdate does nothing, and PlaySwithAnim only
    /// shows the closed pose.
    /// </summary>
    public SwitchState m_switchState = SwitchState.Null;
    /// <summary>
    /// 按压到被打开的时间, 单位是秒, 为0表示不需要按压到打开
    /// </summary>
    private float m_pushTime;
    /// <summary>
    /// 按压中松手到被关闭的时间, 单位是秒, 为0表示松手后不会关闭
    /// </summary>
    private float m_releaseTime;
    /// <summary>
    /// 按压中松手后需要等待的时间, 单位是秒
    /// </summary>
    private float m_releaseDelayTime = -1f;
    /// <summary>
    /// 上一帧按压的进度
    /// </summary>
    private float m_lastPushPercent = 0f;
    /// <summary>
    /// 按压的进度, [0f-1f]
    /// </summary>
    private float m_pushPercent = 0f;
    /// <summary>
    /// 按压的时间
    /// </summary>
    private float m_curPushTime = 0f;
    /// <summary>
    /// 按压到打开的状态时的时间
    /// </summary>
    private float m_lastOpenTime = 0f;
    /// <summary>
    /// 按压进度是否有效
    /// </summary>
    private bool m_hasProcess = false;
    /// <summary>
    /// 是否在触发范围内，替代玩家站在触发范围的情况（方便关卡编辑器）
    /// </summary>
    private bool m_hasOnTrigger = false;
    /// <summary>
    /// 模型上用于显示蓄力进度的动画对象
    /// </summary>
    private FillingObject[] m_fillingObjs;
    /// <summary>
    /// 当前模型动画状态
    /// </summary>
    private AnimationState m_animState;
    /// <summary>
    /// Wraps one progress child's Animation: a one-shot fill clip that gives way to a loop once
    /// finished and can be run backwards to empty. The constructor stops any playback and expects
    /// both clips on the child's Animation component.
    /// </summary>
    public class FillingObject
    {
        public GameObject m_fillingObj;
        public Animation m_anim;
        public AnimationState m_state;
        private EffectTriggerManage m_animEffMgr;
        public FillingObject(GameObject go)
        {
            m_fillingObj = go;
            m_animEffMgr = go.GetComponent<EffectTriggerManage>();
            m_anim = go.GetComponent<Animation>();
            m_anim.Stop();
            // 蓄力效果
            m_anim[FillingAnim].wrapMode = WrapMode.Once;
            // 蓄力完成后的循环效果
            m_anim[FillingLoopAnim].wrapMode = WrapMode.Loop;
            // A null state marks the object as never played, which Play uses to start the first
            // fill.
            m_state = null;
        }
        public void Play()
        {
            // The first call starts the fill forward. Later calls act only after playback stops. A
            // finished forward fill moves on to the loop, through the effect manager when one
            // exists. A fill that had been reversed restarts forward from time 0.
            if (m_state == null)
            {
                m_state = m_anim[FillingAnim];
                m_state.speed = 1;
                m_anim.Play(FillingAnim);
            }
            else if (!m_anim.isPlaying)
            {
                if (m_state.name == FillingAnim)
                {
                    if (m_state.speed > 0)
                    {
                        m_state = m_anim[FillingLoopAnim];
                        if (m_animEffMgr == null)
                        {
                            m_anim.Play(FillingLoopAnim);
                        }
                        else
                        {
                            m_animEffMgr.PlayAni(FillingLoopAnim, true);
                        }
                    }
                    else
                    {
                        m_state.speed = 1;
                        m_state.time = 0;
                        m_anim.Play(FillingAnim);
                    }
                }
            }
        }
        public void RevertPlay()
        {
            // Acts only while a clip plays. A forward fill turns round at its current time. The
            // loop is replaced by the fill clip played backwards from its end. A stopped object
            // stays as it is.
            if (m_anim.isPlaying)
            {
                if (m_state.name == FillingAnim)
                {
                    if (m_state.speed > 0)
                    {
                        m_state.speed = -1;
                    }
                }
                else if (m_state.name == FillingLoopAnim)
                {
                    m_state = m_anim[FillingAnim];
                    m_state.time = m_state.length;
                    m_state.speed = -1;
                    m_anim.Play(FillingAnim);
                }
            }
        }
    }
    /// <summary>
    /// 标记按压开关是否在触发范围内
    /// </summary>
    /// <param name="trigger"></param>
    public void SetOnTrigger(bool trigger)
    {
        this.m_hasOnTrigger = trigger;
    }
    public bool IsOnTrigger
    {
        get
        {
            // && binds tighter than ||, so the flag alone is enough; otherwise the collider
            // message must exist and report a player.
            return this.m_hasOnTrigger || this.baseController.colliderTriggerMsg != null && 
                    this.baseController.colliderTriggerMsg.HasPlayer;
        }
    }
    /// <summary>
    /// 获取蓄力百分比
    /// </summary>
    /// <returns></returns>
    public float GetEnergyPercent()
    {
        // Without a push time the stored progress is 1, but this still reports 0.
        if (this.m_pushTime > 0)
        {
            return this.m_pushPercent;
        }
        return 0;
    }
    /// <summary>
    /// 设置自动开启、关闭的总时间
    /// </summary>
    /// <param name="state"></param>
    /// <param name="pushTime"></param>
    /// <param name="releaseTime"></param>
    /// <param name="releaseDelayTime"></param>
    /// <param name="isOnTrigger"></param>
    public void SetParams(int state, float pushTime, float releaseTime, float releaseDelayTime, bool isOnTrigger = false)
    {
        // Passing the current state returns at once, leaving the trigger flag and all timings as
        // they were.
        if (state == (int)m_switchState)
        {
            return;
        }
        else
        {
            m_switchState = (SwitchState)state;

            // 设置状态后, 需要立即刷新动画
            PlaySwithAnim();
        }

        this.SetOnTrigger(isOnTrigger);

        this.m_curPushTime = 0;
        this.m_lastOpenTime = 0;
        this.m_pushTime = pushTime;
        // A push time above 0 turns on timed progress, starting full for Open and empty for any
        // other state. Without one, progress stays at 1 and no energy bar is created.
        if (this.m_pushTime > 0)
        {
            this.m_hasProcess = true;
            if (this.m_switchState == SwitchState.Open)
            {
                this.m_pushPercent = 1;
                this.m_lastPushPercent = 1;
            }
            else
            {
                this.m_pushPercent = 0;
                this.m_lastPushPercent = 0;
            }
        }
        else
        {
            this.m_hasProcess = false;
            this.m_pushPercent = 1;
            this.m_lastPushPercent = 1;
        }

        if (this.m_hasProcess)
        {
            HudManager.CreateEnergyBar(this, this.m_pushPercent);
        }
        this.m_releaseTime = releaseTime;
        this.m_releaseDelayTime = releaseDelayTime;
    }

    /// <summary>
    /// 角色重置时调用
    /// </summary>
    public override void Reset()
    {
        base.Reset();

        // These match the field initializers; releaseDelayTime -1 stops progress from draining and
        // keeps release-only switches from updating the filling display.
        m_switchState = SwitchState.Null;
        m_pushTime = 0;
        m_releaseTime = 0;
        m_releaseDelayTime = -1;

        this.m_lastPushPercent = 0f;
        this.m_pushPercent = 0f;
        this.m_curPushTime = 0f;
        this.m_lastOpenTime = 0f;
        this.m_hasProcess = false;
        this.m_hasOnTrigger = false;
    }

    /// <summary>
    /// 销毁对象并回收到池中
    /// </summary>
    public override void Free()
    {
        base.Free();
        BaseRolePool.Free<SwitchRole>(this);
    }

    /// <summary>
    /// 创对象的函数
    /// </summary>
    /// <param name="prototype"></param>
    /// <param name="pos"></param>
    /// <param name="rot"></param>
    /// <param name="team"></param>
    /// <returns></returns>
    public static SwitchRole Create(RolePrototype prototype, Vector3 pos,
        Vector3 rot, IObject.Team team = IObject.Team.Enemy)
    {
        // Pooled objects may carry old state, so Reset runs before InitNew and CreateObject; the
        // rotation arrives as Euler angles.
        var obj = BaseRolePool.Create<SwitchRole>();
        obj.Reset();
        obj.InitNew();
        obj.SetCanBeTriggerEvent(false);
        obj.CreateObject(prototype, pos, Quaternion.Euler(rot), team);
        return obj;
    }

    protected override void AfterCreateGO()
    {
        // Starts in Null with the closed pose and then looks up the filling children, before the
        // layer and the controller's born/default names are set.
        this.m_switchState = SwitchState.Null;
        this.PlaySwithAnim();
        this.InitFillingObjects();

        transform.gameObject.layer = ComLayer.GetLayer("noCollierRole");
        this.baseController.controller.SetBornAndDefaultCtrl("被动陷阱", "出生");
        baseController.gameObject.AddComponent<FootprintComponent4>();
    }

    public override void OnUpdate()
    {
        // Without a trigger message from the touch block, which exists only when it has a
        // Collider, the switch never advances.
        if (this.m_switchState == SwitchState.Null || this.baseController.colliderTriggerMsg == null)
        {
            return;
        }
        // With neither a push nor a release time, the switch only follows animations. Opening and
        // Closing settle once the model clip has no state or is no longer enabled, and the settled
        // clip is then played.
        if (this.m_pushTime <= 0 && this.m_releaseTime <= 0)
        {
            switch (this.m_switchState)
            {
                case SwitchState.Closing:
                    if (this.m_animState == null || !this.m_animState.enabled)
                    {
                        this.m_switchState = SwitchState.Close;
                        this.PlaySwithAnim();
                    }
                    break;
                case SwitchState.Opening:
                    if (this.m_animState == null || !this.m_animState.enabled)
                    {
                        this.m_switchState = SwitchState.Open;
                        this.PlaySwithAnim();
                    }
                    break;
                case SwitchState.Close:
                case SwitchState.Open:
                    break;
            }
            return;
        }

        switch (this.m_switchState)
        {
            case SwitchState.Opening:
                {
                    if (this.m_pushTime <= 0)
                    {
                        break;
                    }
                    if (this.IsOnTrigger)
                    {
                        // 踩在按压机关上才会触发打开
                        this.m_curPushTime += MainTime.instance.logicTimeDelta;
                        // Progress is time spent on the switch over pushTime, e.g. pushTime 3
                        // after 1.5 s of standing gives 0.5.
                        this.m_pushPercent = this.m_curPushTime / this.m_pushTime;
                        if (this.m_pushPercent >= 1)
                        {
                            // The counter is set to releaseTime because Closing divides it by
                            // releaseTime, so the countdown there starts at 1; the open time is
                            // stamped as well.
                            this.m_curPushTime = this.m_releaseTime;
                            this.m_pushPercent = 1;
                            this.m_lastOpenTime = MainTime.instance.timePass;
                            this.m_switchState = SwitchState.Open;
                        }
                    }
                    else if (this.m_pushPercent > 0 && m_releaseDelayTime > 0)
                    {
                        // 如果没有踩在按压机关上, 并且当前进度大于0, 则回退进度
                        this.m_curPushTime -= MainTime.instance.logicTimeDelta;
                        // The drain is divided by pushTime, as the fill is, so it runs back down
                        // the same scale.
                        this.m_pushPercent = this.m_curPushTime / this.m_pushTime;
                        // Reaching 0 clamps the counter and clears the open time, while the state
                        // stays Opening.
                        if (this.m_pushPercent <= 0)
                        {
                            this.m_curPushTime = 0;
                            this.m_pushPercent = 0;
                            this.m_lastOpenTime = 0;
                        }
                    }
                }
                break;
            case SwitchState.Closing:
                {
                    if (this.m_releaseTime <= 0)
                    {
                        // 不自动关闭
                        break;
                    }
                    if (this.IsOnTrigger)
                    {
                        // 踩在按压机关上才会触发关闭
                        this.m_curPushTime -= MainTime.instance.logicTimeDelta;
                        // Standing on the switch counts down, e.g. releaseTime 2 with the counter
                        // at 2 gives 0.75 after 0.5 s.
                        this.m_pushPercent = this.m_curPushTime / this.m_releaseTime;
                        if (this.m_pushPercent <= 0)
                        {
                            this.m_curPushTime = 0;
                            this.m_pushPercent = 0;
                            this.m_lastOpenTime = 0;
                            this.m_switchState = SwitchState.Close;
                        }

                    }
                    else if(this.m_pushPercent < 1 && m_releaseDelayTime > 0)
                    {
                        // 如果没有踩在按压机关上并且当前进度未打开, 则回退进度
                        this.m_curPushTime += MainTime.instance.logicTimeDelta;
                        // When the player steps off, progress climbs back toward open, divided by
                        // releaseTime as the countdown is; the state stays Closing.
                        this.m_pushPercent = this.m_curPushTime / this.m_releaseTime;
                        // Clamping at 1 stamps the open time again but leaves the state as
                        // Closing.
                        if (this.m_pushPercent >= 1)
                        {
                            this.m_curPushTime = this.m_releaseTime;
                            this.m_pushPercent = 1;
                            this.m_lastOpenTime = MainTime.instance.timePass;
                        }
                    }
                }
                break;
            case SwitchState.Open:
            case SwitchState.Close:
                break;
        }

        // The filling display updates when there is a push time, or a release time with a delay of
        // 0 or more; any other switch leaves its filling objects untouched.
        if (this.m_pushTime > 0 ||
            (this.m_releaseTime > 0 && this.m_releaseDelayTime >= 0))
        {
            this.UpdateFillingAnim(this.m_pushPercent);
        }
    }

    /// <summary>
    /// Switches never turn, add no hatred when hurt, skip distance checks and show no guide arrow.
    /// </summary>
    public override bool IsCanRotate()
    {
        return false;
    }

    public override bool IsAddHatredWhenHurt()
    {
        return false;
    }

    public override bool IsNeedCheckDistance()
    {
        return false;
    }

    public override bool IsNeedGuideArrow()
    {
        return false;
    }

    private void InitFillingObjects()
    {
        // Children are found by one fixed name ending in 1 to 6. A missing child or Animation
        // leaves m_fillingObjs null, which turns the whole filling display off.
        this.m_fillingObjs = new FillingObject[FillingObjCnt];
        for (int i = 0; i < FillingObjCnt; ++i)
        {
            var child = this.transform.FindChild("mod_chongnengfazhen_shuijin_0" + (i + 1));
            if (child == null)
            {
                // 只要查找对象时失败就不再查找, 以防止状态错乱
                this.m_fillingObjs = null;
                break;
            }
            var anim = child.GetComponent<Animation>();
            if (anim == null)
            {
                this.m_fillingObjs = null;
                break;
            }
            if (this.m_fillingObjs != null)
            {
                this.m_fillingObjs[i] = new FillingObject(child.gameObject);
            }
        }
    }
    /// <summary>
    /// 更新蓄力动画播放
    /// </summary>
    /// <param name="percent"></param>
    private void UpdateFillingAnim(float percent)
    {
        if (this.m_fillingObjs == null)
        {
            return;
        }
        this.m_lastPushPercent = percent;
        // Each sixth of progress fills one more object: percent 0.5 gives 3, so objects 0 to 2
        // fill and 3 to 5 run back; percent 1 gives 6 and fills them all.
        int playIdx = Mathf.FloorToInt(percent * FillingObjCnt);
        for (int i = 0; i < this.m_fillingObjs.Length; ++i)
        {
            if (i < playIdx)
            {
                this.m_fillingObjs[i].Play();
            }
            else
            {
                // 回退动画
                this.m_fillingObjs[i].RevertPlay();
            }
        }
    }

    /// <summary>
    /// 播放开关动画
    /// </summary>
    public void PlaySwithAnim()
    {
        // Null only sets the model pose. Every other state also plays on the controller: Closing
        // holds its last frame, Opening plays once, and Close and Open loop.
        switch (this.m_switchState)
        {
            case SwitchState.Null:
                this.SetModelAnim(ClosedAnim);
                break;
            case SwitchState.Closing:
                this.baseController.AniPlay(ClosingAnim, WrapMode.ClampForever, true);
                this.SetModelAnim(ClosingAnim);
                break;
            case SwitchState.Close:
                this.baseController.AniPlay(ClosedAnim, WrapMode.Loop, true);
                this.SetModelAnim(ClosedAnim);
                break;
            case SwitchState.Opening:
                {
                    // The skill is forced only if its level 1 prototype exists; entering Opening
                    // also moves the switch onto the enemy layer.
                    SkillPrototype skillPrototype = MainThread.instance.skillManager.GetSkillPrototype("guanqia_kaiguan_jitui", 1);
                    if (skillPrototype != null)
                    {
                        this.skillAgent.ForceSkill("guanqia_kaiguan_jitui");
                    }

                    this.transform.gameObject.layer = ComLayer.GetLayer("enemy");

                    this.baseController.AniPlay(OpeningAnim, WrapMode.Default, true);
                    this.SetModelAnim(OpeningAnim);
                }
                break;
            case SwitchState.Open:
                this.baseController.AniPlay(OpenedAnim, WrapMode.Loop, true);
                this.SetModelAnim(OpenedAnim);
                break;
        }
    }

    private void SetModelAnim(string animName)
    {
        Animation modelAnim = null;
        if (this.model != null)
        {
            modelAnim = this.model.GetComponent<Animation>();
            if (modelAnim != null)
            {
                // The state is kept in m_animState for OnUpdate to poll. Only Null calls Play
                // here; the other states are just rewound to time 0 at normal speed.
                modelAnim.playAutomatically = false;
                this.m_animState = modelAnim[animName];
                if (this.m_animState != null)
                {
                    switch (m_switchState)
                    {
                        case SwitchState.Null:
                            modelAnim.Play(animName);
                            this.m_animState.normalizedTime = 0;
                            this.m_animState.speed = 1;
                            break;
                        case SwitchState.Opening:
                        case SwitchState.Closing:
                        case SwitchState.Close:
                        case SwitchState.Open:
                            this.m_animState.normalizedTime = 0;
                            this.m_animState.speed = 1;
                            break;
                    }
                }
                else
                {
                    // A missing clip leaves m_animState null, which OnUpdate treats as an
                    // animation that has ended.
                    Debuger.LogWarning(
                        "机关开关角色类型找不到动画：" + animName +
                        "，角色id：" + this.prototype.id);
                }
            }
        }
    }
}
