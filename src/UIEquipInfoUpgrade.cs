/*
 * Shows the upgrade tab's equipment list for one category. A category button loads equipment of a
 * type, runs it through the filter popup when it exists, sorts it and fills a recycling item list.
 * It then selects the first entry and shows its details. The filtered list is kept in
 * nowEquipList, which SetOneEquipItem reads by index while the list scrolls. Refresh reloads the
 * last category after the filters change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIEquipInfoUpgrade : MonoBehaviour
{
    public static UIEquipInfoUpgrade instance;
    public UIEquipInfoScreen screenPanel;
    public UIButton toNormalAttack;
    public UIButton toNormalDefense;
    public UIButton toOrnaments;
    public UIButton toShoes;
    public UIButton toScreening;

    [HideInInspector]
    public UIEquipInfoItemData choosedItemData;

    public UIScrollView scrollDetail;
    public float vertical_y;

    public UIItemList equipItemList;

    /// <summary>
    /// The last category loaded, so Refresh and GetList() reuse it.
    /// </summary>
    private int nowType;

    private List<Equip> nowEquipList;
    void OnDestroy()
    {
        instance = null;
    }

    public void Init()
    {
        // EventDelegate.Set replaces earlier handlers, so calling Init on each tab switch does not
        // stack callbacks.
        EventDelegate.Set(toNormalAttack.onClick, NormalAttack);
        EventDelegate.Set(toNormalDefense.onClick, NormalDefense);
        EventDelegate.Set(toOrnaments.onClick, Ornaments);
        EventDelegate.Set(toShoes.onClick, Shoes);
        EventDelegate.Set(toScreening.onClick, Screen);

        // Always opens on the attack category, whichever category was active before.
        toNormalAttack.GetComponent<UIToggle>().isChecked = true;
        toNormalDefense.GetComponent<UIToggle>().isChecked = false;
        toOrnaments.GetComponent<UIToggle>().isChecked = false;
        toShoes.GetComponent<UIToggle>().isChecked = false;
        NormalAttack();
    }
    private Equip targetEquip;

    void NormalAttack()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        GetEquipList(0);
        nowType = 0;
    }

    void NormalDefense()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        GetEquipList(2);
        nowType = 2;
    }

    void Ornaments()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        GetEquipList(3);
        nowType = 3;
    }

    void Shoes()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        GetEquipList(4);
        nowType = 4;
    }

    void Screen()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        screenPanel.InitUpgrade();
    }

    public void Refresh()
    {
        GetEquipList(nowType);
    }

    public List<Equip> m_nowEquipList
    {
        get
        {
            return nowEquipList;
        }
        set
        {
            nowEquipList = value;
        }
    }

    public List<Equip> GetList()
    {
        return GetList(nowType);
    }

    /// <summary>
    /// Type 0 also pulls in type 1 equipment, so the attack category covers both. The filter runs
    /// only when the popup instance exists, and the result is then sorted in place.
    /// </summary>
    private List<Equip> GetList(int type)
    {
        List<Equip> equipList = GameData.instance.summoner.equip.GetEquipsByType(type);
        if (type == 0)
        {
            equipList.AddRange(GameData.instance.summoner.equip.GetEquipsByType(1));
        }

        if (UIEquipInfoScreen.instance != null)
        {
            equipList = UIEquipInfoScreen.instance.GetUpgradeScreen(equipList);
        }
        //list按照状态品质等级排序
        equipList = SortItemDataList(equipList);
        return equipList;
    }

    void GetEquipList(int type)
    {
        List<Equip> equipList = GetList(type);

        // Stored before filling the list, since SetOneEquipItem reads nowEquipList while the list
        // is built.
        nowEquipList = equipList;

        equipItemList.SetListByCycle<Equip>(equipList, SetOneEquipItem, true);

        List<UIEquipInfoItemData> list = equipItemList.Get<UIEquipInfoItemData>();

        // Items are renamed "001", "002" and so on from their data index. Sorting by name puts
        // them in data order, so list[0] is the first equipment.
        list.Sort(SortObj);

        // Selects and shows the first item. With nothing to show, the detail view is cleared
        // instead.
        if (list.Count > 0 && equipList.Count > 0)
        {
            list[0].GetComponent<UIToggle>().Set(true);
            list[0].ToDetail();
        }
        else
        {
            UIEquipInfoUpgradeDetail.instance.clearData();
        }

        scrollDetail.ResetPosition();
        equipItemList.ResetPosition();
    }

    /// <summary>
    /// Rebuilds the current list without resetting it and scrolls to the given equipment, matched
    /// by equipid. If no entry matches, FindIndex yields -1.
    /// </summary>
    public void RefreshNoResetPositon(Equip equipData)
    {
        targetEquip = equipData;
        this.equipItemList.m_choosedIndex = nowEquipList.FindIndex(FindEquipIndex);
        equipItemList.SetListByCycle<Equip>(nowEquipList, SetOneEquipItem, false);
        scrollDetail.ResetPosition();
        equipItemList.wrapContentEx.WrapContentToOnePosition(this.equipItemList.m_choosedIndex);
    }

    /// <summary>
    /// Predicate for FindIndex. It reads targetEquip, so that field must be set first.
    /// </summary>
    private bool FindEquipIndex(Equip equip)
    {
        return targetEquip.equipid == equip.equipid;
    }

    int SortObj(UIEquipInfoItemData a, UIEquipInfoItemData b)
    {
        return string.Compare(a.gameObject.name, b.gameObject.name);
    }

    void SetOneEquipItem(GameObject go, int wrapIndex, int index)
    {
        UIEquipInfoItemData item = go.GetComponent<UIEquipInfoItemData>();
        // The recycling list can call this with wrap slots beyond the data, and those are skipped.
        if (item != null && index >= 0 && index < nowEquipList.Count)
        {
            // Three-digit padding keeps name order equal to index order up to index 998.
            go.name = string.Format("{0:D3}", index + 1);
            item.Init(nowEquipList[index]);
        }
    }

    private List<Equip> SortItemDataList(List<Equip> equipList)
    {
        List<Equip> obj = equipList;
        obj.Sort(SortDetail);
        return obj;
    }

    /// <summary>
    /// Sorts equipped items first, then by higher quality, then more stars, then higher level, then
    /// larger numeric itemid. Example: two unequipped items of equal quality and stars, at levels 5
    /// and 8, put the level 8 item first, since b.level − a.level &gt; 0 returns 1.
    /// </summary>
    int SortDetail(Equip a, Equip b)
    {
        if (a.roleData != null && b.roleData == null)
        {
            return -1;
        }
        if (a.roleData == null && b.roleData != null)
        {
            return 1;
        }
        if (ItemPrototypeLoad.GetItemPrototype(a.itemid).quality == ItemPrototypeLoad.GetItemPrototype(b.itemid).quality)
        {
            if (a.star != b.star)
            {
                if (b.star - a.star > 0)
                {
                    return 1;
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                if (b.level - a.level > 0)
                {
                    return 1;
                }
                else if (b.level - a.level < 0)
                {
                    return -1;
                }
                else
                {
                    // The itemid must parse as an int, or the sort throws.
                    return int.Parse(b.itemid) - int.Parse(a.itemid);
                }
            }
        }
        else
        {
            if (ItemPrototypeLoad.GetItemPrototype(a.itemid).quality > ItemPrototypeLoad.GetItemPrototype(b.itemid).quality)
            {
                return -1;
            }
            else
            {
                return 1;
            }
        }

    }

    void Awake()
    {
        instance = this;
    }
}
