/* 特出系统引导开启条件判断
 * 符合条件，就开启引导
 */
using UnityEngine;
using System.Collections.Generic;

public class UIGuideCheckFinish
{
    /// <summary>
    /// These are guide keys into the configuration and the agent's lists; within this class only
    /// the HP and boss change-role keys are referenced.
    /// </summary>
    public const string GuideNum_ChangeRole = "101";
    public const string GuideNum_DedgeSkill = "102";
    public const string GuideNum_AssembleSkill = "103";
    public const string GuideNum_StarReward = "104";
    public const string GuideNum_ShouChongEnd = "105";
    public const string GuideNum_BattleFail = "106";
    public const string GuideNum_HpTriggerChangeRole = "107";
    public const string GuideNum_MobaBattle = "108";
    public const string GuideNum_ElvesAsk = "109";
    public const string GuideNum_TeamRelease = "110";
    public const string GuideNum_BossChangeRole = "111";
    public const string GuideNum_EquipAwaken = "13003";
    public const string GuideNum_EquipForward = "13005";

    //引导参数判断
    public static bool IsCanStartGuide(string guideNum)
    {
        // Returns false to block a guide whose precondition no longer holds, and guide numbers not
        // listed in the switch always pass. The battle player is read before the switch, so it is
        // fetched even for unlisted numbers.
        BaseRole role = MainThread.instance.roleManager.battlePlayer;
        switch (guideNum)
        {
            //1技能升级引导(技能没学习)
            case "10203":
                // The skill at index 1 must still be at level 0 for this guide to start; 10403
                // checks index 2 the same way, while 12004 requires index 0 at exactly level 1.
                if (role.skillAgent.skillImpl.skills[1].skillLevel != 0)
                {
                    Debuger.LogError("技能已经学习了，不能触发引导：10203");
                    return false;
                }
                break;
            case "10403":
                if (role.skillAgent.skillImpl.skills[2].skillLevel != 0)
                {
                    Debuger.LogError("技能已经学习了，不能触发引导：10403");
                    return false;
                }
                break;
            case "12004":
                if (role.skillAgent.skillImpl.skills[0].skillLevel != 1)
                {
                    Debuger.LogError("技能已经学习了，不能触发引导：12004");
                    return false;
                }
                break;
            case "10701":
                // Blocked once the battle list holds more than one entry.
                if (GameData.instance.summoner.GetBattleList().Count > 1)
                {
                    Debuger.LogError("英雄已上阵，不能触发引导：10701");
                    return false;
                }
                break;
            case "10504":
                Dictionary<int, Equip> equipSlotArray = role.m_roledata.equipAgent.GetSlotEquips();
                Equip equip = null;
                // An equipped trouser slot blocks this guide, and the follow-up search is rerun
                // before returning false, refreshing the queue that GetGuideByCondition drains.
                if (equipSlotArray.TryGetValue((int)Utility.EquipPosition.Trousers, out equip) && equip != null)
                {
                    Debuger.LogError("位置已穿上装备，不能触发引导：10504");
                    //找出已完成但还没触发的
                    NGUIManager.instance.uiGuideAgent.GetAllUnfinishFollowGuides();
                    return false;
                }

                break;
            case "10505":
                Dictionary<int, Equip> equipSlotArray1 = role.m_roledata.equipAgent.GetSlotEquips();
                Equip equip1 = null;
                if (equipSlotArray1.TryGetValue((int)Utility.EquipPosition.Trousers, out equip1) && equip1 != null)
                {
                    // Requires an equipped item whose quality and star map to a strengthen entry
                    // with a non-zero limit. A missing entry, a zero limit or an empty slot each
                    // block the guide and rerun the follow-up search.
                    StrengthenConfig strengthByKey = UIEquipStrengthenConfigLoad.GetStrengthByKey(equip1.prototype.quality, equip1.star);
                    if (strengthByKey == null || strengthByKey.limit == 0)
                    {
                        Debuger.LogError("位置穿上的装备不能强化，不能触发强化引导：10505");
                        //找出已完成但还没触发的
                        NGUIManager.instance.uiGuideAgent.GetAllUnfinishFollowGuides();
                        return false;
                    }
                }
                else
                {
                    Debuger.LogError("位置已穿上没装备，不能触发强化引导：10505");
                    //找出已完成但还没触发的
                    NGUIManager.instance.uiGuideAgent.GetAllUnfinishFollowGuides();
                    return false;
                }

                break;
        }

        return true;
    }

