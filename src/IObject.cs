/*
 * An abstract base for scene objects that holds identity, team, lifecycle state, room spawn data
 * and a resource-load callback. The lifecycle properties all read m_state: isCreate is true once
 * the state leaves Create, afterCreateAndAlive only in Play, and isdeath in Dead or Destroy.
 * InitRoomData runs the room's load callback and can turn a BaseRole toward the battle player.
 * Reset returns the shared fields to their initial values, and pooled subclasses call it before
 * reuse.
 */
using UnityEngine;

public abstract class IObject
{
    public int objid = 0;
    public long dbid = 0;
    public State m_state = State.Create;
    public abstract RolePrototype prototype { get; }
    public enum Team
    {
        Friend = 0,
        Enemy = 1,
        Neutral = 2,     //中立，会攻击冲到最前方的角色
        Neutral_Enemy = 3,  // 中立敌对，会攻击对方阵营角色，但不会被对方角色攻击
        /// <summary>
        /// Foe and Self are aliases with the same values as Enemy and Friend, so they compare equal
        /// to them, and a switch statement cannot list both names of a pair.
        /// </summary>
        Foe = Enemy,
        Self = Friend,
    }

    public enum State
    {
        Create = 0,
        Play = 1,
        Dead = 2,
        Destroy = 3, //完全销毁
        /// <summary>
        /// Idle, Prepare and WaitToBeINPC all equal Create (0), so an object in any of these states
        /// reports isCreate as false.
        /// </summary>
        Idle = Create,
        Prepare = Create,
        WaitToBeINPC = Create,
    }

    protected LoadResEnd LoadEnd = null;
    protected object LoadEndp = null;
    public Room.MonsterData m_roomData = null;

    public Team m_team { get; protected set; }

    public string m_refreshID = null;
    public string Flag = null;
    public bool m_isMe = false;

    public MonsterParam GetRoomParamData()
    {
        if (m_roomData != null)
            return m_roomData.m_paramData;
        return null;
    }

    public bool IsBattle()
    {
        return RolePrototype.IsAddToProgress(prototype);
    }


    /// <summary>
    /// A second call logs an error but still replaces the earlier callback and its parameter.
    /// </summary>
    public void SetLoadEnd(LoadResEnd endfun, object endPara = null)
    {
        if (LoadEnd != null)
        {
            Debuger.LogError("重复设置角色回调函数");
        }
        LoadEnd = endfun;
        LoadEndp = endPara;
    }

    public bool isCreate
    {
        get
        {
            return !(m_state == State.Create);
        }
    }

    public bool afterCreateAndAlive
    {
        get
        {
            return m_state == State.Play;
        }
    }

    public bool isdeath
    {
        get
        {
            return (m_state == State.Dead) || (m_state == State.Destroy);
        }
    }

    public abstract int getHp();
    public abstract int getMaxHp();

    public abstract void DestoryObject();

    public virtual Transform transform
    {
        get
        {
            return null;
        }
    }

    protected virtual void InitRoomData(GameObject go)
    {
        // Nothing happens without a room load callback. The facing step runs only after that
        // callback, and only when go, the battle player and its transform all exist.
        if (m_roomData == null || m_roomData.loadFun == null)
            return;
        m_roomData.loadFun(this, m_roomData.loadFunp);
        if (this is BaseRole)
        {
            // 由于创建的时机可能出现在SetFinish之前，所以临时强制取下一个
            BaseRole battlePlayer = MainThread.instance.roleManager.battlePlayer;
            if (go == null || battlePlayer == null || battlePlayer.transform == null)
                return;

            BaseRole role = (BaseRole)this;
            if (role.IsCanRotate() && m_roomData.isOriLead)		//加入了出生时必须LookAt设置，否则角色面向摄像机
            {
                ObjectHelp.LookAt(go.transform, MainThread.instance.roleManager.battlePlayer.transform.position);
            }
        }
    }

    public delegate void LoadResEnd(IObject role, object p);

    public Vector3 bornPoint = Vector3.zero;
    [System.NonSerialized]
    public float mDelayTime = -1;

    public abstract void SetGroundPosition(Vector3 wroldPos);

    public virtual void Reset()
    {
        objid = 0;
        dbid = 0;
        bornPoint = Vector3.zero;

        m_state = State.Create;

        LoadEnd = null;
        LoadEndp = null;
        m_roomData = null;

        mDelayTime = -1;
        m_refreshID = null;
        Flag = null;
        m_isMe = false;
    }

    public virtual void Free()
    {
    }


}
