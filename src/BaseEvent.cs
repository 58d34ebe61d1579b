/*
 * Holds the state of one skill event and decides, for each target passed to effect, whether the
 * event applies to it. Subclasses supply the actual result through effectImpl and adjust the gates
 * through IsTriggerOne, IsDamage and IsDamageIgnoreWudi. Instances are pooled: Init resets the
 * counters and lists before reuse, and FinishEvent marks the event finished and hands it back to
 * EventManage.objpool. A loop event runs until its time range passes and throttles each target by
 * its interval. A non-loop event is marked finished during its first effect call, which still goes
 * on to test and apply to that call's target. Other events read trueTriggerRoleId through
 * m_preTargetEvent and IsMeetTrigger to chain triggers.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


public class BaseEvent :NewObject
{ 
    public EventPrototype prototype;//数据原型
    public bool finish { get; private set; }//是否结束

    public BaseEvent m_preSkillEvent;//判断技能级连触发 仅特定配置
    public BaseEvent m_preTargetEvent;//判断目标级连触发 仅特定配置

    public SkillEventHandle m_eventHandle;//事件句柄
    public Transform m_sourceTransform;

    protected Skill m_skill;//技能
    protected int m_triggerCnt;//已触发次数
    /// <summary>
    /// Start of the current counting window for loop events; once more than m_intervalTime has
    /// passed since it, effect resets m_triggerCnt.
    /// </summary>
    float m_triggerLastTime;
    /// <summary>
    /// Maps a target objid to the time it last passed the throttle check; loop events use it to
    /// keep one target from being hit twice within m_intervalTime.
    /// </summary>
    Dictionary<long,float> triggerRoleId = new Dictionary<long, float>(); //同目标多次触发 intervalTime 目标荣誉已触发列表
    /// <summary>
    /// Ids of targets for which effectImpl returned true, each kept once; other events read it for
    /// target and skill chaining.
    /// </summary>
    List<long> trueTriggerRoleId = new List<long>();
    string m_para;//事件参数
    protected int m_frameTriggerCnt;//该帧内触发次数

    public void Init()
    {
        // Resets only counters, links and lists; prototype, m_para, m_eventHandle and
        // m_sourceTransform keep their values until set again.
        finish = false;
        m_skill = null;
        m_triggerCnt = 0;
        m_frameTriggerCnt = 0;
        m_triggerLastTime = 0f;
        m_preSkillEvent = null;
        m_preTargetEvent = null;
        triggerRoleId.Clear();
        trueTriggerRoleId.Clear();
    }
    public void SetEventSkill(Skill s)
    {
        this.m_skill = s;

    }
    public Skill GetEventSkill()
    { 
        return m_skill;
    }

    public SkillEventHandle GetEventHandle()
    {
        return m_eventHandle;
    }

    public Transform GetTransform()
    {
        if (m_eventHandle != null)
        {
            return m_eventHandle.Tran;
        }

        return null;
    }

    public bool IsMeetTrigger(bool isTrigger)
    {
        // The flag says which state is wanted: true needs at least one applied target, false needs
        // none, so an event with two applied targets meets true and fails false.
        if (isTrigger)
        {
            return trueTriggerRoleId.Count > 0;
        }
        else
        {
            return trueTriggerRoleId.Count == 0;
        }

    }

    //frameMove调用 
    public void FrameEffectInit()
    {
        // Clears only the per-frame count; m_triggerCnt keeps counting across frames.
        m_frameTriggerCnt = 0;
    }

    public void GetEventTargets(BaseRole role, ref List<BaseRole> targets)
    {
        this.prototype.effectShape.GetRoleTargetsByShape(role, prototype.effectTarget, ref targets);
    }

    public void FinishEvent()
    {
        finish = true;
        EventManage.objpool.Destroy(this);
    }

    #region 触发判定
    public void HandelFinish(float timePass)
    { 
        // Same end rule as in effect: a loop event ends once timePass reaches m_timeRange, any
        // other event ends at once.
        if(prototype.IsLoop())
        {
            if (timePass >= prototype.m_timeRange)
            {
                FinishEvent();
            }
        }
        else
        {
            FinishEvent();
        }
    }

    public void effect(BaseRole source, BaseRole target, Vector3 point, float timePass, SkillEventHandle eventHandle = null)
    {
        // The handle is stored before the battle check, so GetTransform reflects the latest call
        // even when that call ends the event.
        this.m_eventHandle = eventHandle;
        if (!LevelLogicManage.instance.IsBattleState())
        {
            FinishEvent();
            return;
        }

        float time = MainTime.instance.timePass;
        // For loop events the caps below apply per interval: with interval 1, a call at time 1.6
        // after a window starting at 0.5 resets the count to 0 and starts a new window at 1.6.
        if (prototype.IsLoop() && time - m_triggerLastTime > prototype.m_intervalTime)
        {
            m_triggerCnt = 0;
            m_triggerLastTime = time;
        }

        //多次触发检测
        if (m_triggerCnt >= prototype.effectShape.maxTriggerTime || (prototype.triggerCount!=-1 && m_triggerCnt>=prototype.triggerCount))
        {
            // Reached when the count hits the shape's maxTriggerTime or the prototype's
            // triggerCount; a triggerCount of -1 skips the second cap, so e.g. triggerCount 3 ends
            // the event on the call after three applications.
            FinishEvent();
            return;
        }
        if (m_para == null)
        {
            // Only logged; the call goes on and passes the null parameter to effectImpl.
            Debuger.LogError("事件参数为空:" + prototype.id);
        }

            #region 事件执行是否结束

        if (prototype.IsLoop())
        {
            if (timePass >= prototype.m_timeRange)
            {
                FinishEvent();
            }
        }
        else
        {
            FinishEvent();
        }

            #endregion 

        //只触发1次
        if (IsTriggerOne() && m_triggerCnt > 0)
        {
            // Subclasses reporting IsTriggerOne stop after their first successful application,
            // loop events included.
            return;
        }

        //不是指定角色
        if (target == null)
        {
            // A missing target is only accepted when the effect targets Self, in which case the
            // source stands in for it.
            if (prototype.effectTarget.type == SkillEffectTarget.Type.Self)
            {
                target = source;
            }
            else
            {
                return;
            }
        }

        //指定目标 先知技能
        if (m_preTargetEvent != null)
        {
            // Target chaining: depending on preTargetEventNeedTrigger, this target must, or must
            // not, already have been applied by the linked event.
            bool ret = m_preTargetEvent.trueTriggerRoleId.Contains(target.objid);
            if (prototype.preTargetEventNeedTrigger)//需要触发
            {
                if (ret == false) return;
            }
            else//需要取消
            {
                if (ret) return;
            }
        }

        //指定技能 前置事件
        if (m_preSkillEvent != null && !m_preSkillEvent.IsMeetTrigger(prototype.preSkillEventNeedTrigger))
        {
            // Skill chaining: the linked event as a whole must have applied to some target, or to
            // none, as preSkillEventNeedTrigger asks.
            return;
        }

        // The target's event-rate gate is skipped for the source itself, for SkillEvent instances
        // and for forced prototypes.
        if (target != source && !(this is SkillEvent) && !target.buffAgent.m_eventRate.IsCanTrigger(prototype, GetEventSkill()) && !prototype.force)
        {
            return;
        }


        // The time is recorded before the rate and immunity checks, so a target rejected by them
        // still waits out the interval. Example: interval 2 and a hit at 5.0; a call at 6.5
        // returns because 5 + 2 >= 6.5, while a call at 7.5 stores 7.5 and goes on.
        if (prototype.IsLoop())
        {
            float temp = 0f;
            if (triggerRoleId.TryGetValue(target.objid, out temp))
            {
                if (temp + prototype.m_intervalTime >= time)
                {
                    return;
                }
                else
                {
                    triggerRoleId[target.objid] = time;
                }
            }
            else
            {
                triggerRoleId.Add(target.objid, time);
            }
        }
        else
        {
            triggerRoleId[target.objid] = time;
        }


        //忽略触发的事件，用于跳过次数限定;
        if (UnityEngine.Random.Range(0f, 1f) >= prototype.rate)
        {
            // The roll skips the target unless it lands below rate, so a rate of 0.3 lets about
            // three calls in ten through.
            return;
        }

        // Normal-attack immunity and control immunity only shield targets other than the source.
        if (source != target)
        {
            //免疫普攻                
            if (m_skill != null && m_skill.m_isNormalSkill && target.buffAgent.GetBuffType(BuffBaseAgent.Type.ImmuneNormalAttack) > 0)
            {
                return;
            }

            //被控制了免疫事件
            if (!target.baseController.CtrlCanBeEvent())
            {
                return;
            }
        }

        //检测目标优先捡选
        if((int)prototype.triggerLevel < target.prototype.m_triggerEventLevel && UnityEngine.Random.Range(0,1f) > prototype.triggerLevelRate)
        {
            // Reached when the target's m_triggerEventLevel is above the prototype's triggerLevel
            // and the roll is above triggerLevelRate, so a higher-level target is only hit with
            // that rate.
            return;
        }

        //霸体免疫事件
        if (target.buffAgent.GetBuffType(BuffBaseAgent.Type.IsBaTi) > 0)
        {
            // Super armour only blocks events from other roles whose define has handelType 1, the
            // skill-event category in EventDefine.
            if (target != source && prototype.eventDefine != null && prototype.eventDefine.handelType == 1)//技能事件
            {
                return;
            }
        }

        //目标是否无敌检测
        if (IsDamage())//是伤害
        {
            // Damage events are stopped by a NoDamage buff unless IsDamageIgnoreWudi; non-damage
            // events never reach props.
            if (target.buffAgent.GetBuffType(BuffBaseAgent.Type.NoDamage) > 0 && IsDamageIgnoreWudi() == false)
            {
                return;
            }
        }
        else if (target.IsProp()) //如果目标是道具，只能被位移，buff影响
        {
            return;
        }

        //目标生效
        bool applied = effectImpl(source, target, m_para, point);
        // Only an applied target is recorded, and only once, so repeated hits on it leave the list
        // unchanged.
        if (applied && !trueTriggerRoleId.Contains(target.objid))
        {
            trueTriggerRoleId.Add(target.objid);
        }
        if (applied)
        {
            // Both counters rise only on successful application; m_frameTriggerCnt is cleared by
            // FrameEffectInit, m_triggerCnt by Init or the interval reset.
            m_frameTriggerCnt++;
            m_triggerCnt++;

            //效率优化 可保留事件 继续作用于下一个
            if (!prototype.IsLoop() && m_triggerCnt >= prototype.effectShape.maxTriggerTime)
            {
                FinishEvent();
                return;
            }
        }
    }

    public virtual bool IsOnlySelf()
    {
        return false;
    }

    //只能处理一次
    public virtual bool IsTriggerOne()
    {
        return false;
    }

    //是否是伤害
    public virtual bool IsDamage()
    {
        return false;
    }

    public virtual bool IsDamageIgnoreWudi()
    {
        return false;
    }

    public virtual bool effectImpl(BaseRole source, BaseRole target, string para, Vector3 point)
    {
        // The base implementation counts every target that passes the gates as applied.
        return true;
    }
    #endregion


    #region proto 属性的处理
    public int frame
    {
        get
        {
            return prototype.frame;
        }
    }

    public void SetParam(string para)
    {
        m_para = para;
    }
    #endregion

    public void LogEventError(string msg = "")
    {
        Debuger.LogError("事件出错 id=" + prototype.id + " " + msg);
    }
}
