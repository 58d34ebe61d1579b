/*
 * Runtime state for one skill a role owns. It turns a SkillPrototype into cooldown, MP and
 * availability checks, animation and sound playback, timed skill events run by a SkillEventHandle,
 * and damage calculation. A cast goes through Play, PlayByTwice or PlayByBuff, each of which calls
 * OnStart to mark the skill as playing. Play also spends MP, starts the animation and events, and
 * raises the stop-type buff counters. Update is then called each frame; OnStop records when the
 * cooldown starts, and Stop tears down the animation, events, input and buff counters. Cooldown is
 * kept only as a stop timestamp compared with MainTime.instance.logicTimePass, so cooldown
 * reductions work by moving that timestamp.
 */
using System.Collections.Generic;
using UnityEngine;
using CE;
using CodeStage.AntiCheat.ObscuredTypes;

public class Skill
{
    /// <summary>
    /// Runs this skill's event list: PlayEvents, Update and StopEvents all go through it, and in
    /// Play a triggering skill's handle supplies its finished events.
    /// </summary>
    private SkillEventHandle m_eventManage = new SkillEventHandle();
    public SkillInputLogic m_input = new SkillInputLogic();
    /// <summary>
    /// May be null; most members read it without a null check.
    /// </summary>
    public SkillPrototype skillPrototype;
    /// <summary>
    /// Taken from the prototype in the constructor; stays null when no prototype is given.
    /// </summary>
    private List<EventPrototype> m_eventprototypes = null;

    //技能附带的模型动画效果
    public AnimationSkillControl m_aniConfig;
    /// <summary>
    /// Null unless both the role's prototype and the skill prototype were present; each use checks
    /// for null first.
    /// </summary>
    public SndSkillDefine.SndInfo m_sndInfo;

    //伤害系数修改,由skillevent 配置清除
    public float m_damageAdjustRate = 0;
    public int m_damageAdjustValue = 0;

    public enum SkillType
    {
        NormalAttack = 0,
        ActiveSkill = 1,
        DuosanSkill = 2,
        ExtraSkill = 3,
    }

    /// <summary>
    /// UI slot index for the skill panel's mask and CD display. SkillImplSkill sets it to the
    /// active-skill array index, team active skills use 4, and it stays -1 until set.
    /// </summary>
    public int m_roleSkillId = -1;

	/// <summary>
	/// 记录从外部传进来的点，用定位类的技能
	/// </summary>
	public Vector3 m_skillPoint = Controller.nullV3;
    
    /// <summary>
    /// Gates the player-facing UI and button sound in Play, PlayByTwice, OnStart, OnStop and
    /// MinusSkillPlayingCD.
    /// </summary>
    public bool m_isUpdateUI = true;

    //主动技能和bi技能分离操作
    public bool m_isActiveSkill
    {
        get
        {
            return m_skillType == Skill.SkillType.ActiveSkill;
        }
    }

    public bool m_isNormalSkill
    {
        get
        {
            return m_skillType == Skill.SkillType.NormalAttack;
        }
    }    

    public BaseRole m_role;
    public Skill.SkillType m_skillType;
    public bool m_isComboSkill = false;
    /// <summary>
    /// Set from outside; Play hands this skill's finished events to its own event run, and Stop
    /// clears it.
    /// </summary>
    public Skill m_triggerSkill = null;
    public bool m_isCanUseTargetPoint = false;

    /// <summary>
    /// Held as an ObscuredInt from the anti-cheat library and read through skillLevel.
    /// </summary>
    private ObscuredInt m_level = 1;
    /// <summary>
    /// The -1000 start values keep a new skill off cooldown, because CDNeed measures the time
    /// elapsed since the stop timestamp.
    /// </summary>
    private float m_startTime = -1000f;
    private float m_stopTime2 = -1000f;
    /// <summary>
    /// AnimationState bound by PlayAnimation. While it is non-null, PlayAnimation returns early;
    /// Clear resets it during Stop.
    /// </summary>
    private AnimationState m_st;
    /// <summary>
    /// True between OnStart and OnStop or Stop; it blocks Available and re-entry into OnStart.
    /// </summary>
    private bool m_isPlaying;
    /// <summary>
    /// Must be true for Available to report the skill usable; the default allows use.
    /// </summary>
    private bool m_disableUse = true;

