/*
 * Works out how many of an item the player holds by checking special ids first, then telling
 * equipment apart from bag items. "30019" is answered from arenaHonour, and the gold and Rmb ids
 * from money slots 0 and 1. Equipment is counted as the number of equip instances with that item
 * id. Anything else comes from the bag.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 以后所有道具的显示都用这个
/// ItemType配置表中的兑换积分Id是----30019
/// </summary>
public class UIGetItemNum : MonoBehaviour {

	/// <summary>
	/// 根据id获取道具的显示数量
	/// </summary>
	/// <returns>The itemnum.</returns>
	/// <param name="itemId">Item identifier.</param>
	public static int GetitemNum(string itemId){
		if(itemId == "30019")
		{
           return GameData.instance.summoner.arenaHonour;
		}
        if (itemId == Money.GoldItemId)
        {
            return GameData.instance.summoner.money.GetById(0);
        }
        if (itemId == Money.RmbItemId)
        {
            return GameData.instance.summoner.money.GetById(1);
        }

        //如果不是以上几种非道具，之后判断是否是装备，装备按照以trcc（accId）来统计数量
        if (ItemPrototypeLoad.GetItemPrototype(itemId).IsEquipType())
        {
            return GameData.instance.summoner.equip.GetEquipCountByItemId(itemId).Count;
        }

        //如果都不是，就是正常的其他道具，就直接返回其统计的数量
        return GameData.instance.summoner.bag.GetItemByID(itemId);
	}

    /// <summary>
    /// 根据id获取道具的显示数量,以字符串形式返回
    /// </summary>
    /// <param name="itemId">Item identifier.</param>
    public static string GetitemNumText(string itemId)
    {
        if (itemId == "30019")
        {
            return GameData.instance.summoner.arenaHonour.ToString();
        }
        if (itemId == Money.GoldItemId)
        {
            // Only gold goes through Money.GetGoldShow with 1000000, so its text can differ from
            // GetitemNum's number. Every other branch returns the plain count as text.
            return Money.GetGoldShow(GameData.instance.summoner.money.GetById(0), 1000000);
        }
        if (itemId == Money.RmbItemId)
        {
            return GameData.instance.summoner.money.GetById(1).ToString();
        }

        //如果不是以上几种非道具，之后判断是否是装备，装备按照以trcc（accId）来统计数量
        if (ItemPrototypeLoad.GetItemPrototype(itemId).IsEquipType())
        {
            return GameData.instance.summoner.equip.GetEquipCountByItemId(itemId).Count.ToString();
        }

        //如果都不是，就是正常的其他道具，就直接返回其统计的数量
        return GameData.instance.summoner.bag.GetItemByID(itemId).ToString();
    }

    /// <summary>
    /// 判断列表是否足够
    /// </summary>
    /// <returns><c>true</c>, if enough was ised, <c>false</c> otherwise.</returns>
    /// <param name="materials">Materials.</param>
    public static bool IsEnough(List<CostMaterial> materials){
		// Returns false at the first material held in a smaller amount than num. An empty list
		// returns true.
		foreach(CostMaterial _material in materials){
			if (UIGetItemNum.GetitemNum(_material.itemId) < _material.num){
				return false;
			}
		}

		return true;
	}
}
