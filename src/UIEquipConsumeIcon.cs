/*
 * Shows one strengthening cost slot and tracks how much of it the player can cover. Init picks
 * between an item cost and an equipment cost. An item cost reads the owned count from gold, the
 * bag or the equipment list. An equipment cost starts with nothing chosen and shows whether enough
 * other pieces of that quality exist. For equipment, the list buttons open equipConsumeChoose with
 * ChangeState as the callback. ChangeState stores the chosen ids, redraws the count text and icon,
 * and sets isChoose, which later openings of the chooser receive. Each Init discards any earlier
 * choice, because it clears the id list, the count and isChoose.
 */
using System.Collections.Generic;
using UnityEngine;
public class UIEquipConsumeIcon : MonoBehaviour
{
    public enum ConsumeType
    {
        Item,
        Equip
    }
    [HideInInspector]
    public int nowEquipId = 0;
    [HideInInspector]
    public List<int> nowEquipIdList = new List<int>();
    [HideInInspector]
    public ConsumeType consumeType;
    private string nowItemId;
    public UIEquipStrengthTip strengthTip;
    public UIItemIcon consumeIcon;
    public CheckIsRefresh CheckIs;
    public UIButton button_showList;
    public UIButton button_showNoList;
    public UIButton button_showListOther;
    public UIItemEx objEx;
    public UIEquipStrengthConsumeChoose equipConsumeChoose;
    public costStruct nowCostItem;
    [HideInInspector]
    public int costEquipNowNum = 0;
    /// <summary>
    /// Set only on the item path, to the owned amount found there.
    /// </summary>
    [HideInInspector]
    public int costItemNowNum = 0;

    /// <summary>
    /// False until the chooser reports back once through ChangeState. Init resets it, and the
    /// buttons pass it to equipConsumeChoose.Init.
    /// </summary>
    private bool isChoose;

    public void Init(costStruct costItem)
    {
        isChoose = false;
        nowEquipId = 0;
        nowEquipIdList.Clear();
        costEquipNowNum = 0;
        nowItemId = costItem.itemId;
        nowCostItem = costItem;
        //找到对应类型的背景与图片
        if (!ItemPrototypeLoad.GetItemPrototype(costItem.itemId).IsEquipType())
        {
            consumeType = ConsumeType.Item;
            objEx.SetState(0,true,true);
            // SetNowNum checks IsEquipType again. On this branch that check is false, so the count
            // comes from gold or the bag.
            int nowNum = SetNowNum(costItem.itemId);
            string numText = SetNumText(costItem, nowNum);
            costItemNowNum = nowNum;
            consumeIcon.Init(costItem.itemId, numText, false, ItemTipsType.ItemBigTips, false);
            CheckIs.Init(costItem.itemId, nowNum,strengthTip.FailRefresh);
        }
        else
        {
            consumeType = ConsumeType.Equip;
            // Counts other same-quality pieces, so the state shows whether a full selection is
            // possible before anything is picked.
            int canConsumeNum = GetCanConsumeEquipNum(costItem);
            if (canConsumeNum >= costItem.itemNum)
            {
                objEx.SetState(1, true, true);
            }
            else
            {
                objEx.SetState(2, true, true);
            }
            // The equipment count always starts as 0 out of itemNum, in the shortfall colour tag,
            // because nothing is chosen yet. For example, itemNum 3 reads 0/3.
            string numText = "[ff4242]0[ffffff]/"+costItem.itemNum;
            // The icon is the prototype found from the cost item's quality and a fixed type code,
            // not the cost item itself.
            string itemId = ItemPrototypeLoad.GetPrototypeByQualityAndType(ItemQualityLoad.GetQualityIDByItemId(costItem.itemId), 27).id;
            consumeIcon.Init(itemId, numText, false, ItemTipsType.ItemBigTips, false);
        }
    }

