/*
 * Runs a picker for the equipment consumed when strengthening. Init lists unworn items of the
 * target's quality, excluding the target itself, sorted by star, then level, then item id. A click
 * on a row reaches SetNum, which toggles that item up to a cap of maxNum. Enter passes the chosen
 * ids and Equip objects to the caller's callback only once the count has reached the cap. Calling
 * Init with isChoose true keeps the previous selection and row list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIEquipStrengthConsumeChoose : MonoBehaviour
{
    public UIButton button_cancel;
    public UIButton button_enter;
    public UIButton button_close;

    public UILabel chooseNumData;

    List<int> equipIdList = new List<int>();
    List<Equip> equipList = new List<Equip>();
    int maxNum;
    int haveChooseNum;
    /// <summary>
    /// Caller's callback. Enter invokes it with the parallel lists of chosen ids and Equip objects.
    /// </summary>
    Action<List<int>, List<Equip>> func;
    public UIItemList itemList;
    List<ChooseData> nowChooseDataList = new List<ChooseData>();

    void Awake()
    {
        EventDelegate.Set(button_cancel.onClick, delegate()
        {
            gameObject.SetActive(false);
        });

        EventDelegate.Set(button_close.onClick, delegate() 
        {
            gameObject.SetActive(false);
        });

        EventDelegate.Set(button_enter.onClick, Enter);
    }

    /// <summary>
    /// With isChoose false, this clears the selection and rebuilds the rows. With true, it reuses
    /// nowChooseDataList and its chosen flags, and updates only the cap and the callback.
    /// </summary>
    public void Init(Equip strengthEquip, int maxNum, Action<List<int>, List<Equip>> func, bool isChoose)
    {
        if (!isChoose)
        {
            haveChooseNum = 0;
            equipIdList.Clear();
            equipList.Clear();
        }
        
        this.maxNum = maxNum;
        ShowNum(haveChooseNum);

        this.func = func;
        if (!isChoose)
        {
            List<ChooseData> chooseDataList = GetChooseDataByQuality(strengthEquip.prototype.quality, strengthEquip, isChoose);
            chooseDataList.Sort(SortDetail);
            nowChooseDataList = chooseDataList;
        }

        // The list view is built from the cached row data, and its refresh callback re-sets the
        // same list.
        itemList.InitListByCache(nowChooseDataList, delegate() 
        {
            itemList.SetListByCache(nowChooseDataList);
        });
        itemList.ResetPosition();
    }

    /// <summary>
    /// Sorts ascending by star, then level, then numeric itemid.
    /// </summary>
    int SortDetail(ChooseData a, ChooseData b)
    {
        if (a.equip.star != b.equip.star)
            return a.equip.star - b.equip.star;
        if (a.equip.level != b.equip.level)
            return a.equip.level - b.equip.level;
        return int.Parse(a.equip.itemid) - int.Parse(b.equip.itemid);
    }

    /// <summary>
    /// The count shows red while it is below the cap, as in 1/3, and switches to the other colour
    /// once it reaches the cap.
    /// </summary>
    void ShowNum(int num)
    {
        if (num < maxNum)
        {
            chooseNumData.text = "[ff0000]" + num + "[36dbfe]/" + maxNum;
        }
        else
        {
            chooseNumData.text = "[36dbfe]" + num + "/" + maxNum;
        }
    }

    List<ChooseData> GetChooseDataByQuality(int quality, Equip equip, bool isChoose)
    {
        Dictionary<int, Equip> dic = GameData.instance.summoner.equip.GetEquips();
        List<ChooseData> list = new List<ChooseData>();
        foreach (var item in dic)
        {
            if (item.Value.prototype.quality == quality && item.Value.roleData == null && equip.equipid != item.Value.equipid)
            {
                ChooseData chooseData = new ChooseData(item.Value, SetNum, isChoose);
                list.Add(chooseData);
            }
        }
        return list;
    }

    /// <summary>
    /// Toggles a row. Adding is ignored once the cap is reached, while removing is always allowed.
    /// The id list, Equip list, counter and row flag change together so they stay consistent.
    /// </summary>
    void SetNum(int equipId, UIEquipChooseData selectData)
    {
        if (!equipIdList.Contains(equipId))
        {
            if (haveChooseNum < maxNum)
            {
                haveChooseNum++;
                ShowNum(haveChooseNum);

                equipIdList.Add(equipId);
                equipList.Add(selectData.nowChooseData.equip);
                selectData.select.SetActive(true);
                selectData.nowChooseData.m_isHaveChoosed = true;
            }
        }
        else
        {
            haveChooseNum--;
            ShowNum(haveChooseNum);

            equipIdList.Remove(equipId);
            equipList.Remove(selectData.nowChooseData.equip);
            selectData.select.SetActive(false);
            selectData.nowChooseData.m_isHaveChoosed = false;
        }
    }

    /// <summary>
    /// Confirms only when the chosen count is at least maxNum. Otherwise it shows a hint and the
    /// dialog stays open.
    /// </summary>
    void Enter()
    {
        if (haveChooseNum >= maxNum)
        {
            func(equipIdList, equipList);
            gameObject.SetActive(false);
        }
        else
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("选择装备数量不足"), 0);
        }
    }
}
