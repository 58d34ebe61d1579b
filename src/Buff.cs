/*
 * Base for status effects on a role that end by time or with a skill. Init binds the target and
 * releaser and builds an effect manager from the prototype. Play starts the timing and fires the
 * first effect. Update ends the buff by time or by its skill and fires interval effects. ExitBuff
 * runs the exit hooks and hands the object to BuffManager.buffPool. Subclasses change behaviour
 * only through the protected virtual hooks, which the public methods call in a fixed order.
 * m_state and m_exitFlg keep "finished" (effects told to end) apart from "exited" (returned to the
 * pool).
 */
using UnityEngine;

/// <summary>
/// 状态基类
/// </summary>
public class Buff : NewObject
{
    
    public enum State
    {
        Init, Play, Finish
    }
    //原型
    public BuffPrototype prototype;

    protected string xq;
    protected string effectArg { get { return xq; } }
    public bool isNoStop
    {
        get
        {
            return m_destoyType == BuffPrototype.DestroyType.NoStop;
        }
    }
    //上一次特效
    protected float m_lastEffect;

    //失效时间
    private float m_timeLen;

    /// <summary>
    /// Start time of the current run. It stays -1 until Play stamps it, and ResetEffectTime
    /// restarts the ByTime countdown from now.
    /// </summary>
    protected float m_effectTime = -1;
    public Vector3 m_eventPoint = Vector3.zero;
    //销毁方式
    private BuffPrototype.DestroyType m_destoyType;

    //与状态相关的技能对象 用于与技能绑定的状态
    private Skill m_skill;

    //特效管理器
    private BuffEffectMgr m_effectMgr;

    //匹配成功状态后,法术实体的角色(可能和状态释放者不是同一个角色)
    protected BaseRole m_roleRelease;
    protected BaseRole m_role;

    //状态当前的状态
    protected State m_state;
    private bool m_exitFlg;

    /// <summary>
    /// Stores the raw parameter string and passes it straight to OnCreate, so subclasses parse
    /// their arguments there.
    /// </summary>
    public void SetParam(string para)
    {
        xq = para;
        OnCreate(xq);
    }
    public string GetParam()
    {
        return xq;
    }
    public void PlayBuffEffects()
    {
        if(m_effectMgr != null)
            m_effectMgr.PlayEffects();
    }
    public void StopBuffEffects()
    {
        if (m_effectMgr != null)
            m_effectMgr.RemoveEffects();
    }
    /// <summary>
    /// Resets every per-run field. prototype must already be set, because its effectIDs are read
    /// here. A null roleRelease makes the target its own releaser.
    /// </summary>
    public void Init(BaseRole role,BaseRole roleRelease)
    {
        m_effectTime = -1;
        m_lastEffect = 0;
        m_eventPoint = Vector3.zero;
        m_state = State.Init;
        m_role = role;
        if (roleRelease == null)
        {
            m_roleRelease = role;
        }
        else
        {
            m_roleRelease = roleRelease;
        }
        m_exitFlg = false;
        m_effectMgr = null;
        if (prototype.effectIDs != null)
            m_effectMgr = new BuffEffectMgr(m_role, prototype.effectIDs);
    }
    /// <summary>
    /// Replaces whatever effect manager Init built. It uses m_role, so call it after Init.
    /// </summary>
    public void SetEffectIds(string[] effectids)
    {
        m_effectMgr = new BuffEffectMgr(m_role, effectids);
    }

    public void SetBuffSkill(Skill skill)
    {
        m_skill = skill;
    }

    public Skill GetBuffSkill()
    {
        return m_skill;
    }
    

    //设置时间长度
    public void SetTimeLen(float timeLen, BuffPrototype.DestroyType type)
    {
        m_timeLen = timeLen;
        m_destoyType = type;
    }
    public float GetBuffStartTime()
    {
        return m_effectTime;
    }
    public void ResetEffectTime()
    {
        m_effectTime = MainTime.instance.timePass;
    }
    public float GetTimeLen()
    {
        return m_timeLen;
    }
    //状态开始匹配
    public void Play()
    {
        // The state becomes Play before the hooks run, so OnInit and OnEffect see the running
        // state. The timestamps are taken last, so the first interval tick comes one
        // prototype.interval after Play.
        m_state = State.Play;
        OnInit();
        if (IsEffectOnPlay())
        {
            OnEffect();
        }
        if (!IsShieldBuffEffects())
        {
            PlayBuffEffects();
        }
        m_effectTime = MainTime.instance.timePass;
        m_lastEffect = MainTime.instance.timePass;
    }

