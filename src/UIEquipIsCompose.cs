/*
 * Checks whether the player holds enough of every material that an equipment item's evolve recipe
 * needs. It returns false for items that are not equipment and for items without an evolve entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIEquipIsCompose 
{
    public static bool Init(string itemId)
    {
        if (ItemPrototypeLoad.GetItemPrototype(itemId).IsEquipType())
        {
            ItemEvolve itemEvolve = ItemEvolveLoad.GetItemEvolve(itemId);
            if (itemEvolve != null)
            {
                //是否可以合成
                bool composeFlag = true;
                // Each material is counted from its own store: equipment by how many pieces with
                // that item id exist, gold from money id 0, and anything else from the bag. The
                // loop stops at the first shortfall, so needing 3 of an equip while holding 2
                // returns false.
                foreach (KeyValuePair<string, int> pair in itemEvolve.materials)
                {
                    int materialsNum = 0;
                    if (ItemPrototypeLoad.GetItemPrototype(pair.Key).IsEquipType())
                    {
                        List<Equip> equipList = GameData.instance.summoner.equip.GetEquipCountByItemId(pair.Key);
                        materialsNum = equipList.Count;
                    }
                    else if (pair.Key == Money.GoldItemId)
                    {
                        materialsNum = GameData.instance.summoner.money.GetById(0);
                    }
                    else
                    {
                        materialsNum = GameData.instance.summoner.bag.GetItemByID(pair.Key);
                    }
                    if (materialsNum < pair.Value)
                    {
                        composeFlag = false;
                        break;
                    }
                }

                return composeFlag;
            }
        }

        return false;
    }
}
