/*
 * Shows one recipe material with owned and needed counts, and picks the exact stock to spend. For
 * equipment it takes the first needed pieces after sorting; for other items it stores an id and
 * count pair. Both picks are reset on each Init and stay empty when stock is short, and GetActive
 * reports whether the need is met.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIEquipComposeMaterialItem : MonoBehaviour
{
    public UILabel numData;
    public UIItemIcon itemIcon;
    public UIEquipComposeWayData composeWayData;
    public GameObject flag;

    public string nowItemId { get; set; }

    private bool isActive;
    private int nowNum;
    
    private string[] consumeItemData = null;
    private List<Equip> consumeEquipList = new List<Equip>();

    public void Init(string itemId, int num)
    {
        if (flag.activeSelf)
        {
            flag.SetActive(false);
        }

        // Cleared first so a reused row that is short reports no leftover consumption.
        consumeEquipList.Clear();
        consumeItemData = null;

        nowItemId = itemId;
        int count = 0;
        itemIcon.Init(nowItemId, 0, false, false, ItemTipsType.ItemBigTips);
        if (ItemPrototypeLoad.GetItemPrototype(itemId).IsEquipType())
        {
            List<Equip> equipCountByItemId = GameData.instance.summoner.equip.GetEquipCountByItemId(itemId);
            count = equipCountByItemId.Count;
            if (count < num)
            {
                // Counts use color tags: red when short, green when enough.
                numData.text = "[ff0000]" + count + "/[ffffff]" + num;
            }
            else
            {
                numData.text = "[7ed259]" + count + "/[ffffff]" + num;
                equipCountByItemId = SortItemDataList(equipCountByItemId);
                // Reached only when count is at least num, so the indexes stay in range.
                for (int i = 0; i < num; i++)
                {
                    consumeEquipList.Add(equipCountByItemId[i]);
                }
            }
        }
        else
        {
            count = GameData.instance.summoner.bag.GetItemByID(itemId);
            if (count < num)
            {
                numData.text = "[ff0000]" + count + "/[ffffff]" + num;
            }
            else
            {
                numData.text = "[ffffff]" + count + "/" + num;
                consumeItemData = new string[2] { itemId, num.ToString() };
            }
        }
        nowNum = count;

        if (count < num)
        {
            isActive = false;
        }
        else
        {
            isActive = true;
        }

        if (UIEquipIsCompose.Init(itemId))
        {
            if (!flag.activeSelf)
            {
                flag.SetActive(true);
            }
        }
        else
        {
            if (flag.activeSelf)
            {
                flag.SetActive(false);
            }
        }

        // Requires UIEquioInfoCompose.instance.choosedEquipItemData to be set, which
        // UIEquipComposeItem.ToDetail does.
        GetComponent<CheckIsRefresh>().Init(nowItemId, count, UIEquioInfoCompose.instance.choosedEquipItemData.ToDetail);
    }

    List<Equip> SortItemDataList(List<Equip> equipList)
    {
        // Sorts the caller's list in place and returns the same reference.
        List<Equip> itemList = equipList;
        itemList.Sort(SortDetail);
        return itemList;
    }

    /// <summary>
    /// Unworn equipment comes first, then lower star, then lower level, so the cheapest pieces are
    /// spent; for example, an unworn 2-star piece sorts before a worn 0-star one.
    /// </summary>
    int SortDetail(Equip a, Equip b)
    {

        if (a.roleData != null && b.roleData == null)
        {
            return 1;
        }
        else if (a.roleData == null && b.roleData != null)
        {
            return -1;
        }
        else if (a.star != b.star)
        {
            return a.star - b.star;
        }
        else
        {
            return a.level - b.level;
        }
    }

    public bool GetActive()
    {
        return isActive;
    }

    public List<Equip> GetConsumeEquipList()
    {
        return consumeEquipList;
    }

    public string[] GetConsumeItemData()
    {
        return consumeItemData;
    }

    public void RefreshTips()
    {
        MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("合成成功"), 0f);

        // Reopens the way panel with the current equipment count of this material.
        composeWayData.Init(nowItemId, GameData.instance.summoner.equip.GetEquipCountByItemId(nowItemId).Count, this);
    }
}