    /// <summary>
    /// 状态主逻辑
    /// </summary>
    public void Update()
    {
        //先处理销毁状态
        //计时销毁
        if (m_destoyType == BuffPrototype.DestroyType.ByTime)
        {
            // The buff expires only strictly after its window. If it started at 10 with m_timeLen
            // 5, it finishes on the first Update where timePass exceeds 15.
            if (m_effectTime + m_timeLen < MainTime.instance.timePass)
            {//失效后状态马上销毁参数中的值可以用于状态频率的处理
                FinishBuff();
                return;
            }
        }
        //释放技能间结束
        else if (m_destoyType == BuffPrototype.DestroyType.BySkill)
        {
            Skill skill = GetBuffSkill();
            // A null skill also ends the buff, so a BySkill buff needs SetBuffSkill before its
            // first Update.
            if (skill == null || !skill.IsPlaying)
            {//技能已经结束 状态也结束了
                FinishBuff();
                return;
            }
        }

        // The expiry checks run before this. A buff in Finish keeps returning here every frame
        // until ExitBuff removes it. NoStop buffs leave only through ExitBuff or a subclass
        // calling FinishBuff.
        if (m_state != State.Play)
        {//如果不是play状态,则下面的状态不做处理,会有销毁的状态被加入一次hash的可能性 如果是多次加入,则被销毁多次
            return;
        }
        //间隔生效效果
        if (prototype.interval != 0 && !OnlyEffectOnce() && MainTime.instance.timePass >= m_lastEffect + prototype.interval)
        {
            m_lastEffect = MainTime.instance.timePass;
            OnEffect();
        }

        //update effect
        OnUpdate();
    }
    public State GetState()
    {
        return m_state;
    }
    //状态离开
    public void ExitBuff()
    {
        // FinishBuff, OnExit and effect removal run only on the first exit. DestroyPool runs in
        // both branches and sets m_exitFlg.
        if (!m_exitFlg)
        {
            FinishBuff();
            OnExit();
            if (!IsShieldBuffEffects())
            {
                StopBuffEffects();
            }
           
        }
        else
        {
            Debuger.LogError("状态多次移除");
        }
        DestroyPool();
    }
    public void DestroyPool()
    {
        BuffManager.buffPool.Destroy(this);
        m_exitFlg = true;
    }
    public bool IsDestroy()
    {
        return m_exitFlg;
    }

 
    // 状态已经结束
    protected void FinishBuff()
    {
        // Only marks the state and ends the effects. The pool return and OnExit wait for ExitBuff,
        // so IsDestroy stays false.
        m_state = State.Finish;
        if (!IsShieldBuffEffects())
        {
            if (m_effectMgr != null)
                m_effectMgr.SetAllEffectsToFinished();
        }
    }

    public BaseRole GetRoleRelease()
    {
        return m_roleRelease;
    }

    public virtual void ChangeRoleRelease(BaseRole roleRelease)
    {
        m_roleRelease = roleRelease;
    }
    protected virtual void OnInit()
    {
    }

    //状态是不是可以移除
    public virtual bool IsCanExit()
    {
        return true;
    }

    protected virtual void OnExit()
    {
    }

    protected virtual void OnUpdate()
    {
    }

    protected virtual void OnEffect()
    {
    }

    protected virtual bool IsEffectOnPlay()
    {
        return true;
    }


    protected virtual bool OnlyEffectOnce()
    {
        return true;
    }
    
    protected virtual bool IsShieldBuffEffects()
    {
        return false;
    }



    protected void BuffError(string info)
    {
        Debuger.LogError(string.Format("状态出错 id:{0}.{1}", prototype.id, info));
    }

    
    protected bool IsBuffFinish()
    {
        
        // Reports finished when the target or its transform is gone, when the buff is in Finish,
        // or when the current level is not a battle level.
        if (m_role == null || m_role.transform == null)
        {
            return true;
        }
        if (m_state == State.Finish)
        {
            return true;
        }

        if (!LevelLogicManage.instance.IsBattleLevel())
        {
            return true; 
        }
            
        return false;
    }
    
}
