/*
 * Drives a helper role that trails a master role. SetHelperController must run before the state is
 * entered, since OnInitState subscribes to the master's hurt, attack, move-command and controller
 * messages without a null check. OnExitState removes those subscriptions. The skill message is
 * added at setup and removed in ResetController. In hatred mode the helper fights the role named
 * in the master's hurt or attack messages. In copy mode it repeats the master's skills, moves and
 * facing. Update switches between fast follow, normal follow, fighting and idle based on distance
 * to an offset point.
 */
using System;
using UnityEngine;
using CE;

// 援军逻辑
public class HelperController : Controller
{
    enum enMode
    {
        hart,
        copy,
    }
    public const string ST_NAME = "援军控制";

    private bool isFollowing = false;
    /// <summary>
    /// Beyond followMaxScope the helper hurries with a speed buff; between the two ranges it walks;
    /// inside followMinScope it idles.
    /// </summary>
    private float followMaxScope = 20;
    private float followMinScope = 6;
    private float m_offsetDis;
    private float m_offsetAngle;
    private enMode m_mode = enMode.hart;
    private CE.Connection<int> m_con;

    private BaseRole m_role;
    private BaseRole m_master;
    private float buffTimeSpace;

    public HelperController()
    {

    }

    // 设置援军的控制对象 
    public void SetHelperController(BaseRole role, BaseRole master, float offsetDis = 0, float offsetAngle = 0)
    {
        m_role = role;
        m_master = master;
        m_offsetDis = offsetDis;
        m_offsetAngle = offsetAngle;
        if(m_master != null && m_master.m_message != null)
        { 
            // Registered in both modes; OnTriggerSkill ignores it outside copy mode.
            m_master.m_message.AddMessageCall(RoleMessageDefine.Type.Skill, OnTriggerSkill);
        }
    }

    public void UseCopyMode()
    {
        m_mode = enMode.copy;
    }
    // 设置超出这个范围进入跟随,以及小于这个范围停止跟随
    public void SetFollowRange(float max, float min)
    {
        followMaxScope = max;
        followMinScope = min;
    }

    public override void ResetController(BaseRole role)
    {
        if (m_master != null && m_master.m_message != null)
        {
            m_master.m_message.RemoveMessageCall(RoleMessageDefine.Type.Skill, OnTriggerSkill);
        }
    }

    public override void OnInitState(string preCtrl, object[] para)
    {
        m_master.m_message.AddMessageCall(RoleMessageDefine.Type.Hurt, OnTriggerAttack);
        m_master.m_message.AddMessageCall(RoleMessageDefine.Type.Attack, OnTriggerAttack);
        m_master.m_message.AddMessageCall(RoleMessageDefine.Type.SkillCtrlAdd, OnTriggerSkillCtrlAll);
        m_master.m_message.AddMessageCall(RoleMessageDefine.Type.SetCtrl, OnTriggerSetCtrl);
    }
    private BaseRole GetFollowTarget()
    {
        if (m_master.isdeath && m_master.m_battleTeam != null)
        {
            // After the master dies, the helper follows the battle team's current role instead.
            return m_master.m_battleTeam.GetCurRole();
        }
        return m_master;
    }
    private Vector3 GetFollowPos()
    {
        BaseRole b = GetFollowTarget();
        // A missing transform yields the world origin.
        if (b.transform == null) return Vector3.zero;
        if (this.m_offsetDis == 0)
        {
            return b.transform.position;
        }
        // Offset point example: offsetDis 2 with offsetAngle 90 lies 2 units to the right of the
        // target's facing, because the yaw turns forward toward +X.
        return b.transform.position + Quaternion.Euler(0f, this.m_offsetAngle, 0f) * b.transform.forward * this.m_offsetDis;
    }

    public override void Update()
    {
        BaseRole b = GetFollowTarget();
        if (b.transform == null)
        {
            return;
        }
        float distance = Vector3.Distance(m_role.transform.position, GetFollowPos());
        if (distance > followMaxScope)
        {
            isFollowing = true;
            m_role.m_hartred.ResetHatredList(null);
            FollowPlayer(true);
        }
        else
        {
            isFollowing = false;
            if (m_mode == enMode.hart && m_role.m_hartred.GetTarget() != null)
            {
                    baseController.controller.ForceChangeController("仇恨寻路", null);
            }
            else if (distance > followMinScope)
            {
                FollowPlayer(false);

            }
            else
            {
                // With a minimum range of 1 or less, the helper keeps its current animation until
                // the followed role is idle too.
                if (followMinScope <= 1f && b.baseController.GetAniCtrl().GetCurAniState() != b.baseController.GetAniCtrl().DAIJI)
                {
                    return;
                }

                if (baseController.GetAniCtrl().GetCurAniState() != baseController.GetAniCtrl().DAIJI)
                {
                    baseController.AniPlayDaijiLoop(false);
                }
            }
        }
    }
    public override void OnExitState(string nextCtrl)
    {
        m_master.m_message.RemoveMessageCall(RoleMessageDefine.Type.Hurt, OnTriggerAttack);
        m_master.m_message.RemoveMessageCall(RoleMessageDefine.Type.Attack, OnTriggerAttack);
        m_master.m_message.RemoveMessageCall(RoleMessageDefine.Type.SkillCtrlAdd, OnTriggerSkillCtrlAll);
        m_master.m_message.RemoveMessageCall(RoleMessageDefine.Type.SetCtrl, OnTriggerSetCtrl);
    }