    /// <summary>
    /// 技能减cd的效果是加速当前CD变成负的，在技能停止时刷亿CD时置为0
    /// </summary>
    private float m_delayMinusCD = 0;
    /// <summary>
    /// Counts Play calls not yet matched by Stop, so the +1 and -1 changes from HandelStopType stay
    /// balanced.
    /// </summary>
    private int m_dandleStopTypeFlg = 0;

    /// <summary>
    /// Set in OnStart when the level asks for effect optimization and the skill point is more than
    /// 20 units from the battle player; PlayAnimation passes its negation to the animation calls.
    /// </summary>
    public bool isNeedOptimizeEffect = false;
    public Skill firstSkill;//能触发连击的第一个技能

    /// <summary>
    /// 技能属性加成
    /// </summary>
    public float elementAttributeDamage = -1f;

    /// <summary>
    /// Usage record whose cnt Play increments. SkillImplSkill and SkillImplExtraSkill assign it
    /// only for roles on the player's team.
    /// </summary>
    public LevelLogicRecord.SkillRecord record = null;
    public bool isMagicDamage = false;

    /// <summary>
    /// Both damage adjustments are parsed once here at level 1, and SetSkillLevel does not
    /// recompute them. The animation config and sound info also need the role's prototype, so a
    /// role without one gets null for both.
    /// </summary>
    public Skill(BaseRole role, SkillPrototype prototype)
    {
        m_role = role;
        this.skillPrototype = prototype;        
        if (role.prototype != null && prototype != null)
        {
            m_aniConfig = new AnimationSkillControl(role, prototype);
            m_sndInfo = SndManage.GetRoleSkillInfo(prototype.id, prototype.stage);               
        }
        if (prototype != null)
        {
            this.m_eventprototypes = skillPrototype.eventprototypes;
        }

        if (prototype != null)
        {
            m_damageAdjustRate = GetDamageAdjustRate(1);
            m_damageAdjustValue = GetDamageAdjustValue(1);
            this.isMagicDamage = prototype.IsMagicDamage;
        }
    }

    public int skillLevel
    {
        get
        {
            return m_level;
        }
    }

    public bool IsPlaying
    {
        get
        {
            return m_isPlaying;
        }
    }

    public string prototypeId
    {
        get
        {
            return skillPrototype.id;
        }
    }

    public bool DisableUse
    {
        get
        {
            return m_disableUse;
        }
        set
        {
            m_disableUse = value;
        }
    }

    /// <summary>
    /// Counts attribute-skill triggers during one cast; OnStart resets it to 0.
    /// </summary>
    private int m_curAttributeSkillTriggerCnt = 0;
    public void AddAttributeSkillTriggerCnt()
    {
        m_curAttributeSkillTriggerCnt++;
    }
    public void ResetAttributeSkillTriggerCnt()
    {
        m_curAttributeSkillTriggerCnt = 0;
    }
    /// <summary>
    /// Returns false with no prototype, when the prototype disallows triggers, or once the count
    /// reaches triggerAttriSkillNum. For example, with a limit of 2, the check after two
    /// AddAttributeSkillTriggerCnt calls returns false.
    /// </summary>
    public bool IsCanTriggerAttributeSkill()
    {
        if (skillPrototype == null || false == skillPrototype.canTriggerAttriSkill)
            return false;
        if (m_curAttributeSkillTriggerCnt >= skillPrototype.triggerAttriSkillNum)
            return false;
        return true;            
    }

    /// <summary>
    /// A DOUSAN skill is usable whenever the ShieldMP buff type reads exactly 1, which skips the
    /// playing, cooldown and MP checks. Otherwise all four conditions must hold: not playing,
    /// cooldown at 0, prototype consumeMp no more than current MP, and m_disableUse true.
    /// </summary>
    public bool Available
    {
        get
        {
            //受护盾影响技能可放的条件
            if (m_role.buffAgent.GetBuffType(BuffBaseAgent.Type.ShieldMP)==1 && skillPrototype.jinengType == SkillPrototype.SkillType.DOUSAN)
            {
                return true;
            }
            return (!m_isPlaying) && CDNeed == 0 && (skillPrototype.consumeMp <= m_role.m_mp) && m_disableUse;
        }
    }

