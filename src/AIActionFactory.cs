/// <summary>
/// Maps an action prototype's type string to a new action instance and ties it to the role that
/// owns it. An empty type returns null without logging. An unknown type, or a patrol type asked for
/// by a non-Npc role, logs an error and returns null. On success the role, the raw parameter and
/// the prototype are assigned before the return, so the caller still has to call Init, which reads
/// those fields.
/// </summary>
public class AIActionFactory
{
    public static AIActionBase Create(BaseRole role, RoleAIManage.ActionPrototype prototype)
    {
        if (string.IsNullOrEmpty(prototype.m_type))
        {
            return null;
        }
        AIActionBase action = null;
        // Cases match exact type strings; some use a class's TYPE constant and the rest use
        // literals, so either form has to equal the configured data.
        switch (prototype.m_type)
        {
		        case AIActionKeepDistance.TYPE://保持距离
		        action = new AIActionKeepDistance();
            break;
            case AIActionBuff.TYPE://增加状态
			        action = new AIActionBuff();//增加状态
                break;
            case "释放技能"://释放技能
                action = new AIActionSkill();
                break;
            case "头顶冒泡"://头顶冒泡
                action = new AIActionWord();
                break;
            case "转圈"://转圈
                action = new AIActionMoveCircle();
                break;
            case "教学"://教学
                action = new AIActionTeach();
                break;
            case "循环动作"://循环动作
                action = new AIActionLoopAnim();
                break;
            case "设置AI"://设置AI
                action = new AIActionSetAI();
                break;
            case "设置开关"://设置开关
                action = new AIActionSetSwitch();
                break;
            case "移动到指定位置"://移动到指定位置
                action = new AIActionMoveTo();
                break;
            case AIActionLookAt.TYPE://角色朝向目标
                action = new AIActionLookAt();
                break;
            case "播放动作"://播放动作
                action = new AIActionPlayAnim();
                break;
            case AIActionChangeDefAnim.TYPE://修改默认动作
                action = new AIActionChangeDefAnim();
                break;
            case "移到角色放技能"://移动到角色释放技能
                action = new AIActionMoveToSkill();
                break;
            case "设置跟随主人":
                action = new AIActionSetMaster();
                break;
            case "设置仇恨值":
                action = new AIActionSetHart();
                break;
            case AIActionImmuneChangeMat.TYPE:
                action = new AIActionImmuneChangeMat();
                break;
            case "设置是否能被击":
                action = new AIActionSetBeEvent();
                break;
            case "设置是否能转向":
                action = new AIActionSetCanRotate();
                break;
            case "设置是否能攻击":
                action = new AIActionSetCanAttack();
                break;
            case "设置是否能移动":
                action = new AIActionSetCanMove();
                break;
            case "设置对象层":
                action = new AIActionSetLayer();
                break;
            case AIActionKeepDead.TYPE:
                action = new AIActionKeepDead();
                break;
            case "设置打开阴影":
                action = new AIActionSetShadow();
                break;
            case "相对移动":
                action = new AIActionPathMove();
                break;
            case AIActionGuide.TYPE:
                action = new AIActionGuide();
                break;
            case "设置巡逻":
                // Patrol is only built for Npc roles; any other role leaves action null and so
                // also reaches the undefined-action error below.
                if (role is Npc)
                {
                    action = new AIActionPatrol();
                }
                else
                {
                    Debuger.LogError("现在AI行为巡逻只支持杂兵NPC，角色id:" + role.prototype.id);
                }
                break;
        }
        // These fields are set after construction but before Init, because several Init methods
        // read prototype.m_id or m_role.
        if (action != null)
        {
            action.m_role = role;
            action.m_para = prototype.m_para;
            action.prototype = prototype;
            return action;
        }
        Debuger.LogError("没有定义AI行为:" + prototype.m_type);
        return null;
    }
}