    #region 不在配置里面内嵌进去的引导
    //QTE换人玩家引导，当玩家血量低于50%（优先级大于MOBA了）
    public static bool StartHpTriggerChangeRoleGuide()
    {
        // Runs only in non-hard Duplicate rooms, and only while the guide is neither sent as
        // finished locally nor gone from the unfinished dictionary. Both checks are needed because
        // sending adds the id to the finished list before the server reply removes it from the
        // dictionary.
        Room curRoom = MainThread.instance.roomManager.GetCurrentRoom();

        //副本关卡才显示这个引导
        if (curRoom != null && curRoom.mMapLevelInfo.sceneType == MapLevelInfo.SceneType.Duplicate &&
             !curRoom.mMapLevelInfo.isHard && !NGUIManager.instance.uiGuideAgent.IsHasSendFinishedGuide(GuideNum_HpTriggerChangeRole)
             && IsUnfinishGuide(GuideNum_HpTriggerChangeRole))
        {
            Role role = MainThread.instance.roleManager.battlePlayer;
            //血量低于一半，并且玩家有其他英雄，并且还有可以上阵的兽魂
            if (role.afterCreateAndAlive && role.getHpMul() < 0.5f && role.m_battleTeam.battleLogic.GetRoles().Count > 1
                    && UISlaveManage.IsCanCallSlave(0))
            {
                //玩家战绩通关第8关
                string maxlevel = GameData.instance.summoner.battleRecord.GetCurrentLevelNode(false);
                int level = 0;
                // The record string must parse as an integer of at least 8, so "8" passes while
                // "7" or a non-numeric value fails. Once it passes, the method returns true even
                // if the guide lookup below comes back null.
                if (int.TryParse(maxlevel, out level) && level >= 8)
                {
                    UIGuideInfo guideInfo = NGUIManager.instance.uiGuideAgent.GetUnfinishGuideById(GuideNum_HpTriggerChangeRole);
                    if(guideInfo != null)
                    {
                        // Shows step 1 with GuideChangeRoleNextStep as the callback, then records
                        // the guide as finished at once so the HP check cannot fire it again.
                        HudManager.ShowGuideMaskTips(guideInfo.m_guideId, 1, -1, string.Empty, GuideChangeRoleNextStep);
                        NGUIManager.instance.uiGuideAgent.SendGuideFinishedRecord(GuideNum_HpTriggerChangeRole);
                    }
                    
                    return true;
                }
            }
        }

        return false;
    }

    //QTE换人玩家引导后续剧情,按照策划需求，比较奇葩，剧情分2然后引导换人
    private static void GuideChangeRoleNextStep()
    {
        // Reads from the static configuration rather than the unfinished dictionary, so step 2
        // still shows after the reply has removed the guide from that dictionary.
        UIGuideInfo guideInfo = UIGuideConfig.GetGuideInfo(GuideNum_HpTriggerChangeRole);
        if(guideInfo != null)
        {
            HudManager.ShowGuideMaskTips(guideInfo.m_guideId, 2, -1, string.Empty, null);
        }
    }

    public static void CheckStartBossChangeRole()
    {
        // The summoner level must be above 5; after that the same room and finished checks as the
        // HP guide apply, plus a boss present and every skill on cooldown.
        if(GameData.instance.summoner.level <= 5)
        {
            return;
        }
        Room curRoom = MainThread.instance.roomManager.GetCurrentRoom();

        //副本普通模式才显示这个引导
        if (curRoom != null && curRoom.mMapLevelInfo.sceneType == MapLevelInfo.SceneType.Duplicate &&
             !curRoom.mMapLevelInfo.isHard && !NGUIManager.instance.uiGuideAgent.IsHasSendFinishedGuide(GuideNum_BossChangeRole)
             && IsUnfinishGuide(GuideNum_BossChangeRole))
        {
            bool isBoss = MainThread.instance.roleManager.HasEnemyBoss();
            Role role = MainThread.instance.roleManager.battlePlayer;
            //出现Boss，并且玩家有其他英雄，并且还有可以上阵的兽魂，并且技能都在冷却中
            if (isBoss && role.afterCreateAndAlive && role.m_battleTeam.battleLogic.GetRoles().Count > 1
                    && UISlaveManage.IsCanCallSlave(0) && UISkillManage.IsAllSkillsOnCD())
            {
                UIGuideInfo guideInfo = NGUIManager.instance.uiGuideAgent.GetUnfinishGuideById(GuideNum_BossChangeRole);
                if (guideInfo != null)
                {
                    // Same two-step pattern: step 1 now, step 2 from the callback, and the
                    // finished record sent right away.
                    HudManager.ShowGuideMaskTips(guideInfo.m_guideId, 1, -1, string.Empty, GuideBossChangeRoleNextStep);
                    NGUIManager.instance.uiGuideAgent.SendGuideFinishedRecord(GuideNum_BossChangeRole);
                }
            }
        }
    }

    private static void GuideBossChangeRoleNextStep()
    {
        UIGuideInfo guideInfo = UIGuideConfig.GetGuideInfo(GuideNum_BossChangeRole);
        if (guideInfo != null)
        {
            HudManager.ShowGuideMaskTips(guideInfo.m_guideId, 2, -1, string.Empty, null);
        }
    }
    #endregion

    #region 引导是否已经完成
    public static bool IsUnfinishGuide(string guideNum)
    {
        // True while the guide is still in the agent's unfinished dictionary, which changes only
        // when a server record is applied.
        UIGuideInfo guideInfo = NGUIManager.instance.uiGuideAgent.GetUnfinishGuideById(guideNum);

        if(guideInfo != null)
        {
            return true;
        }

        return false;
    }

    public static bool TryGetUnfinishGuide(string guideNum, out UIGuideInfo guideInfo)
    {
        UIGuideInfo info = NGUIManager.instance.uiGuideAgent.GetUnfinishGuideById(guideNum);

        if (info != null)
        {
            guideInfo = info;
            return true;
        }
        // On false the out value is set to null.
        guideInfo = null;
        return false;
    }
    #endregion
}