    public virtual float CD
    {
        get
        {
            // The CDR attribute scales down the base cooldown: cd 10 with CDR 0.2 gives 8, and a
            // CDR of 1 or more gives 0 or less.
            float aa = m_role.m_attriAgent.GetRoleAttribute(RoleAttributeEM.CDR, true);
            float bb = (skillPrototype.cd) * (1 - aa);
            return bb;
        }
    }

    public virtual float CDNeed
    {
        get
        {
            // Remaining cooldown is CD minus the time since m_stopTime, clamped to the range 0 to
            // CD. For example, with CD 8, a stop at 100 and now 103, the result is 5.
            float dd = CD - (MainTime.instance.logicTimePass - m_stopTime);
            if (dd < 0)
            {
                dd = 0;
            }
            else if (dd > CD)
            {
                dd = CD;
            }
            return dd;
        }
        set
        {
            // Back-solves m_stopTime so the getter returns the given value. Setting 3 at time 50
            // with CD 8 stores 45, and the getter then gives 8 - (50 - 45) = 3.
            m_stopTime = value + MainTime.instance.logicTimePass - CD;
        }
    }

    public bool isFinishAllEvents
    {
        get
        {
            return m_eventManage.IsEventFinish();
        }
    }

    /// <summary>
    /// Virtual accessor over m_stopTime2; CDNeed, OnStop and ResetCD all read or write the cooldown
    /// start through it.
    /// </summary>
    public virtual float m_stopTime
    {
        get
        {
            return m_stopTime2;
        }
        set
        {
            m_stopTime2 = value;
        }
    }

    public int timeFrame
    {
        get
        {
            // Converts the current event time to a frame number at 24 frames per second and
            // truncates it, so 0.5 gives 12; Update passes this frame to the animation sound.
            return (int)(m_eventManage.FrameTime * 24);
        }
    }

    public void SetSkillLevel(int level)
    {
        m_level = level;
    }

    /// <summary>
    /// Does nothing while an AnimationState is still bound from the previous cast, which Stop
    /// clears. A missing clip is only logged, and playback still goes ahead with a null state.
    /// </summary>
    public void PlayAnimation()
    {
        if (m_st != null)
        {
            return;
        }

        if (!string.IsNullOrEmpty(skillPrototype.animation) && m_role.baseController.GetAniCtrl().GetAni() != null)
        {
            m_st = m_role.baseController.GetAniCtrl().GetAni()[skillPrototype.animation];

            if (m_st == null)
            {
                Debuger.LogError("技能找不到动作: " + skillPrototype.animation + ", 模型id:" + m_role.prototype.modId);
            }
        }
        else
        {
            m_st = null;
        }


        // Duration skills play with the prototype's durationMode; all other skills play once.
        bool isDuration = skillPrototype.IsDuration();

        if (skillPrototype.useAnimationFade)
        {
            m_role.baseController.AniFade(skillPrototype.animation, isDuration ? skillPrototype.durationMode : WrapMode.Once, !isNeedOptimizeEffect);
        }
        else
        {
            m_role.baseController.AniPlay(skillPrototype.animation, isDuration ? skillPrototype.durationMode : WrapMode.Once, !isNeedOptimizeEffect);
        }

        m_aniConfig.Play(m_st, skillPrototype.animation, isDuration);
    }

