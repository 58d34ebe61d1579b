/*
 * An attacking trap that fires its first attack skill at a fixed interval. Create sets the
 * interval from the prototype's first common cooldown, AfterCreateGO picks the skill, and OnUpdate
 * forces that skill each time the interval passes.
 */
using UnityEngine;

public class TrapRole : BaseRole
{
    Skill m_skill = null;
    float m_skillComCDTime;
    float m_lastAttackTime;
    
    public void SetCDTime(float cdTime)
    {
        this.m_lastAttackTime = MainTime.instance.timePass;
        this.m_skillComCDTime = cdTime;
        if (m_skillComCDTime <= 0.01f)
        {
            m_skillComCDTime = 1.0f;
        }
    }
    
    public override void Reset()
    {
        base.Reset();
        m_skill = null;
        m_skillComCDTime = 0;
        m_lastAttackTime = 0;    
    }

    public override void Free()
    {
        base.Free();
        BaseRolePool.Free<TrapRole>(this);
    }

    /// <summary>
    /// 创对象的函数
    /// </summary>
    /// <param name="prototype"></param>
    /// <param name="pos"></param>
    /// <param name="rot"></param>
    /// <param name="team"></param>
    /// <returns></returns>
    public static TrapRole Create(RolePrototype prototype, Vector3 pos, Vector3 rot, IObject.Team team = IObject.Team.Enemy)
    {
        NpcNeedDestroy<TrapRole>.Check(10);

        TrapRole obj = BaseRolePool.Create<TrapRole>();
        obj.Reset();
        obj.InitNew();
        // Set before CreateObject, so the first attack waits one full interval from creation.
        obj.SetCDTime(prototype.m_commonCD[0]);
        
        obj.SetCanBeTriggerEvent(false);

        obj.CreateObject(prototype, pos, Quaternion.Euler(rot), team);

        return obj;
    }

    public override void PoolNeedDestroy()
    {
        NpcNeedDestroy<TrapRole>.Delete(this);
    }

    protected override void AfterCreateGO()
    {
        transform.gameObject.layer = ComLayer.GetLayer("noCollierRole");
        // Without a first attack m_skill stays null, and OnUpdate then does nothing.
        m_skill = this.skillAgent.attackImpl.GetFirstAttack();
        this.baseController.controller.SetBornAndDefaultCtrl("主动陷阱", "主动陷阱");
    }


    public override void OnUpdate()
    {
        if (m_skill == null)
        {
            return;
        }
        // Fires on the first update after the interval has passed, e.g. with cooldown 2 and the
        // last attack at 10, the first frame past 12. The new timestamp is that frame's time, so
        // each interval can run slightly over.
        if (MainTime.instance.timePass > this.m_lastAttackTime + this.m_skillComCDTime)
        {
            this.m_lastAttackTime = MainTime.instance.timePass;
            if (m_skill == null)
            {
                Debuger.LogError("主动陷阱没配置攻击技能，roleid: " + this.prototype.id);
                return;
            }

            this.skillAgent.ForceSkill(m_skill);
        }
    }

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

}
