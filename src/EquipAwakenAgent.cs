/*
 * Answers whether any piece of equipment worn by the owning role should show an awaken prompt. It
 * walks the slot dictionary of EquipRoleAgent and hands each per-equip decision to the awaken
 * agent on NguiManager, stopping at the first true.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 装备觉醒代理类，注意 NguiManager 中有个同名变量， 该变量用于UI界面调用
/// </summary>
public class EquipAwakenAgent
{
    private EquipRoleAgent m_equipAgent;
    public EquipAwakenAgent(EquipRoleAgent equipAgent)
    {
        m_equipAgent = equipAgent;
    }

    /// <summary>
    ///判断是否可以提示进行装备觉醒
    /// </summary>
    public bool IsSlotsEquipAwaken()
    {

        bool result = false;
        Dictionary<int, Equip> slotEquips = m_equipAgent.GetSlotEquips();
        // With no worn equipment the loop does not run and the result is false.
        foreach (var slotEquip in slotEquips)
        {
            if (IsEquipPromptAwaken(slotEquip.Value))
            {
                result = true;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// 判断某个装备是否可以提示进行装备觉醒
    /// </summary>
    public bool IsEquipPromptAwaken(Equip awakenEquip)
    {
        return MainThread.instance.nguiManager.equipAwakenAgent.IsPromptAwaken(awakenEquip);
    }
}
