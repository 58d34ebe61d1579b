/// <summary>
/// Decides, while a skill plays, whether a requested controller change may replace or join it. Play
/// records the skill, the controllers and the start time, and ChangeController is then asked for
/// each request. For the player's own role, skill-preparation or attack requests are allowed for
/// stoppable normal skills. Higher-trigger-level skills go to OnTriggerSkill, which turns toward
/// the nearest enemy and forces the attack itself; otherwise interrupt frames decide. Rush,
/// point-target and pathing requests pass through OnAddController and are added alongside the
/// skill. Any other request is refused while the IsBaTi buff count is nonzero. ChangetoMove uses
/// the point saved by OnAddController.
/// </summary>
public class ImplSkillCtrlChange
{
    private SkillController m_skillCtrl;
    private RoleController m_baseController;
    private Skill m_skill;
    float m_playTime;
    UnityEngine.Vector3 m_pointTarget;

    public void Play(SkillController skillCtrl, Skill skill, RoleController basecontroller)
    {
        m_skillCtrl = skillCtrl;
        m_baseController = basecontroller;
        m_skill = skill;
        m_playTime = UnityEngine.Time.realtimeSinceStartup;
        m_pointTarget = Controller.nullV3;
    }

    bool CheckInput(string ctrlname, object[] para)
    {
        if (m_skill == null || m_baseController == null || m_baseController.character==null)
            return false;
        if (m_skill.skillPrototype.inputPrototype != null && ctrlname == "攻击")
        {
            //如果有输入，而且来自多散或者蓄力则不用管
            if ((Skill)para[0] ==m_baseController.character.skillAgent.extraSkillImpl.m_zhongjiSkill
                || (Skill)para[0] == m_baseController.character.skillAgent.extraSkillImpl.m_duosanSkill)
                return false;
        }
        return true;
    }

    public bool ChangeController(string ctrlname, object[] para)
    {
        if (ctrlname == "技能准备" || ctrlname == "攻击")
        {
            if (m_baseController.character.m_isMe)
            {
                Skill skill = (Skill)para[0];
                if (skill == null)
                    return false;
                if (m_skill.m_isNormalSkill && m_skill.skillPrototype.stopType==SkillPrototype.SkillStopType.CanStop)
                {
                    return true;
                }
                else if (skill.skillPrototype.triggerLevel > m_skill.skillPrototype.triggerLevel)
                {
                    return OnTriggerSkill(ctrlname, para);
                    
                }
                else if (m_skillCtrl.IsCanInterruptBeginFrame() || m_skillCtrl.IsCanInterruptEndFrame())
                {
                    return true;
                }
                else if (!m_skill.m_isNormalSkill && m_skillCtrl.IsCanInterruptEndFrameBySkill())
                {
                    return true;
                }
            }
        }
        else if (ctrlname == RushController.ST_NAME || ctrlname == PointTargetController.ST_NAME || ctrlname == "寻路" ||
            ctrlname == "仇恨寻路")
        {
            if (OnAddController(ctrlname, para))
            {

                //发送技能被加进来的状态
                m_baseController.character.m_message.SendMessage(RoleMessageDefine.Type.SkillCtrlAdd, new object[] { ctrlname, para });

                m_baseController.controller.SetAddController(ctrlname, para);

                if (ctrlname != RushController.ST_NAME)
                    m_baseController.controller.SetNextController("null");
            }
        }
        else
        {
            //如果处在霸体状态 不能改变控制器
            BaseRole role = m_baseController.character;
            return role.buffAgent.GetBuffType(BuffBaseAgent.Type.IsBaTi) == 0 ? true : false;
        }
        return false;

    }
    bool OnAddController(string ctrlname, object[] para)
    {
        if (!CheckInput(ctrlname, para))
            return false;

        if (m_skill.skillPrototype.m_moveType == SkillPrototype.MoveType.ROTATE && ctrlname != "前进")//前进暂时放行 ，有位置信息，不然会锁中心
            return false;

        if (ctrlname == "移动")
        {
            if (!DoubleClickSkillCanInput(0.3f))//双击技能用提前放回值
                return false;
            //如果下一个时间主角朝向的点的控制器主角不是技能控制器本身，而是其他技能控制器，则不用设置，此时朝向前方应优先
            if (!NextCtrlIsSkill(m_baseController.controller.GetNextStateName()))
            m_baseController.controller.SetNextController(ctrlname,para);
            if (para!=null) //移步输入
            {
                m_pointTarget = (UnityEngine.Vector3)para[0];
            }
            else
            {
                m_pointTarget = Controller.nullV3;
            }
            return m_skill.skillPrototype.m_moveType == SkillPrototype.MoveType.MOVE;
        }
        return true;
    }

    /// <summary>
    /// 当一个技能时间段可以放多个技能时，检测是否不同的可取消技能
    /// </summary>
    /// <param name="ctrlname"></param>
    /// <param name="para"></param>
    /// <returns></returns>
    bool OnTriggerSkill(string ctrlname, object[] para)
    {
        if (ctrlname == "攻击")
            return true;
        ctrlname = "攻击";
        UnityEngine.Vector3 pos = m_skill.m_skillPoint;
        //找主角身边的敌人,转向攻击目标，使用无限距离，因为切技能攻击主角身边的目标
        BaseRole target = ObjectHelp.GetClosestEnemy(m_baseController.character, false);
        if (target != null && target.transform != null)
        {
            pos = target.transform.position;
            UnityEngine.Quaternion rotation = UnityEngine.Quaternion.LookRotation(new UnityEngine.Vector3(pos.x, m_baseController.character.transform.position.y, pos.z) - m_baseController.character.transform.position);
            m_baseController.character.transform.rotation = rotation;
        }

        //添加控制器的时候设置添加状态
        para = new object[] { para[0], pos };
        m_baseController.controller.ForceChangeController(ctrlname, para);
        return false;
    }

    private bool DoubleClickSkillCanInput(float delaytime)
    {
        if (m_skill == m_baseController.character.skillAgent.extraSkillImpl.m_zhongjiSkill
                || m_skill == m_baseController.character.skillAgent.extraSkillImpl.m_duosanSkill)
        {
            return UnityEngine.Time.realtimeSinceStartup - m_playTime > delaytime;
        }
        return true;
    }

    /// <summary>
    /// 当前有移动输入指令，有攻击指令时是否有打断
    /// </summary>
    /// <returns></returns>
    public bool  ChangetoMove()
    {
        BaseRole baseRole=m_baseController.character;
        if ((!m_skill.IsPlaying) || m_skillCtrl.IsCanInterruptBeginFrame() || m_skillCtrl.IsCanInterruptEndFrame())
        {
            if (RoleInput.IsTouchInput)
            {
                if (m_baseController.controller.GetNextStateName() == PointTargetController.ST_NAME)
                {
                    if (m_skill.m_isNormalSkill)
                    {
                    bool isOnlyRotate;
                    bool canAttack;
                    PointTargetController.GetMoveState(m_baseController.character, m_pointTarget, out isOnlyRotate, out canAttack);
                        m_baseController.character.skillAgent.StopSkill();
                        return !canAttack;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            else
            {
                if (m_skill.m_isNormalSkill && Joystick.instance.IsHolding)
                {
                    m_baseController.character.skillAgent.StopSkill();
                    return true;

                }
            }
        }
        return false;
    }

    /// <summary>
    /// 技能可以加进来的时候是否是否允许
    /// </summary>
    public bool NextCtrlIsSkill(string ctrlname)
    {
        return ctrlname == "技能准备" || ctrlname == "攻击";
    }
}
