/*
 * Sums what decomposing the selected equipment returns and shows it in a fixed row of slot views.
 * GetItemDatas turns one piece into "itemId|count" strings. AddData merges those strings into the
 * slots, and MinusData subtracts the same strings from the slot holding each id. Both methods
 * rebuild the strings from the equipment's current fields. So MinusData must see the same level,
 * forward and awaken data that AddData saw, or the counts will not return to zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIEquipDecompositionViewManager : MonoBehaviour
{
    public UIEquipDecompositionView[] itemIconView;

    /// <summary>
    /// Each "itemId|count" entry merges into the slot already holding that id, else goes into the
    /// first empty slot.
    /// </summary>
    public void AddData(Equip equip)
    {
        // Each string is split once on '|'. Index 0 is the item id and index 1 is the count, read
        // with int.Parse.
        string[] datas = GetItemDatas(equip);
        for (int i = 0; i < datas.Length; i++)
        {
            string[] itemDatas = datas[i].Split('|');
            // If every slot holds a different id, the entry is dropped.
            for (int j = 0; j < itemIconView.Length; j++)
            {
                // An empty slot ahead of a matching one is passed over, so an id stays in one slot
                // after an earlier slot was freed.
                if (!itemIconView[j].state)
                {
                    if (System.Array.Exists(itemIconView, view => view.state && view.itemId == itemDatas[0]))
                    {
                        continue;
                    }
                    itemIconView[j].Init(itemDatas[0], int.Parse(itemDatas[1]));
                    break;
                }
                if (itemIconView[j].itemId == itemDatas[0])
                {
                    itemIconView[j].Add(int.Parse(itemDatas[1]));
                    break;
                }
            }
           
        }
    }

    /// <summary>
    /// Starts from the strengthen payItem for the piece's quality and star. It then appends gold
    /// for levels above 1, the forward back items when forwardType is not -1, and one recovery list
    /// per awaken entry. For example, a level 5 piece with one payItem "X|2" gives "X|2" plus the
    /// gold id with the level 1 to level 5 price. Repeated ids stay as separate strings and are
    /// merged later by AddData.
    /// </summary>
    private string[] GetItemDatas(Equip equip)
    {
        //基础：升级的金币、突破的石头
        string[] datas = UIEquipStrengthenConfigLoad.GetStrengthByKey(equip.prototype.quality, equip.star).payItem;
        //升级：升级的金币
        if (equip.level>1)
        {
            // The price covers the climb from level 1 to the current level, so a level 1 piece
            // adds no gold.
            int costMoney = ItemUpgradeLoad.GetPriceGoldByLevel(1, equip.level);
            List<string> datasList = new List<string>(datas);
            datasList.Add(Money.GoldItemId + "|" + costMoney);
            datas = datasList.ToArray();
        }
        //进阶：进阶消耗物品
        if (equip.forwardType != -1)
        {
            List<string> datasList = new List<string>(datas);
            List<ItemIdAndNum> datasList2 = UIEquipForwardConfigLoad.GetByForwardState(equip.forwardType, equip.forwardLevel).backItemList;
            foreach (ItemIdAndNum itemIdAndNum in datasList2)
            {
                datasList.Add(itemIdAndNum.itemId + "|" + itemIdAndNum.itemNum);
            }
            datas = datasList.ToArray();

        }
        // 重置： 复苏石、重置消耗
        if (equip.equipAwakenDataDic.Count>0)
        {
            foreach (var valName in equip.equipAwakenDataDic.Values)
            {
                List<ItemIdAndNum> equipAwakenRecoveryCost = new List<ItemIdAndNum>();
                List<ItemIdAndNum> equipRecoveryCost = UIEquipAwakenQualityDataConfigLoad.Get(valName.quality).equipRecoveryCost;
                equipAwakenRecoveryCost.AddRange(equipRecoveryCost);
                string costItemId = UIEquipAwakenUpLevelConfigLoad.GetCostItem(valName.level).costItem.itemId;
                ItemIdAndNum oneCostItem = UIEquipAwakenQualityDataConfigLoad.GetOneRecoveryCost(valName.quality, costItemId);
                // The level-up cost is folded into this piece's own copy of the matching recovery
                // entry when one exists; the config's entry is left as it is.
                if (oneCostItem != null)
                {
                    // The recovery list is a new list per awaken entry, so replacing an element
                    // here leaves the config's own list unchanged.
                    equipAwakenRecoveryCost[equipAwakenRecoveryCost.IndexOf(oneCostItem)] = new ItemIdAndNum(oneCostItem.itemId, oneCostItem.itemNum + UIEquipAwakenUpLevelConfigLoad.GetToLevelCostNum(valName.quality, valName.level));
                }
                else
                {
                    int toLevelCostNum = UIEquipAwakenUpLevelConfigLoad.GetToLevelCostNum(valName.quality, valName.level);
                    // The level-up cost is added as its own entry only when it is above zero.
                    if (toLevelCostNum>0)
                    {
                        equipAwakenRecoveryCost.Add(new ItemIdAndNum(costItemId, toLevelCostNum));
                    }
                }
                List<string> datasList = new List<string>(datas);
                foreach (ItemIdAndNum oneCost in equipAwakenRecoveryCost)
                {
                    datasList.Add(oneCost.itemId + "|" + oneCost.itemNum);
                }
                datas = datasList.ToArray();
            }
        }
        return datas;
    }

    /// <summary>
    /// Entries whose id has no slot are ignored.
    /// </summary>
    public void MinusData(Equip equip)
    {
        string[] datas = GetItemDatas(equip);
        for (int i = 0; i < datas.Length; i++)
        {
            string[] itemDatas = datas[i].Split('|');
            for (int j = 0; j < itemIconView.Length; j++)
            {
                if (itemIconView[j].itemId == itemDatas[0])
                {
                    itemIconView[j].Minus(int.Parse(itemDatas[1]));
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Empties only filled slots. Empty slots are already hidden.
    /// </summary>
    public void ClearData()
    {
        for (int i = 0; i < itemIconView.Length; i++)
        {
            if (itemIconView[i].state)
            {
                itemIconView[i].Clear();
            }
        }
    }
}
