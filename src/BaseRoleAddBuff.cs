/*
 * Builds a role's starting buff set in a fixed order: the buff agent is cleared, then the
 * prototype's born buffs are added, then the current room's level buffs, then buffs derived from
 * the role's saved data. InitBuff is the only public entry, and each step adds to what the earlier
 * ones left. The reset has to come first, or buffs from a previous run would stack with the new
 * ones.
 */
using System;
using UnityEngine;

/// <summary>
/// 给BaseRole增加buff
/// </summary>
public class BaseRoleAddBuff
{
    /// <summary>
    /// Any exception is logged and swallowed, so a failure in one step skips the steps after it and
    /// never reaches the caller.
    /// </summary>
    public static void InitBuff(BaseRole role)
    {
        try
        {
            role.buffAgent.Reset();
            //1.增加角色出生buff
            AddBornBuff(role);
            //2.增加Room buff
            AddRoomBuff(role);
            //3.增加系统Buff
            if (role.m_roledata != null && !LevelLogicManage.instance.IsMainCity())
            {
                // System buffs need role data and are never applied in the main city.
                AddSystemBuff(role);
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    /// <summary>
    /// 添加关卡附加buff
    /// </summary>
    /// <param name="role"></param>
    private static void AddRoomBuff(BaseRole role)
    {
        // With no current room, the role gets no room buffs and no level attribute bonus.
        Room room = MainThread.instance.roomManager.GetCurrentRoom();
        if (room == null)
        {
            return;
        }
        // Group -1 applies to every role, and groups 0, 1 and 2 below add to it. For example, a
        // player role whose team is Friend gets groups -1, 0 and 2.
        room.mMapLevelInfo.AddRoomBuffs(-1, role);

        bool isPlayer = role.prototype.category == RoleManager.RoleCategory.ROLE;
        // A role with a master counts as summoned. Like the player, it is left out of the level
        // attribute bonus.
        bool isSummonRole = role.m_master != null;
        if (isPlayer)
        {
            //添加主角buff
            room.mMapLevelInfo.AddRoomBuffs(0, role);
        }

        if (role.m_team == IObject.Team.Enemy)
        {
            //添加敌人buff
            room.mMapLevelInfo.AddRoomBuffs(1, role);
        }
        else if (role.m_team == IObject.Team.Friend)
        {
            //添加友方buff
            room.mMapLevelInfo.AddRoomBuffs(2, role);
        }

        //增加关卡的属性加成
        if (!isPlayer && !isSummonRole)
        {
            ComAttribute levelAttri = Config.instance.GetAttributeCopy(room.mMapLevelInfo.attribute);
            role.m_attriAgent.AddExtraMul(levelAttri);
        }
    }

    /// <summary>
    /// 添加出生buff
    /// </summary>
    /// <param name="role"></param>
    private static void AddBornBuff(BaseRole role)
    {
        RolePrototype p = role.prototype;
        // Each listed name is resolved and created with null as the second argument. An empty list
        // adds nothing.
        foreach (String bornbuff in p.bornbuffs)
        {
            BuffPrototype bp = MainThread.instance.buffManager.GetBuffPrototype(bornbuff);
            Buff buffBase = MainThread.instance.buffManager.Create(bp, null);
            role.buffAgent.AddBuffBattle(buffBase);
        }
    }


    /// <summary>
    /// 处理系统的buff
    /// </summary>
    /// <param name="role"></param>
    private static void AddSystemBuff(BaseRole role)
    {
        // Both accumulators start empty, and every handler below adds into the same pair by ref,
        // so the eight handlers run in this order over shared totals.
        ComAttribute attrMul = new ComAttribute();
        ComAttribute attrAdd = new ComAttribute();

        RoleData roledata = role.m_roledata;
        //处理技能buff加成的属性
        RoleAttributeAgent.HandelSkillBuffs(roledata, ref attrAdd, ref attrMul, false);
        //处理时装buff加成属性
        RoleAttributeAgent.HandelFashionBuffs(roledata, ref attrAdd, ref attrMul, false);
        //处理符文buff加成属性
        RoleAttributeAgent.HandelRuneBuffs(roledata, ref attrAdd, ref attrMul, false);
        //装备附加属性
        RoleAttributeAgent.HandelEquipBuffs(roledata, ref attrAdd, ref attrMul, false);
        //四魂之玉附加属性
        RoleAttributeAgent.HandelSoulChainBuffs(roledata, ref attrAdd, ref attrMul, false);
        //进阶加成
        RoleAttributeAgent.HandelStageBuffs(roledata, ref attrAdd, ref attrMul, false);
        //开服活动称号属性加成
        RoleAttributeAgent.HandelTitleNameBuffs(roledata, ref attrAdd, ref attrMul, false);
        //处理符文链的信息
        RoleAttributeAgent.HandelChainRuneBuffs(roledata, ref attrAdd, ref attrMul, false);
    }
}
