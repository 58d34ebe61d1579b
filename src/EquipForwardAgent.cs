/*
 * Decides whether worn equipment can be forwarded. An equip qualifies only when its quality, level
 * and star all reach the configured minimums and the forward agent on NguiManager also approves.
 * IsSlotsEquipForward returns true at the first worn equip that qualifies, and false when nothing
 * is worn.
 */
using System.Collections.Generic;
/// <summary>
/// 装备投射代理类，注意 NguiManager 中有个同名变量， 该变量用于UI界面调用
/// </summary>
public class EquipForwardAgent
{
    private EquipRoleAgent m_equipAgent;
    public EquipForwardAgent(EquipRoleAgent equipAgent)
    {
        m_equipAgent = equipAgent;
    }

    public bool IsSlotsEquipForward()
    {

        bool result = false;
        Dictionary<int, Equip> slotEquips = m_equipAgent.GetSlotEquips();
        foreach (var slotEquip in slotEquips)
        {
            if (IsEquipCanForward(slotEquip.Value))
            {
                result = true;
                break;
            }
        }
        return result;
    }
    public bool IsEquipCanForward(Equip forwardEquip)
    {
        //判断品质、强化以及等级是否满足投射开启条件
        bool isForwardOpen = false;
        if (ItemQualityLoad.GetQualityIDByItemId(forwardEquip.itemid) >= UIEquipForwardConfigLoad.needMinQuality
        && forwardEquip.level >= UIEquipForwardConfigLoad.needMinLevel
        && forwardEquip.star >= UIEquipForwardConfigLoad.needMinStar)
        {
            isForwardOpen = true;
        }
        //1 最优投射结果不为当前状态
        //2 金币是否足够
        //3 投射石是否足够
        bool isCanForward = MainThread.instance.nguiManager.forwardAgent.IsCanForward(forwardEquip, isForwardOpen);
        return isForwardOpen && isCanForward;
    }

}
