/*
 * Decides whether worn equipment can be strengthened, meaning raised in star. It checks the
 * strengthen config row for the equip's quality and star and then compares each configured cost
 * with what the summoner owns. IsSlotsEquipStrong returns true at the first worn equip that
 * passes, and false when nothing is worn.
 */
using System.Collections.Generic;
using UnityEngine;

public class EquipStrengthAgent
{
    private EquipRoleAgent m_equipAgent;
    /// <summary>
    /// Because this is a struct, Init must run on the local copy before it is added; List.Add
    /// stores a copy, and later changes to the local would not reach the list.
    /// </summary>
    private struct costStruct
    {
        public string itemId;
        public int itemNum;

        public void Init(string itemId, int itemNum)
        {
            this.itemId = itemId;
            this.itemNum = itemNum;
        }
    }
    public EquipStrengthAgent(EquipRoleAgent equipAgent)
    {
        m_equipAgent = equipAgent;
    }

    public bool IsSlotsEquipStrong()
    {
        bool result = false;
        Dictionary<int, Equip> slotEquips = m_equipAgent.GetSlotEquips();
        foreach (var slotEquip in slotEquips)
        {
            if (IsEquipCanStrength(slotEquip.Value))
            {
                result = true;
                break;
            }
        }
        return result;
    }

    public bool IsEquipCanStrength(Equip strengthEquip)
    {
        StrengthenConfig strengthConfigInof = UIEquipStrengthenConfigLoad.GetStrengthByKey(strengthEquip.prototype.quality, strengthEquip.star);
        // Strengthening is ruled out when no config row exists, when limit or odd is 0, or when
        // star already equals limit.
        if (strengthConfigInof == null || strengthConfigInof.limit == 0 || strengthConfigInof.odd == 0 || strengthConfigInof.limit == strengthEquip.star)
        {
            return false;
        }

        List<costStruct> costData = new List<costStruct>();
        // Using the equip's own item id here makes the equip-type branch below handle this cost.
        if (strengthConfigInof.costEquip > 0)
        {
            costStruct ob = new costStruct();
            ob.Init(strengthEquip.itemid, strengthConfigInof.costEquip);
            costData.Add(ob);
        }
        if (strengthConfigInof.costItem != null)
        {
            foreach (var costConfig in strengthConfigInof.costItem)
            {
                costStruct ob = new costStruct();
                ob.Init(costConfig.itemId, costConfig.itemNum);
                costData.Add(ob);
            }
        }
        // The gold cost is the amount at id 0 of the Money returned for costCurr. It is checked
        // against the summoner's money at the same id.
        Money usedMoney = MainThread.instance.itemManager.GetPrice(strengthConfigInof.costCurr);
        if (usedMoney != null)
        {
            //放入金币
            costStruct ob = new costStruct();
            ob.Init(Money.GoldItemId, usedMoney.GetById(0));
            costData.Add(ob);
        }
        bool isEnough = true;
        // A config with no costs at all counts as not strengthenable.
        if (costData.Count != 0)
        {
            foreach (var costItemInfo in costData)
            {
                int needNum = 0;
                ItemPrototype prototype = ItemPrototypeLoad.GetItemPrototype(costItemInfo.itemId);
                // A cost whose item id has no prototype is skipped and does not block
                // strengthening.
                if (prototype == null)
                {
                    //str不存在跳出
                    continue;
                }
                if (prototype.IsEquipType())
                {
                    //装备分解类型
                    //重复的装备计算出来
                    List<Equip> sameEuqips = new List<Equip>();
                    // For equipment costs, the owned count is every same-quality equip except this
                    // one, matched by equipid, whatever its item id. For example, three such
                    // equips including this one give 2, which meets a costEquip of 2.
                    List<Equip> sameQualityEuqips = GameData.instance.summoner.equip.GetEquipsByQuality(strengthEquip.prototype.quality, false);
                    foreach (var sameQualityEuqip in sameQualityEuqips)
                    {
                        if (sameQualityEuqip.equipid != strengthEquip.equipid)
                        {
                            sameEuqips.Add(sameQualityEuqip);
                        }
                    }
                    needNum = sameEuqips.Count;
                }
                else if (costItemInfo.itemId == Money.GoldItemId)
                {
                    needNum = GameData.instance.summoner.money.GetById(0);
                }
                else
                {
                    needNum = GameData.instance.summoner.bag.GetItemByID(costItemInfo.itemId);
                }
                // The first cost that is not covered ends the check with false.
                if (needNum < costItemInfo.itemNum)
                {
                    isEnough = false;
                    break;
                }
            }
        }
        else
        {
            isEnough = false;//没有配置开销
        }
        return isEnough;

    }
}