    /// <summary>
    /// Returns how many pieces share the cost equipment's quality, leaving out the cost equipment
    /// itself when it appears in that list. For example, five pieces of that quality that include
    /// the piece being strengthened give 4. When costItem.equip is null it logs an error and
    /// returns 0.
    /// </summary>
    public int GetCanConsumeEquipNum(costStruct costItem)
    {
        List<Equip> consumeEquipList = null;
        if (costItem.equip != null)
        {
            consumeEquipList = GameData.instance.summoner.equip.GetEquipsByQuality(costItem.equip.prototype.quality, false);
        }
        else
        {
            Debuger.LogError("初始化有问题，costItem没有初始化装备变量");
        }

        //已选择背包中被强化的装备
        if (consumeEquipList != null)
        {
            Equip hasSelectedEquip = null;
            foreach (Equip canConsumeEquip in consumeEquipList)
            {
                // Matching is by equipid. The first match is removed so the piece cannot count as
                // material for itself.
                if (canConsumeEquip.equipid == costItem.equip.equipid)
                {
                    hasSelectedEquip = canConsumeEquip;
                    break;
                }
            }
            if (hasSelectedEquip != null)
            {
                consumeEquipList.Remove(hasSelectedEquip);
            }
            return consumeEquipList.Count; 
        }
        else
        {
            return 0;
        }
    }
    /// <summary>
    /// Equipment ids give the number of owned pieces with that item id. The gold id reads money
    /// slot 0. Any other id reads the bag count.
    /// </summary>
    private int SetNowNum(string itemId)
    {
        int nowNum = 0;
        if (ItemPrototypeLoad.GetItemPrototype(itemId).IsEquipType())
        {
            List<Equip> equipList = GameData.instance.summoner.equip.GetEquipCountByItemId(itemId);
            nowNum = equipList.Count;
        }
        else
        {
            if (itemId == Money.GoldItemId)
            {
                nowNum = GameData.instance.summoner.money.GetById(0);
            }
            else
            {
                nowNum = GameData.instance.summoner.bag.GetItemByID(itemId);
            }
        }
        return nowNum;
    }

    /// <summary>
    /// Builds "owned/needed" with a leading colour tag chosen by whether owned falls short. Gold
    /// amounts are formatted with Money.GetGoldShow on both sides. For example, owned 2 and needed
    /// 5 give the shortfall tag, then 2, a white tag, then /5.
    /// </summary>
    private string SetNumText(costStruct costItem,int nowNum)
    {
        string numText = string.Empty;
        string subText = string.Empty;
        if (nowNum < costItem.itemNum)
        {
            subText = "[ff4242]";
        }
        else
        {
            subText = "[7ed259]";
        }
        if (costItem.itemId == Money.GoldItemId)
        {
            numText = subText + Money.GetGoldShow(nowNum) + "[ffffff]/" + Money.GetGoldShow(costItem.itemNum);
        }
        else
        {
            numText = subText + nowNum + "[ffffff]/" + costItem.itemNum;
        }
        return numText;
    }
    private void Awake()
    {
        // button_showList is used without a null check. The other two buttons are optional. Both
        // list buttons open the same chooser with the current cost and isChoose.
        EventDelegate.Set(button_showList.onClick, () =>
        {
            equipConsumeChoose.gameObject.SetActive(true);
            equipConsumeChoose.Init(nowCostItem.equip, nowCostItem.itemNum, ChangeState, isChoose);
        });
        if (button_showListOther != null)
        {
            EventDelegate.Set(button_showListOther.onClick, () =>
            {
                equipConsumeChoose.gameObject.SetActive(true);
                equipConsumeChoose.Init(nowCostItem.equip, nowCostItem.itemNum, ChangeState, isChoose);
            });
        }
        if (button_showNoList != null)
        {
            EventDelegate.Set(button_showNoList.onClick, () =>
            {
                // The quality name is prefixed with a space for the StrUtil lookup. All spaces are
                // stripped before it goes into the hint.
                string qualityname = StrUtil.GetStr(" " + ItemQualityLoad.GetItemQuality(nowCostItem.itemId).qualityname);
                string tipInfo = string.Format(StrUtil.GetStr("需要{0}件任意{1}装备才能强化"),
                    nowCostItem.itemNum,
                    qualityname.Replace(" ",string.Empty));
                MainThread.instance.nguiManager.hintPanel.ShowHint(tipInfo);
            });
        }
    }

    /// <summary>
    /// Callback from the chooser. It copies the ids into nowEquipIdList instead of keeping the
    /// caller's list.
    /// </summary>
    private void ChangeState(List<int> equipIdList, List<Equip> equipList)
    {
        nowEquipIdList.Clear();
        nowEquipIdList.AddRange(equipIdList);
        costEquipNowNum = equipIdList.Count;
        string numText = SetNumText(nowCostItem, costEquipNowNum);
        //如果消耗的背景是确定下来的
        if (equipIdList.Count == 1)
        {
            consumeIcon.Init(equipList[0].itemid, numText, false, ItemTipsType.ItemBigTips, false);
        }
        else
        {
            //如果消耗的背景是任意的
            string itemId = ItemPrototypeLoad.GetPrototypeByQualityAndType(ItemQualityLoad.GetQualityIDByItemId(nowCostItem.itemId), 28).id;
            consumeIcon.Init(itemId, numText, false, ItemTipsType.ItemBigTips, false);
        }
        // The state changes only when the chosen count reaches the requirement. Otherwise the
        // state set by Init stays.
        if (costEquipNowNum >= nowCostItem.itemNum)
        {
            objEx.SetState(3,true,true);
        }
        isChoose = true;
    }
}
