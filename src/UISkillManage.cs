/*
 * Holds the battle player's skills in nine UI slots and is the entry point for skill button
 * presses. SetRole fills the slots, and the jineng panel shows them through SetSkill. Slots 0
 * upward hold the role's own skills. Slot 4 holds the team skill, and slot 5 holds the moba heal.
 * Slots 6 to 8 hold the first attack and two extra skills, which are filled only without touch
 * input. PlaySkill reads skillList through the static instance that Start sets, after a series of
 * checks. Most methods return early while that instance is null.
 */
using UnityEngine;
using System;

/// <summary>
/// 战斗技能管理类
/// </summary>
public class UISkillManage : MonoBehaviour
{
    private static UISkillManage instance;

    public static UIGameBattle BattleAgent
    {
        get { return MainThread.instance.nguiManager.battleAgent; }
    }

    public static UIGameJiNeng JiNengPanel
    {
        get { return BattleAgent.JiNengPanel; }
    }

    private Skill[] skillList = new Skill[9];

    void Start()
    {
        instance = this;

        SetRole(MainThread.instance.roleManager.battlePlayer);
    }

    public static void SetSkillStage(int setStage)
    {
        //使技能满足条件某个阶段的技能
        //在新手引导时会用到. 因为新手引导需要让主角只能释放某些技能
        if (MainThread.instance.roleManager.battlePlayer == null)
        {
            return;
        }
        //修改角色的技能.
        //修改界面上显示图标.
        BaseRole role = MainThread.instance.roleManager.battlePlayer;
        SkillImplSkill item = role.skillAgent.skillImpl;
        // For each skill, this chooses the lowest level from 1 to 9 whose stage reaches setStage.
        // For example, if levels 1 to 4 have stages 1, 1, 2, 2 and setStage is 2, level 3 is set.
        // If no level reaches setStage, the skill's level is left as it was.
        for (int i = 0; i < item.skills.Length; i++)
        {
            for (int j = 1; j < 10; j++)
            {
                if (SkillLevelEventPrototypeNew.GetSkillStage(item.skills[i].prototypeId, j) >= setStage)
                {
                    role.m_roledata.skillLevelAgent.SetSkillLevel(i, j);
                    break;
                }
            }
        }

        // Called again so the panel shows the levels just changed.
        SetRole(role);
    }

    public static bool IsAllSkillsOnCD()
    {
        if (MainThread.instance.roleManager.battlePlayer == null)
        {
            return false;
        }

        BaseRole role = MainThread.instance.roleManager.battlePlayer;
        SkillImplSkill item = role.skillAgent.skillImpl;
        // Returns false as soon as one skill has both DisableUse and Available true. Skills whose
        // DisableUse is false are not considered. With no matching skill, the result is true.
        for (int i = 0; i < item.skills.Length; i++)
        {
            if (item.skills[i].DisableUse)
            {
                //这个技能冷却好了
                if (item.skills[i].Available)
                {
                    return false;
                }
            }
        }
        return true;
    }

    public static void SetRole(BaseRole role)
    {
        if (instance == null || BattleAgent == null || JiNengPanel == null)
        {
            return;
        }

        // In guild boss levels, and for our own dead role in friend-team levels, the panel is
        // hidden and no slot is filled.
        if (LevelLogicManage.instance.GetLevelType() == MapLevelInfo.LevelType.GuildBoss)
        {
            JiNengPanel.gameObject.SetActive(false);
            return;
        }

        if (LevelLogicManage.instance.GetLevelType() == MapLevelInfo.LevelType.FriendTeam && role.m_isMe && role.isdeath)
        {
            JiNengPanel.gameObject.SetActive(false);
            return;
        }

        MainThread.instance.nguiManager.battleAgent.ChangeInputType(RoleInput.IsTouchInput);
        try
        {
            //清空界面上所有的icon
            for (int i = 0; i < instance.skillList.Length; i++)
            {
                // Every slot is cleared first, so slots this role does not fill show no icon from
                // an earlier role.
                JiNengPanel.SetSkillIcon(i, string.Empty, 0, 0, string.Empty, false);
            }

            //插入4个技能
            for (int i = 0; i < role.skillAgent.skillImpl.skills.Length; i++)
            {
                SetSkill(i, role.skillAgent.skillImpl.skills[i]);
            }

            SetSkill(4, role.skillAgent.extraSkillImpl.m_teamSkillActive);
            if (!RoleInput.IsTouchInput)
            {
                SetSkill(6, role.skillAgent.attackImpl.GetFirstAttack());
                SetSkill(7, role.skillAgent.extraSkillImpl.m_duosanSkill);
                SetSkill(8, role.skillAgent.extraSkillImpl.m_zhongjiSkill);
            }

            if (LevelLogicManage.instance.IsMobaLevel() && role.m_mobaData != null && role.m_mobaData.GetHpRecoverSkill() != null)
            {
                SetSkill(5, role.m_mobaData.GetHpRecoverSkill());
            }

            // Each "skillN" local flag shows the skill guide once and is then cleared, so the
            // guide does not repeat on later calls.
            if (LevelLogicManage.instance.IsBattleLevel())
            {
                for (int i = 0; i < role.skillAgent.skillImpl.skills.Length; i++)
                {
                    string a = "skill" + i;
                    if (LocalDataGlobal.instance.GetBool(a))
                    {
                        LocalDataGlobal.instance.SetBool(a, false);
                        JiNengPanel.SkillGuide(i);
                    }
                }
            }
        }
        catch (System.Exception e)
        {
            Debuger.LogException(e);
        }
    }