    /// <summary>
    /// 技能参数
    /// </summary>
    public void Play(Vector3 param)
    {
        if (record != null)
        {
            record.cnt++;
        }

        if (m_sndInfo != null)
        {
            m_sndInfo.Init();
        }
        //仅播放玩家释放的主动技能
        if (m_role.m_isMe && m_isActiveSkill && m_isUpdateUI)
        {
            CheckBattle.instance.PlaySkill(this);
            if (skillPrototype.m_rangetip.pointType == SkillRangeTip.PointType.NONE)
            {
                SndManage.PlayUISnd(SndManage.UISndType.ui_btn_skill);//播放使用技能声音
            }
        }

        // Stored before OnStart, which uses it for the distance check.
        m_skillPoint = param;

        OnStart();  
        m_role.DecreaseMp(skillPrototype.costMp);
        PlayAnimation();
        // When this skill was triggered by another one, that skill's finished events are passed
        // into this event run.
        List<BaseEvent> finishEvents = null;
        if (m_triggerSkill != null)
        {
            finishEvents = m_triggerSkill.m_eventManage.GetFinishSkillEvent();
        }

        m_eventManage.PlayEvents(m_role, this, skillPrototype.duration, m_st, skillPrototype.m_eventprototypeid, m_eventprototypes, m_role.transform, null, false, finishEvents);

        //计算需要输入的个数
        if (skillPrototype.inputPrototype != null)
        {
            m_input.Init(m_role, this);
        }
               
        SceneEventSet.FireEvent(eSceneEventType.use_skill, new EventArgs(this));
        this.m_role.m_message.SendMessage(RoleMessageDefine.Type.Skill, this);
        
        // Post-increment: a value already above 0 means an earlier Play was not matched by Stop.
        // This is logged, but the buff counters are still raised again.
        if (m_dandleStopTypeFlg++ > 0)
        {
            Debuger.LogError("技能重复调用，没有先stop");
        }
        HandelStopType(1);
    }

    /// <summary>
    /// Starts only the events, anchored on the given transform. There is no MP cost, animation, UI,
    /// record or stop-type buff, so Stop lowers no counters for it.
    /// </summary>
    public void PlayByBuff(Transform effectTrans)
    {
        OnStart();

        m_eventManage.PlayEvents(m_role, this, skillPrototype.duration, m_st, skillPrototype.m_eventprototypeid, m_eventprototypes, effectTrans);
    }

    /// <summary>
    /// 二段技能
    /// </summary>
    /// <param name="skillPoint"></param>
    public void PlayByTwice(Vector3 skillPoint)
    { 
        if (m_sndInfo != null)
        {
            m_sndInfo.Init();
        }
        //仅播放玩家释放的主动技能
        if (m_role.m_isMe && m_isActiveSkill && m_isUpdateUI)
        {
            CheckBattle.instance.PlaySkill(this);
            if (skillPrototype.m_rangetip.pointType == SkillRangeTip.PointType.NONE)
            {
                SndManage.PlayUISnd(SndManage.UISndType.ui_btn_skill);//播放使用技能声音
            }
        }

        m_skillPoint = skillPoint;

        OnStart();

        m_role.DecreaseMp(skillPrototype.costMp);

        SceneEventSet.FireEvent(eSceneEventType.use_skill, new EventArgs(this));
        this.m_role.m_message.SendMessage(RoleMessageDefine.Type.Skill, this);
        m_eventManage.PlayEvents(m_role, this, skillPrototype.duration, null, skillPrototype.m_eventprototypeid, m_eventprototypes, m_role.transform);
        m_eventManage.Update();
    }

    public void Update()
    {
        if (m_sndInfo != null)
        {
            float vol = 1f;
            // In a MOBA level, roles on a battle team other than the player use the configured
            // hero volume instead of full volume.
            if(LevelLogicManage.instance != null && LevelLogicManage.instance.IsMobaLevel()&& m_role != null && m_role.m_battleTeam != null&&!m_role.m_isMe)
            {
                vol = MobaRuleConfig.HeroSoundVolumeFix;
            }          
            m_sndInfo.PlayAniSnd(timeFrame, m_role.transform, vol);
        }

        m_eventManage.Update();

        // The animation rate is left unchanged while the animation is on a pause frame.
        if (!m_role.baseController.GetAniCtrl().IsPauseFrame())
        {
            m_aniConfig.UpdateRate();
        }
    }

    /// <summary>
    /// Ends the cast in any state. It clears m_isPlaying without setting the stop time, so OnStop
    /// must run first for the cooldown to start; after Stop, OnStop only logs and returns. The
    /// stop-type counters are lowered only when Play raised them.
    /// </summary>
    public void Stop()
    {
        if (m_st != null)
        {
            m_role.baseController.GetAniCtrl().Stop();
        }
        m_eventManage.StopEvents();

        m_triggerSkill = null;

        m_isCanUseTargetPoint = false;

        m_isPlaying = false;

        Clear();

        //技能结束后把缓存的停帧设为0
        m_role.baseController.GetAniCtrl().SetPauseTime(0);

        if (m_dandleStopTypeFlg > 0)
        {
            m_dandleStopTypeFlg--;
            HandelStopType(-1);
        }

        //退出技能输入
        if (m_input != null)
        {
            m_input.Exit();
        }
    }