    private void FollowPlayer(bool isAddSpeed)
    {
        if (isAddSpeed)
        {
            
            // The one-second speed buff is renewed at most once a second. A buffTimeSpace of 0
            // marks the first call.
            float count = Time.realtimeSinceStartup - buffTimeSpace;
            if (count > 1 || buffTimeSpace == 0)
            {
                buffTimeSpace = Time.realtimeSinceStartup;
                Buff b = MainThread.instance.buffManager.CreateBuff("helper_speed", null);
                if (b != null)
                {
                    b.SetTimeLen(1, BuffPrototype.DestroyType.ByTime);
                    m_role.buffAgent.AddBuffTemp(b, null);
                }
            }
            
        }
        // The steering result is ignored; the follow is recomputed on each Update.
        RoleMoveControl.CalculateSpeedAddDirection(baseController, GetFollowPos(), true);
    }

    /// <summary>
    /// Shared by hurt and attack messages. In hatred mode, when not catching up and with no current
    /// target, the helper targets paras[0] and forces "仇恨寻路".
    /// </summary>
    private void OnTriggerAttack(object para)
    {
        if (isFollowing || m_mode != enMode.hart || baseController == null)
        {
            return;
        }

        object[] paras = (object[])para;

        if (m_role.m_hartred.GetTarget() != null)
        {
            return;
        }

        BaseRole target = (BaseRole)paras[0];  // 造成损伤的目标
        if (target == null)
        {
            return;
        }

        m_role.m_hartred.ResetHatredList(target);
        baseController.controller.ForceChangeController("仇恨寻路", null);
    }

    private void OnTriggerSkill(object para)
    {
        if (m_mode != enMode.copy || baseController == null)
        {
            return;
        }
        BaseRole b = GetFollowTarget();
        if (b.transform == null) return;
        object[] paras = (object[])para;
        Skill skill = (Skill)paras[0];
        // The helper copies the followed role's facing, then casts the same skill prototype at the
        // master skill's point and stage.
        this.baseController.transform.forward = b.transform.forward;
        SkillBaseAgent skillAgent=this.baseController.character.skillAgent;
        skillAgent.ForceSkillBySkillPoint(skill.prototypeId, skill.m_skillPoint, null, skill.skillPrototype.stage, true, false,null);
    }

    private void OnTriggerSkillCtrlAll(object para)
    {
        if (m_mode != enMode.copy || baseController == null)
        {
            return;
        }
        BaseRole b = GetFollowTarget();
        if (b.transform == null) return;

        // Move commands are copied only while the helper's state is "攻击".
        if (baseController.controller.GetCurStateName() != "攻击")
        {
            return;
        }
        object[] paras = (object[])para;
        string nm = (string)paras[0];
        object[] parapara = (object[])paras[1];
        if (nm != "移动" || parapara == null)
        {
            return;
        }
        Vector3 tempV3 = (Vector3)parapara[0];
        if (this.m_offsetDis != 0f)
        {
            // The point is shifted by the same offset as GetFollowPos, so the helper keeps
            // formation.
            tempV3 += Quaternion.Euler(0f, this.m_offsetAngle, 0f) * b.transform.forward * this.m_offsetDis;
        }
        // The shifted point is written back into the received array, which is then passed to
        // SetController.
        parapara[0] = tempV3;
        baseController.controller.SetController(nm, parapara);
    }

    private void OnTriggerSetCtrl(object para)
    {
        if (m_mode != enMode.copy || baseController == null)
        {
            return;
        }
        BaseRole b = GetFollowTarget();
        if (b.transform == null) return;

        object[] paras = (object[])para;
        String name = (string)paras[0];
        object[] param = (object[])paras[1];
        // Only "前进" is mirrored, by matching the followed role's facing.
        if (name != "前进")
        {
            return;
        }
        this.baseController.transform.forward = b.transform.forward;
    }
}
