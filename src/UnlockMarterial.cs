/*
 * Fills one cost row: an item icon and a "have/need" count for either a material or a currency
 * price. Init parses a material string of the form "itemId|count" and compares it with the bag
 * through IsEnough. InitForCurrency and IsEnoughCurrency look up a price and compare its main
 * value with the summoner's money of that type. Counts are formatted with Money.GetGoldShow, and a
 * shortfall shows the owned amount in red NGUI colour tags.
 */
using System;
using UnityEngine;

public class UnlockMarterial : MonoBehaviour
{
    public UIItemIcon itemIcon;
    public UILabel lab_num;
    public UIButton btn_getWay;

    public void Init(string material)
    {
        ItemManager im = MainThread.instance.itemManager;
        // A null material leaves the row unchanged. A non-null string must contain a '|'
        // separator, or strs[1] is out of range.
        if (material != null)
        {
            string[] strs = material.Split('|');
            string haveNum = Money.GetGoldShow(GameData.instance.summoner.bag.GetItemByID(strs[0]), 1000000).ToString();

            int matrNum;
            string needNum;
            // A non-numeric count is shown as written; IsEnough below counts it as 0.
            if (!int.TryParse(strs[1], out matrNum))
            {
                needNum = strs[1];
            }
            else { needNum = Money.GetGoldShow(matrNum, 1000000).ToString(); }

            // With 3 owned and 5 needed, the owned part is wrapped in "[ff4444]" and "[-]", so
            // only that number shows red before "/".
            if (!IsEnough(material))
            {
                haveNum = "[ff4444]" + haveNum + "[-]";
            }
            lab_num.text = haveNum + "/" + needNum;
            if (itemIcon != null)
            {
                itemIcon.Init(strs[0], 0, false, false, ItemTipsType.ItemBigTips);
            }
            else
            {
                Debuger.LogError("****** 找不到对象:spr_Slot");
            }
        }
    }

    /// <summary>
    /// Compares the bag count for strs[0] with the required count in strs[1]; more or equal counts
    /// as enough. A required count that is not a whole number counts as 0.
    /// </summary>
    static public bool IsEnough(string material)
    {
        string[] strs = material.Split('|');
        int iNum;
        int.TryParse(strs[1], out iNum);
        int iMy = GameData.instance.summoner.bag.GetItemByID(strs[0]);
        if (iMy >= iNum)
        {
            return true;
        }
        return false;
    }

    public void InitForCurrency(string currID)
    {
        ItemManager im = MainThread.instance.itemManager;
        Money price = im.GetPrice(currID);
        // With no price for currID the row is left unchanged; IsEnoughCurrency treats the same
        // case as not enough.
        if (price == null)
        {
            return;
        }
        int needNum = im.GetPrice(currID).GetMainValueForShow();
        int type = im.GetPrice(currID).GetMainIdForShow();
        string currName = string.Empty;
        Money myMoney = GameData.instance.summoner.money;
        // Type 0 shows the gold item icon and type 1 the Rmb item icon. Any other type leaves the
        // icon id empty.
        if (type == 0)
        {
            currName = Money.GoldItemId;
        }
        if (type == 1)
        {
            currName = Money.RmbItemId;
        }
        itemIcon.Init(currName, 0, false, false, ItemTipsType.ItemBigTips);
        lab_num.text = needNum.ToString();
        int curr = myMoney.GetById(type);
        int need = needNum;
        if (curr >= need)
        {
            lab_num.text = Money.GetGoldShow(curr, 1000000) + "/" + Money.GetGoldShow(need, 1000000);
        }
        else
        {
           lab_num.text = "[ff4444]" + Money.GetGoldShow(curr, 1000000) + "[-]/" + Money.GetGoldShow(need, 1000000);
        }
    }


    static public bool IsEnoughCurrency(string currID)
    {
        // An empty or null currency id means there is nothing to pay, so it counts as enough.
        if (string.IsNullOrEmpty(currID))
        {
            return true;
        }
        ItemManager im = MainThread.instance.itemManager;
        Money price = im.GetPrice(currID);
        if (price == null)
        {
            return false;
        }
        int needNum = im.GetPrice(currID).GetMainValueForShow();
        int type = im.GetPrice(currID).GetMainIdForShow();
        Money myMoney = GameData.instance.summoner.money;
        int need = needNum;
        int curr = myMoney.GetById(type);
        if (curr >= need)
        {
            return true;
        }
        return false;
    }

}
