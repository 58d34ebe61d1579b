/*
 * Extends the summoner with data held only for the logged-in player: token, energy, battle record
 * and money. It can also add or remove a fixed tutorial hero.
 */
using System.Collections.Generic;

/// <summary>
/// 登陆成功的玩家自己
/// </summary>
public class SummonerDataMe : SummonerData
{
    public const string teachHero = "xs_hero";

    public string s2cTokenUUID;
    public RoleDataEnergy energy = new RoleDataEnergy();
    #region econ
    public BattleRecord battleRecord = new BattleRecord();
    public Money money = new Money();
    #endregion

    public SummonerDataMe()
    {
    }

    public void UnLockHero(string roleid, bool onlyOneSkill)
    {
        RoleData data = new RoleData(this);
        data.SetRoleId(roleid);
        data.skillLevelAgent.skilldata.InitSkillLevel(onlyOneSkill);
        // Adds the new role to the global summoner, not necessarily to this instance.
        GameData.instance.summoner.AddActiveRole(data);
    }

    public void SelectTeachHero()
    {
        try
        {
            var roleData = new RoleData(this);
            roleData.SetRoleId(teachHero);
            // Runs only when a prototype was found. Its first three active skills are set to level
            // 1, and then the role is selected. Adding it a second time throws, and the error is
            // caught and logged.
            if (roleData.m_rolePrototype != null)
            {
                roleDataList.Add(teachHero, roleData);

                var skill = roleData.skillLevelAgent.skilldata;
                var acts = roleData.m_rolePrototype.activeSkills;

                skill.ImplSetSkillLevel(acts[0], 1);
                skill.ImplSetSkillLevel(acts[1], 1);
                skill.ImplSetSkillLevel(acts[2], 1);

                this.SelectRole(teachHero);
            }
        }
        catch (System.Exception ex)
        {
            Debuger.LogException(ex);
        }
    }

    public void RemoveTeachHero()
    {
        // Removes the hero from both the owned roles and the battle list. roleData is left
        // unchanged.
        if (roleDataList.ContainsKey(teachHero))
        {
            roleDataList.Remove(teachHero);
        }

        if (this.chooseRoleList.Contains(teachHero))
        {
            this.chooseRoleList.Remove(teachHero);
        }

    }

    public bool CanStrong()
    {
        // Returns true as soon as any owned battle role reports true. Entries that are not owned
        // are logged by GetRoleData and skipped.
        foreach (var id in chooseRoleList)
        {
            var data = GetRoleData(id);
            if (data == null)
                continue;
            bool res = data.CanStrong();
            if (res)
                return true;
        }
        return false;
    }
}