    /// <summary>
    /// 处理技能停止类型
    /// </summary>
    private void HandelStopType(int value)
    {
        int bateValue = 0;
        int jinController = 0;
        int noValue = 0;

        if (skillPrototype.stopType == SkillPrototype.SkillStopType.BaTi)
        {
            bateValue = value;
        }
        else if (skillPrototype.stopType == SkillPrototype.SkillStopType.BaTiNoBuff)
        {
            bateValue = value;
            jinController = value;
        }
        else if (skillPrototype.stopType == SkillPrototype.SkillStopType.Wudi)
        {
            bateValue = value;
            jinController = value;
            noValue = value;
        }

        m_role.buffAgent.ChangeBuffType(BuffBaseAgent.Type.IsBaTi, bateValue);
        m_role.buffAgent.ChangeBuffType(BuffBaseAgent.Type.IsBuffBati, jinController);
        m_role.buffAgent.ChangeBuffType(BuffBaseAgent.Type.NoDamage, noValue);

        //判断是否为SSS团战
        if (MainThread.instance.roleManager.battlePlayer.m_battleTeam.battleLogic.m_battletype != RoleBattleTeam.BattleType.UpAll)
        {
            m_role.buffAgent.ChangeBuffType(BuffBaseAgent.Type.NoSlave,bateValue);
        }
    }

    private void OnStart()
    {
        // A second call while the skill is playing logs and returns without resetting anything.
        if (m_isPlaying)
        {
            Debuger.LogError("技能重复开始");
            return;
        }
        ResetAttributeSkillTriggerCnt();

        isNeedOptimizeEffect = false;
        // The distance is checked only when a skill point was passed in, and the 20-unit threshold
        // is measured from the battle player.
        if (LevelLogicManage.instance.IsNeedOptimizeEffect() && m_skillPoint != Controller.nullV3)
        {
            if (ObjectHelp.GetRoleDistance(m_skillPoint, MainThread.instance.roleManager.battlePlayer.transform.position) > 20)
            {
                isNeedOptimizeEffect = true;
            }
        }

        m_isPlaying = true;
        m_startTime = MainTime.instance.logicTimePass;
        
        if (m_role.m_isMe && m_isActiveSkill && m_isUpdateUI && UISkillManage.IsUISkill(this))
        {
            if (UISkillManage.JiNengPanel != null)
            {
                UISkillManage.JiNengPanel.PlayMask(m_roleSkillId);
            }
        }

        //技能开始前先初始化缓存停帧的时间为0
        m_role.baseController.GetAniCtrl().SetPauseTime(0);
    }

    public void OnStop()
    {
        // Guards against a repeated stop, including one that comes after Stop has already cleared
        // the playing flag.
        if (!m_isPlaying)
        {
            Debuger.LogError("技能重复停止");
            return;
        }
        m_isPlaying = false;

        // A reduction received while the skill was playing is applied by moving the stop time
        // back. With m_delayMinusCD 2 at time 100, 98 is stored, so CDNeed starts at CD - 2.
        m_stopTime = MainTime.instance.logicTimePass - m_delayMinusCD;
        if (m_delayMinusCD != 0)
        {
            m_delayMinusCD = 0;
        }

        // Refreshes the cooldown display only for the player's own UI active skill, and only if
        // the prototype allows the icon to refresh on end.
        if (m_role.m_isMe && m_isActiveSkill && m_isUpdateUI && UISkillManage.IsUISkill(this) && !skillPrototype.noFreshSkillIconOnEnd)
        {
            if (UISkillManage.JiNengPanel != null)
            {
                UISkillManage.JiNengPanel.PlayCD(m_roleSkillId, CDNeed, CD);
            }
        }

        if (m_role.m_isMe && m_isActiveSkill && UISkillManage.IsUISkill(this))
        {
            //技能结束后，判断是否需要发送boss战人物切换请求
            if (UISkillManage.JiNengPanel != null)
            {
                UIGuideCheckFinish.CheckStartBossChangeRole();
			}
        }
    }

