/*
 * Plays a role's change-out skill and, when that state ends, hides the role and tells the team's
 * battle logic to bring in the replacement. OnInitState takes the replacement from para[0] and
 * starts the skill, and Update ticks the skill and exits once it stops or if there is none.
 * OnExitState does the switch: it removes temporary buffs, stops the skill, deactivates the
 * GameObject and calls ChangeRole unless the next state is death. Skills, attacks, slave actions
 * and controller switches are refused throughout.
 */
using UnityEngine;

//快速换人退场
public class ChangeRoleExitController : Controller
{
    public const string ST_NAME = "换人退场";

    private Skill m_skill;
    private BaseRole m_toRole;
    /// <summary>
    /// Never read in the shown code.
    /// </summary>
    private bool m_isChange;

    public ChangeRoleExitController()
    {
    }

    public override void OnInitState(string preCtrl, object[] para)
    {
        // The change-out skill comes from the character's extra skill set and may be null, in
        // which case the state ends on the first Update.
        m_skill = baseController.character.skillAgent.extraSkillImpl.m_changeOut;
        // para[0] must be present; it may hold null or a BaseRole.
        m_toRole = (BaseRole)para[0];
        m_isChange = false;

        if (m_skill != null)
        {
            m_skill.Play(baseController.transform.position);
        }
    }

    public override void Update()
    {
        //动作表现

        if (m_skill != null)
        {
            m_skill.Update();

            if (!m_skill.IsPlaying)
            {
                ExitController();
            }
        }
        else
        {
            ExitController();
        }
    }

    public override void OnExitState(string nextCtrl = null)
    {
        //立即替换

        BaseRole c = m_baseController.character;
        // With no replacement and this character still the team's current role, nothing is hidden
        // or cleared.
        if (m_toRole == null && c == c.m_battleTeam.GetCurRole())
            return;

        c.buffAgent.RemoveAllTempBuff(null);

        if (c.transform != null)
        {
            if (m_skill != null)
            {
                m_skill.Stop();
            }

            c.transform.gameObject.SetActive(false);
        }

        // When the role dies during the exit, it is hidden but no replacement is brought in.
        if (nextCtrl != DeadController.ST_NAME)
            ChangeRole();
    }

    public void ChangeRole()
    {
        if (m_toRole == null)
            return;

        m_baseController.character.m_battleTeam.battleLogic.OnChangeRole(m_toRole);
        // Clearing the target makes later calls do nothing, so the replacement is requested at
        // most once.
        m_toRole = null;
    }

    public override bool CanSkill()
    {
        return false;
    }

    public override bool CanSlave()
    {
        return false;
    }

    public override bool CanAttack()
    {
        return false;
    }

    public override bool OnChangeController(string ctrlname, object[] para)
    {
        return false;
    }
}
