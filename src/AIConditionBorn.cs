/*
 * Holds once the owning role has been born, then removes itself. OnCreate subscribes to m_role's
 * Born message, so m_role must be assigned first. The callback sets a flag that IsMeet returns,
 * and OnMeetAction clears the flag and calls Destroy so the condition fires only once. OnDestroy
 * drops the subscription.
 */
using UnityEngine;
using Csv;

/// <summary>
/// 出生的条件
/// </summary>
public class AIConditionBorn : AIConditionBase
{
    public const string TYPE = "出生";

    private bool isBorn = false;

    public AIConditionBorn()
    {

    }

    /// <summary>
    /// 角色对象出生创建时，注册消息
    /// </summary>
    /// <param name="para"></param>
    /// <returns></returns>
    public override bool OnCreate(string para)
    {
        //监听出生，当角色创建时，TYPE调用的
        m_role.m_message.AddMessageCall(RoleMessageDefine.Type.Born, MessageCall);
        return true;
    }
    /// <summary>
    /// 退出回调移除消息，因为没有必要再监听
    /// </summary>
    public override void OnDestroy()
    {
        // The same method is passed as when subscribing, so this removes that exact delegate.
        m_role.m_message.RemoveMessageCall(RoleMessageDefine.Type.Born, MessageCall);
    }

    //当出生做完调用这个回调IsMeet才会返回true
    private void MessageCall(object para)
    {
        isBorn = true;
    }

    /// <summary>
    /// 角色出生后，判断条件是否满足，调用此函数
    /// </summary>
    /// <param name="target"></param>
    /// <returns></returns>
    public override bool IsMeet(BaseRole target)
    {
        return isBorn;
    }

    /// <summary>
    /// ai是否满足，之前调用IsMeet函数检测，如果满足调用下一步
    /// 当角色出生后，就触发销毁这个条件和对应的行为，移除出生消息回调
    /// </summary>
    public override void OnMeetAction()
    {
        if (isBorn)
        {
            isBorn = false;
            Destroy();
        }
    }
}
