/*
 * Defines the base contract for projectile movement types. The owning UFO sits in m_ufo, and the
 * hooks cover init, per-tick update, the touch callback, the destroy query and cleanup, all empty
 * or false by default. UFOBaseTouchDestroyType adds destruction a set time after the first role
 * touch.
 */
using UnityEngine;

#region UFO更新接口
public abstract class UFOBaseType
{
    public UFO m_ufo;
    public Vector3 m_way;
    public virtual void OnUpdate()
    {
    }
    /// <summary>
    /// 子类的实现里，可用来判断 飞道物是否能删除
    /// </summary>
    /// <returns></returns>
    public virtual bool IsDestroy()
    {
        return false;
    }
    /// <summary>
    /// 碰到角色的回调
    /// </summary>
    /// <param name="role"></param>
    public virtual void OnTouchRole(BaseRole role)
    {
    }
    public virtual void OnInit()
    {
    }
    public virtual void OnDestroy()
    {
    }
    public virtual bool IsObjectPool()
    {
        return false;
    }
}
public class UFOBaseTouchDestroyType : UFOBaseType
{
    //碰撞后多久销毁， -1表示不直接销毁， 0 表示立即销毁
    bool touchRole;
    float m_delayTime;
    float m_touchTime;	//碰撞时间
    public override void OnInit()
    {
        touchRole = false;
        m_delayTime = 0;
        m_touchTime = Time.realtimeSinceStartup;
    }
    public void SetDelayTime(float delayTime)
    {
        m_delayTime = delayTime;
        // Milliseconds become seconds, so 1500 becomes 1.5. The value -1 is kept unchanged as its
        // marker.
        if (m_delayTime != -1)
            m_delayTime /= 1000;
    }
    //检查碰撞后的销毁
    public bool IsDestroyByTouch()
    {
        // With a delay of 0.5 and a touch at 10.0, this returns true from 10.5 on. With -1 it
        // never does.
        if (touchRole && Time.realtimeSinceStartup - m_touchTime >= m_delayTime && m_delayTime != -1)
        {
            return true;
        }
        return false;
    }
    public override void OnTouchRole(BaseRole role)
    {
        // Only the first touch records the time, so later touches do not push destruction back.
        if (!touchRole)
        {
            touchRole = true;
            m_touchTime = Time.realtimeSinceStartup;
        }
    }
}
#endregion
