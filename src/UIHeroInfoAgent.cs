/*
 * Decides where hero red dots appear. Each check rebuilds the battle roster from the summoner and
 * runs four per-hero tests: equipment, skill, soul chain and stage. CheckMainCityFlagPrompt shows
 * the main city hero flag when any hero passes any test, and CheckTabFlagPrompt sets each tab flag
 * for the hero selected in heroInfoPanel. GetFirstDealHeroIndex picks which hero to open on. Tab
 * flags need InitPanel to have supplied a panel that is active.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIHeroInfoAgent
{
    public enum HeroAttriType
    {
        Equip,
        Skill,
        Soul,
        Stage
    }

    public UIHeroInfoPanel heroInfoPanel;

    public void InitPanel(UIHeroInfoPanel heroInfoPanel)
    {
        this.heroInfoPanel = heroInfoPanel;
    }

    /// <summary>
    /// Built fresh on every call, in battle slot order from 0 to count-1, so it follows the
    /// summoner's current roster.
    /// </summary>
    List<RoleData> GetRoleDataList()
    {
        List<RoleData> dataList = new List<RoleData>();
        for (int i = 0; i < GameData.instance.summoner.GetBattleRoleCnt(); i++)
        {
            dataList.Add(GameData.instance.summoner.GetBattleRoleDataByID(i));
        }

        return dataList;
    }

    public void CheckMainCityFlagPrompt()
    {
        // Short-circuits in the order equip, skill, soul, stage. The first category with any
        // flagged hero decides the result, and the remaining categories are not evaluated.
        if (IsEquipFlagPrompt() || IsSkillFlagPrompt() || IsSoulFlagPrompt() || IsStageFlagPrompt())
        {
            MainThread.instance.nguiManager.mainCityAgent.ShowFlag(SystemManager.SystemEnum.hero);
        }
        else
        {
            MainThread.instance.nguiManager.mainCityAgent.HideFlag(SystemManager.SystemEnum.hero);
        }
    }

    /// <summary>
    /// Walks from the last hero to the first and overwrites index on each match, so the result is
    /// the lowest flagged index. For example, with heroes 1 and 3 flagged it returns 1; with none
    /// flagged it returns 0.
    /// </summary>
    public int GetFirstDealHeroIndex()
    {
        List<RoleData> dataList = GetRoleDataList();
        int index = 0;
        for (int i = dataList.Count - 1; i >= 0; i--)
        {
            RoleData data = dataList[i];
            if (IsOneEquipFlagPrompt(data) || IsOneSkillFlagPrompt(data) || IsOneSoulFlagPrompt(data) || IsOneStageFlagPrompt(data))
            {
                index = i;
            }
        }

        return index;
    }

    /// <summary>
    /// 根据选中英雄的选择来显示相对应的红点
    /// </summary>
    public void CheckTabFlagPrompt()
    {
        SetFlagPrompt(HeroAttriType.Equip);
        SetFlagPrompt(HeroAttriType.Skill);
        SetFlagPrompt(HeroAttriType.Soul);
        SetFlagPrompt(HeroAttriType.Stage);
    }

    public void SetFlagPrompt(HeroAttriType heroAttriType)
    {
        bool isShow = false;
        // Does nothing while the panel is missing or inactive, so the tabs are only updated on a
        // visible panel.
        if (heroInfoPanel == null || heroInfoPanel.gameObject == null || heroInfoPanel.gameObject.activeSelf == false)
        {
            return;
        }
        // nowHeroIndex must be a valid index into the current roster.
        RoleData data = GetRoleDataList()[heroInfoPanel.nowHeroIndex];
        switch (heroAttriType)
        {
            case HeroAttriType.Equip:
                isShow =  IsOneEquipFlagPrompt(data);
                break;
            case HeroAttriType.Skill:
                isShow = IsOneSkillFlagPrompt(data);
                break;
            case HeroAttriType.Soul:
                isShow = IsOneSoulFlagPrompt(data);
                break;
            case HeroAttriType.Stage:
                isShow = IsOneStageFlagPrompt(data);
                break;
            default:
                break;
        }
        if (heroInfoPanel != null)
        {
            heroInfoPanel.SetFlagState(heroAttriType, isShow);
        }
    }

    bool IsEquipFlagPrompt()
    {
        List<RoleData> dataList = GetRoleDataList();
        bool resultBool = false;

        for (int i = 0; i < dataList.Count; i++)//满足一个就可以提前结束
        {
            RoleData data = dataList[i];
            if (IsOneEquipFlagPrompt(data))
            {
                resultBool = true;
                break;
            }
        }
        return resultBool;
    }
    //单次装备红点检测

    bool IsOneEquipFlagPrompt(RoleData roleData)
    {
        // Any one of the six slot checks is enough, and they are evaluated left to right until one
        // passes.
        return (roleData.IsSlotsEquipPutOn() || roleData.IsSlotsEquipChange() || roleData.IsSlotsEquipUpgrade() || roleData.IsSlotsEquipStrong() || roleData.IsSlotsEquipForward() || roleData.IsSlotsEquipAwaken());
    }

    bool IsSkillFlagPrompt()
    {
        List<RoleData> dataList = GetRoleDataList();
        bool resultBool = false;

        for (int i = 0; i < dataList.Count; i++)//满足一个就可以提前结束
        {
            RoleData data = dataList[i];
            if (IsOneSkillFlagPrompt(data))
            {
                resultBool = true;
                break;
            }
        }
        return resultBool;
    }

    bool IsOneSkillFlagPrompt(RoleData roleData)
    {
        return roleData.CanSkillUpgrade();
    }

    public bool IsSoulFlagPrompt()
    {
        List<RoleData> dataList = GetRoleDataList();
        bool resultBool = false;

        for (int i = 0; i < dataList.Count; i++)//满足一个就可以提前结束
        {
            RoleData data = dataList[i];
            if (IsOneSoulFlagPrompt(data))
            {
                resultBool = true;
                break;
            }
        }

        return resultBool;
    }

    bool IsOneSoulFlagPrompt(RoleData roleData)
    {
        // Soul chains are checked against the hero's current stage, so this dot depends on the
        // stage as well as the role id.
        return SoulAgent.hasSoulChainActivatable(roleData.roleid, roleData.stageAgent.m_stage);
    }

    public bool IsStageFlagPrompt()
    {
        List<RoleData> dataList = GetRoleDataList();
        bool resultBool = false;

        for (int i = 0; i < dataList.Count; i++)//满足一个就可以提前结束
        {
            RoleData data = dataList[i];
            if (IsOneStageFlagPrompt(data))
            {
                resultBool = true;
                break;
            }
        }
        return resultBool;
    }

    bool IsOneStageFlagPrompt(RoleData roleData)
    {
        // Either a stage-up tip or a stage-skill-up tip sets the stage dot.
        return roleData.stageAgent.IsNeedStageUpTip() || roleData.stageAgent.IsNeedStageSkillUpTip();
    }
}