    public static void SetSkill(int id, Skill skill, bool isSwitchSkill = false)
    {
        if (instance == null)
        {
            return;
        }
        // Slot ids of nine or more are logged and ignored.
        if (id >= instance.skillList.Length)
        {
            Debuger.LogError("技能icon设置出错 slotid" + id);
            return;
        }
        instance.skillList[id] = skill;
        string skillIcon = string.Empty;
        // An empty slot reports a cooldown of 0 out of 1.
        float skillCdNow = 0, skillCdMax = 1;
        if (skill != null)
        {
            // In guide mode, only slot 7 looks up an icon by level. Other slots use the prototype
            // icon.
            if (!MainThread.instance.roomManager.isYinDaoType || id == 7)
            {
                skillIcon = SkillLevelEventPrototypeNew.GetSkillIconNameForBattle(skill.skillPrototype.id, skill.skillLevel, false);
            }
            if (string.IsNullOrEmpty(skillIcon))
            {
                skillIcon = skill.skillPrototype.icon;
            }
            skillCdNow = skill.CDNeed;
            skillCdMax = skill.CD;
        }
        // Slot 6 always shows a fixed icon, whatever skill it holds.
        if (id == 6)
        {
            skillIcon = "ui_zd_jian1";
        }

        if (JiNengPanel != null)
        {
            JiNengPanel.SetSkillIcon(id, skillIcon, skillCdNow, skillCdMax, skill == null ? string.Empty : skill.prototypeId, isSwitchSkill);
        }
    }

    public static bool PlaySkill(int id)
    {
        if(LevelLogicManage.instance.m_isAutoPlay)
        {
            return false;
        }
        if (instance == null)
        {
            Debuger.LogError("skilluimanage没有初始化 UIPlaySkill");
            return false;
        }
        if (id < 0 || id >= instance.skillList.Length || instance.skillList[id] == null)
        {
            return false;
        }

        // Slot 6 is shown on the panel but is never cast from here.
        if (id == 6)
        {
            return false;
        }
        var skill = instance.skillList[id];
        BaseRole role = skill.m_role;
        if (!role.afterCreateAndAlive)
        {
            return false;
        }

        // The heal slot is refused, with a hint, when hp is already at or above the maximum.
        if (id == 5 && role.getHpMul() >= 1)
        {
            ClientCodeMessage.DefaultHint("moba_hpCantRecoverTips");
            return false;
        }

        //处理多三技能
        if (id == 7 || id == 8)
        {
            if (role.buffAgent.GetBuffType(BuffBaseAgent.Type.NoDoubleSkill) > 0)
            {
                //减速buff会限制释放某些技能
                return false;
            }

            // The two extra slots show an anger hint only when the cost is above the role's mp. A
            // skill that is unavailable for another reason fails silently.
            if (!skill.Available)
            {
                if (skill.skillPrototype.consumeMp > role.m_mp)
                {
                    MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("怒气不够"));
                }
                return false;
            }
            JoyStickController.SetRoleRotate(role);
        }

        // If the controller is in the named state, a null message is sent to it and the press is
        // used up without casting.
        if (role.baseController.controller.GetCurStateName() == "技能准备")
        {
            role.baseController.controller.CtrlSendMsg(null);
            return false;
        }

        if (!role.baseController.CtrlCanSkill())
        {
            return false;
        }
        
        if (skill != null && skill.Available)
        {
            // Some skills need an enemy within their attack distance and angle in front of the
            // role before they are cast.
            if (skill.skillPrototype.m_needCheckPlay)
            {
                if (role.GetClosestAngleEnemy(role.transform.position, role.transform.forward, 0, skill.skillPrototype.attackDistance, (int)skill.skillPrototype.attackAngle) == null)
                {
                    return false;
                }
            }
            bool isSucc = role.skillAgent.ImplEffectSkill(skill);
            if (isSucc && role.m_isMe)
            {
                CheckBattle.instance.PlaySkill(skill);
                GuildSkillConfig tipConfig = GuildSkillConfig.Get(skill.skillPrototype.id, skill.skillPrototype.stage);
                if (tipConfig != null)
                {
                    string tipKey = string.Format("{0}_{1}_{2}", GameData.instance.summoner.name, skill.skillPrototype.id, skill.skillPrototype.stage);
                    // A tipCount of -1 gives shownCount -2, so the tip shows on every cast and is
                    // never counted. Any other count shows the tip that many times for each
                    // summoner name, skill id and stage. For example, a count of 3 shows it on the
                    // first three successful casts.
                    int shownCount = tipConfig.tipCount == -1 ? -2 : PlayerPrefs.GetInt(tipKey, 0);
                    if (shownCount < tipConfig.tipCount)
                    {
                        HudManager.ShowGuideMaskTips(tipConfig.guideId, 1, -1, null, null);
                        if (tipConfig.tipCount != -1)
                        {
                            PlayerPrefs.SetInt(tipKey, shownCount + 1);
                        }
                    }
                }
            }
            return isSucc;
        }
        return false;
    }

    public static Skill MainBattleGetSkill(int id)
    {
        return instance.GetSkillById(id);
    }

    public static bool IsSkillMpEnough(int id)
    {
        var skill = instance.GetSkillById(id);
        if (skill != null)
        {
            return skill.skillPrototype.consumeMp <= skill.m_role.m_mp;
        }
        return false;
    }

    public static bool IsUISkill(Skill s)
    {
        if (s == null || s.m_roleSkillId == -1)
        {
            return false;
        }
        // A skill counts as a UI skill only when the slot named by its m_roleSkillId holds that
        // same skill.
        var a = instance.GetSkillById(s.m_roleSkillId);
        return a == s;
    }

    private Skill GetSkillById(int id)
    {
        // An id past the end of the array returns null instead of throwing.
        if (skillList.Length > id)
        {
            return skillList[id];
        }
        return null;
    }
}
