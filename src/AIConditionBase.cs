/*
 * Base class for role AI conditions. Subclasses parse their parameter in OnCreate, report in
 * IsMeet whether they hold and react in OnMeetAction. They may call Destroy to flag themselves for
 * removal through m_impl.
 */
using UnityEngine;

/// <summary>
/// 角色ai触发条件基类
/// </summary>
public class AIConditionBase
{
    public class Impl
    {
        public bool m_destroy = false;//是否销毁
    }

    public RoleAIManage.ConditionPrototype prototype;

    /// <summary>
    /// 拥有的角色
    /// </summary>
    public BaseRole m_role;

    /// <summary>
    /// Holds the destroy flag apart from the condition's own fields.
    /// </summary>
    public AIConditionBase.Impl m_impl = new AIConditionBase.Impl();

    public AIConditionBase()
    {

    }

    /// <summary>
    /// 创建
    /// </summary>
    /// <param name="para"></param>
    public virtual bool OnCreate(string para)
    {
        return true;
    }

    /// <summary>
    /// 销毁
    /// </summary>
    public virtual void OnDestroy()
    {

    }

    /// <summary>
    /// 每一帧调用，代替Update函数
    /// </summary>
    public virtual void OnUpdate()
    {

    }

    public virtual bool IsMeet(BaseRole target)
    {
        // By default a condition always holds.
        return true;
    }

    public virtual void OnMeetAction()
    {
    }

    protected void Destroy()
    {
        // This only raises the flag; OnDestroy is not called here.
        m_impl.m_destroy = true;
    }
}