    /// <summary>
    /// 计算技能伤害
    /// </summary>
    /// <param name="eventParam"></param>
    /// <param name="target"></param>
    /// <returns></returns>
    public Damage SkillDamage(float eventParam, BaseRole target)
    {
        if (m_role.m_battleTeam != null)
        {
            m_role.m_battleTeam.m_combo.CountCombo();
            if (m_role.buffAgent != null)
            {
                m_role.buffAgent.m_comboTrigerMgr.TryTriggerBuffs(m_role, m_role.m_battleTeam.m_combo.m_comboCnt);
            }

            if (m_role.m_isMe )
            {
                if (MainThread.instance.nguiManager.battleAgent != null)
                {
                    MainThread.instance.nguiManager.battleAgent.SetComBo(m_role.m_battleTeam.m_combo.m_comboCnt);
                }
            }
        }



		Damage damageobj = Damage.DamageCalculate(m_role, isMagicDamage,
			m_damageAdjustValue, m_damageAdjustRate, eventParam, target, this);

		target.m_message.SendMessage(RoleMessageDefine.Type.Hurt, new object[] { target, damageobj.damage });
		m_role.m_message.SendMessage(RoleMessageDefine.Type.Attack, target);
        return damageobj;
    }

    /// <summary>
    /// 获取伤害调整参数
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    private float GetDamageAdjustRate(int level)
    {
        float tt;
        if (!float.TryParse(skillPrototype.damageAdjustRate, out tt))
        {
            Debuger.LogError("伤害修正系数出错 id=" + prototypeId + " level=" + level + " text" + skillPrototype.damageAdjustRate);
        }

        return tt / 10000f;
    }

    /// <summary>
    /// 获取伤害调整参数
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    private int GetDamageAdjustValue(int level)
    {
        int i = 0;
        if (!int.TryParse(skillPrototype.damageAdjustValue, out i))
        {
            Debuger.LogError("伤害修正值出错 id=" + prototypeId + " level=" + level + " text" + skillPrototype.damageAdjustValue);
        }
        return i;
    }

    public List<EventPrototype> GetEvnetPrototype()
    {
        return this.m_eventprototypes;
    }

    public SkillEventHandle TestGetEventHandle()
    {
        return this.m_eventManage;
    }

    /// <summary>
    /// 可以选择技能攻击范围
    /// </summary>
    /// <param name="skill"></param>
    public void SetCanUseTargetPointBySkill(Skill skill)
    {
        if (skill != null && skill.skillPrototype.m_rangetip.pointType == SkillRangeTip.PointType.Target)
        {
            m_isCanUseTargetPoint = true;
        }
        else
        {
            m_isCanUseTargetPoint = false;
        }
    }

    /// <summary>
    /// 硬直触发
    /// </summary>
    public void TriggerIdel()
    {
        if (skillPrototype.idelTime > 0)
        {
            if (Random.Range(0f, 1f) < skillPrototype.idelRate)
            {
                Buff newbuff = MainThread.instance.buffManager.CreateBuff("default_stiff");
                if (newbuff != null)
                {
                    newbuff.SetTimeLen(skillPrototype.idelTime, BuffPrototype.DestroyType.ByTime);
                    m_role.buffAgent.AddBuffTemp(newbuff, null);
                }
            }
        }
    }

    /// <summary>
    /// 重置CD
    /// </summary>
    public void ResetCD()
    {
        m_startTime = -1000f;
        m_stopTime = -1000f;
    }

    /// <summary>
    /// 减cd的效果是加速当前CD变成负的
    /// </summary>
    /// <param name="minus"></param>
    public void MinusSkillPlayingCD(float minus)
    {
        if (m_isPlaying)
        {
            m_delayMinusCD = minus;
            return;
        }

        if (CDNeed > 0)
        {
            CDNeed = Mathf.Max(CDNeed - minus, 0);

            if (m_role.m_isMe && m_isActiveSkill && m_isUpdateUI && UISkillManage.IsUISkill(this))
            {
                if (UISkillManage.JiNengPanel != null)
                {
                    UISkillManage.JiNengPanel.PlayCD(m_roleSkillId, CDNeed, CD);
                }
            }
        }
    }

    /// <summary>
    /// Clearing the state lets the next PlayAnimation look it up again.
    /// </summary>
    private void Clear()
    {
        m_st = null;
    }
}
