/*
 * Lets the team's active hero call in its benched teammates for a short fight. effectImpl checks
 * that the target is the battle logic's current role. For every other live teammate that has a
 * passive team skill and a TeamSkillPrototype, it builds a CreateSummonCxt that copies that
 * teammate's prototype, final attributes and fashion, with a 10 second life and the passive skill
 * as its first skill. GetDir picks each summon's facing from the prototype's direction type, and
 * LoadResEnd adds the teammate's wings once the summon's resources load.
 */
using System.Collections.Generic;
using UnityEngine;
public class CallHeroEvent : BaseEvent
{
    public const string NAME = "召唤备战";

    public CallHeroEvent()
    {
    }

    public override bool effectImpl(BaseRole source, BaseRole target, string param, Vector3 point)
    {
        if (target == null || target.m_battleTeam == null || target.m_battleTeam.battleLogic == null)
        {
            Debuger.LogError("对象没有找到，或者没有队伍，不能召唤备战英雄");
            return false;
        }
        BattleLogicBase battleLogic = target.m_battleTeam.battleLogic;
        BaseRole curRole = battleLogic.GetCurRole();
        // Only the hero currently active in the battle logic may use this skill; any other caster
        // logs an error and summons nothing.
        if (curRole != target)
        {
            Debuger.LogError(string.Format("不是激活中的英雄，但是却使用了技能。target:{0} curRole：{1}", target.m_initPrototypeId, curRole.m_initPrototypeId));
            return false;
        }
        List<BaseRole> roles = battleLogic.GetRoles();
        Skill eventSkill = base.GetEventSkill();
        Transform transform = curRole.transform;
        // Counts only the summons actually created, so it alone drives the left-right alternation
        // of offset angles.
        int summonCount = 0;
        foreach (BaseRole current in roles)
        {
            if (current != curRole)
            {
                if (current.afterCreateAndAlive)
                {
                    Skill teamSkillPassive = current.skillAgent.extraSkillImpl.m_teamSkillPassive;
                    if (teamSkillPassive == null)
                    {
                        Debuger.LogError(string.Format("{0}没有被动组合技", current.m_initPrototypeId));
                    }
                    else
                    {
                        TeamSkillPrototype teamSkillPrototype = TeamSkillPrototype.Get(current.m_initPrototypeId);
                        if (teamSkillPrototype != null)
                        {
                            CreateSummonCxt createSummonCxt = new CreateSummonCxt();
                            createSummonCxt.master = curRole;
                            createSummonCxt.prototype = RolePrototype.Get(current.m_initPrototypeId);
                            createSummonCxt.attri = current.m_attriAgent.RoleAttributeFinalClone(true);
                            createSummonCxt.lifeTime = 10f;
                            createSummonCxt.playDeadAni = false;
                            // Born position type 1 uses the skill point when the event has a
                            // skill; any other type, or no skill, uses the active hero's position.
                            if (eventSkill != null && teamSkillPrototype.bornPosType == 1)
                            {
                                createSummonCxt.bornPos = eventSkill.m_skillPoint;
                            }
                            else
                            {
                                createSummonCxt.bornPos = transform.position;
                            }
                            createSummonCxt.offsetBornDis = teamSkillPrototype.offsetDistance;
                            // Offsets alternate sides: summon 0 uses +offsetAngle, summon 1 uses
                            // -offsetAngle and summon 2 uses + again, so with an angle of 30 the
                            // first two stand 30 degrees either side of the hero's forward.
                            createSummonCxt.offsetBornAngle = ((summonCount % 2 == 0) ? teamSkillPrototype.offsetAngle : (-(float)teamSkillPrototype.offsetAngle));
                            // The offset spot is the born position plus the hero's forward, turned
                            // by the angle around the vertical axis and scaled by the offset
                            // distance. Here it only aims GetDir; the context itself keeps the
                            // unturned born position together with the offset fields.
                            Vector3 pos = createSummonCxt.bornPos + Quaternion.Euler(0f, createSummonCxt.offsetBornAngle, 0f) * createSummonCxt.master.transform.forward * createSummonCxt.offsetBornDis;
                            createSummonCxt.dir = this.GetDir(curRole, eventSkill, teamSkillPrototype.bornDirType, pos);
                            if (eventSkill != null)
                            {
                                createSummonCxt.skillPos = eventSkill.m_skillPoint;
                            }
                            createSummonCxt.firstSkill = teamSkillPassive.prototypeId;
                            createSummonCxt.bornType = teamSkillPrototype.bornType;
                            string pyParam = (current.m_roledata != null) ? current.m_roledata.GetCurFashion() : null;
                            Summon summon = new Summon(createSummonCxt, pyParam);
                            // The teammate's role data is handed to LoadResEnd so wings can be
                            // added after loading; it may be null.
                            summon.SetLoadEnd(new IObject.LoadResEnd(this.LoadResEnd), current.m_roledata);
                            summonCount++;
                        }
                    }
                }
            }
        }
        return true;
    }

    private void LoadResEnd(IObject role, object p)
    {
        // Null role data, as for a teammate without role data, means no wings are added.
        RoleData roleData = p as RoleData;
        if (roleData != null)
        {
            WingsManage.AddWings(role.transform.gameObject, roleData, null);
        }
    }

    /// <summary>
    /// Direction type 0 copies the master's rotation; 1 faces the skill point and 2 faces the
    /// closest enemy, both measured from the summon's offset position on the horizontal plane. Any
    /// missing input, zero-length direction or unknown type falls back to the master's rotation.
    /// </summary>
    private Quaternion GetDir(BaseRole master, Skill s, int dirType, Vector3 bornPos)
    {
        Transform transform = master.transform;
        if (dirType == 0)
        {
            return transform.rotation;
        }
        if (dirType == 1)
        {
            if (s == null)
            {
                return transform.rotation;
            }
            Vector3 forward = s.m_skillPoint - bornPos;
            // Flattening removes height so the summon only turns around the vertical axis; a point
            // directly above or below leaves a zero vector, which is handled next.
            forward.y = 0f;
            if (forward == Vector3.zero)
            {
                return transform.rotation;
            }
            return Quaternion.LookRotation(forward);
        }
        else
        {
            if (dirType != 2)
            {
                Debuger.LogError("未知的出生方向类型" + dirType);
                return transform.rotation;
            }
            BaseRole closestEnemy = ObjectHelp.GetClosestEnemy(master, false, -1f, null);
            if (closestEnemy == null || closestEnemy.transform == null)
            {
                return transform.rotation;
            }
            Vector3 forward = closestEnemy.transform.position - bornPos;
            forward.y = 0f;
            if (forward == Vector3.zero)
            {
                return transform.rotation;
            }
            return Quaternion.LookRotation(forward);
        }
    }
}
