/*
 * Lists the summoner's equipment that fits one slot, sorted, with one recommended piece moved to
 * the top. SetSlotItemList gets the equips for the slot index, sorts them with SortDetail, lets
 * isCanRecommend pick a candidate, wraps each equip in a SlotEquipData carrying the recommendation
 * flag, and hands the list to itemList. Init must run first, because sorting and recommendation
 * read pRoleData.
 */
using System.Collections.Generic;
using UnityEngine;
public class UIHeroInfoEquipMiddle_equipList : MonoBehaviour
{
    public UIHeroInfoItemData itemData;

    public UIButton button_back;
    public UIItemEx button_WearEx;
    public UIScrollView detailScroll;
    public Equip recomEquip;
    public float interval_y;
    public UIHeroInfoEquipChange changePanel;
    public UIItemList itemList;
    private UIHeroInfoEquipMiddle middleManager;
    private UIHeroInfoEquipItemSlot nowSlotEquip;
    private int nowSlotIndex;
    private Equip equipCompare;

    private List<UIHeroInfoItemData> itemDataList = new List<UIHeroInfoItemData>();
    private RoleData pRoleData;

    private Equip nowRecomEquip;

    static bool isFirst = true;

    /// <summary>
    /// Seeds itemDataList with the template row, so index 0 always exists for SetSlotItemList.
    /// </summary>
    void Awake()
    {
        itemDataList.Add(itemData);
    }

    public void Init(UIHeroInfoEquipMiddle middle, RoleData roleData)
    {
        pRoleData = roleData;
        middleManager = middle;
        EventDelegate.Set(button_back.onClick, Back);
    }

    /// <summary>
    /// Rebuilds the list for a slot. equip is the piece currently in that slot, or null for an
    /// empty slot.
    /// </summary>
    public void SetSlotItemList(UIHeroInfoEquipItemSlot slotEquip, int slotIndex, Equip equip)
    {
        List<Equip> tmp_equipList = GameData.instance.summoner.equip.GetEquips(slotIndex);
        nowSlotEquip = slotEquip;
        nowSlotIndex = slotIndex;
        equipCompare = equip;
        // Wear state 0 when an existing piece would be replaced, 1 when the slot is empty.
        if (equip != null)
        {
            button_WearEx.SetState(0);
        }
        else
        {
            button_WearEx.SetState(1);
        }

        // With no candidates, all rows are hidden and the method returns early, leaving itemList
        // as it was.
        if (tmp_equipList.Count == 0)
        {
            for (int index = 0; index < itemDataList.Count; index++)
            {
                itemDataList[index].gameObject.SetActive(false);
            }
            return;
        }


        tmp_equipList = SortItemDataList(tmp_equipList);

        // 第一个推荐的符合条件的装备
        var recomEquip = isCanRecommend(tmp_equipList, equip);

        // 判断是否有推荐装备，并处理
        if (recomEquip.Key != -1 && recomEquip.Key != 0)
        {
            tmp_equipList.RemoveAt(recomEquip.Key);
            tmp_equipList.Insert(0, recomEquip.Value);
        }

        List<SlotEquipData> list = new List<SlotEquipData>();
        for (int i = 0; i < tmp_equipList.Count; i++)
        {
            bool isRecom = false;
            // Only the first row is flagged, and only when a recommendation was found.
            if (i == 0 && recomEquip.Key != -1)
            {
                isRecom = true;
            }
            else
            {
                isRecom = false;
            }
            SlotEquipData data = new SlotEquipData(slotIndex, nowSlotEquip, tmp_equipList[i], equip, changePanel, isRecom);
            list.Add(data);
        }

        itemList.InitListByCache<SlotEquipData>(list, () =>{ itemList.SetListByCache<SlotEquipData>(list);});
        // Selects the first row and shows its details.
        itemDataList[0].GetComponent<UIToggle>().Set(true);
        itemDataList[0].ToChange();
        detailScroll.ResetPosition();
        detailScroll.UpdatePosition();
    }

    /// <summary>
    /// Returns the first row that has no equip and a quality above 0, or null.
    /// </summary>
    GameObject GetBlueEquip()
    {
        foreach (var item in itemDataList)
        {
            if (!item.HasEquip() && item.GetItemQuality() > 0)
            {
                return item.gameObject;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the first row that has no equip, or null.
    /// </summary>
    GameObject GetNoEquipItem()
    {
        foreach (var item in itemDataList)
        {
            if (!item.HasEquip())
            {
                return item.gameObject;
            }
        }

        return null;
    }

    /// <summary>
    /// Opens the change panel with the current slot, nowRecomEquip and the equip being compared.
    /// </summary>
    void recomToChangePanel()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        changePanel.Init(nowSlotIndex, nowSlotEquip, nowRecomEquip, equipCompare);
    }

    /// <summary>
    /// 判断装备是否是符合条件的装备
    /// </summary>
    /// <param name="equipList"></param>
    /// <returns></returns>
    private KeyValuePair<int, Equip> isCanRecommend(List<Equip> equipList, Equip equipCompare)
    {
        KeyValuePair<int, Equip> recomEquip = new KeyValuePair<int, Equip>(-1, null);

        // 判断需要交换的当前装备是否推荐装备
        int index = -1;
        if (equipCompare != null)
        {
            int i = 0;
            foreach (var item in equipList)
            {
                if (item.equipid == equipCompare.equipid)
                {
                    index = i;
                    break;
                }
                i++;
            }
        }

        int j = 0;
        foreach (var item in equipList)
        {
            if (index != -1 && index <= j && RoleEquipRecommend.isRecommend(equipCompare.itemid, pRoleData)) break;

            bool isRecom = false;
            // 判断类型是否是英雄的推荐装备类型
            int category = ItemPrototypeLoad.GetTypeByItemId(item.itemid);
            int[] values = MainThread.instance.roleManager.GetHeroPrototype(pRoleData.m_rolePrototype.id).recommendEquipId;
            for (int i = 0; i < values.Length; i++)
            {
                if (category == values[i])
                {
                    isRecom = true;
                }
            }

            // 判断条件是否符合，如果符合则返回该推荐装备
            if (isRecom && item.roleData == null)
            {
                recomEquip = new KeyValuePair<int, Equip>(j, item);
                break;
            }
            j++;
        }

        return recomEquip;
    }

    /// <summary>
    /// Sorts the passed list in place and returns that same list.
    /// </summary>
    private List<Equip> SortItemDataList(List<Equip> equipList)
    {
        List<Equip> list = equipList;
        list.Sort(SortDetail);
        return list;
    }

    /// <summary>
    /// 排序条件， 品质，是否是英雄推荐装备，星级，装备等级，options配置表中的数字，越靠前的越高，
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    private int SortDetail(Equip a, Equip b)
    {
        if (ItemPrototypeLoad.GetItemPrototype(a.itemid).quality != ItemPrototypeLoad.GetItemPrototype(b.itemid).quality)
        {
            if (ItemPrototypeLoad.GetItemPrototype(a.itemid).quality > ItemPrototypeLoad.GetItemPrototype(b.itemid).quality)
            {
                return -1;
            }
            return 1;
        }
        else
        {
            bool isRecomA = RoleEquipRecommend.isRecommend(a.itemid, pRoleData);
            bool isRecomB = RoleEquipRecommend.isRecommend(b.itemid, pRoleData);
            if (isRecomA != isRecomB)
            {
                if (isRecomA && !isRecomB)
                {
                    return -1;
                }
                return 1;
            }
            else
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
                        return (int.Parse(a.itemid) - int.Parse(b.itemid));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the middle manager to its first content.
    /// </summary>
    void Back()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        middleManager.ChangeToContent_1();
    }
}

/// <summary>
/// Per-row data for the equipment list: the slot, the candidate, the equip it is compared against,
/// the change panel and the recommendation flag.
/// </summary>
public class SlotEquipData
{
    public int slotIndex;
    public UIHeroInfoEquipItemSlot slotEquip;
    public Equip equipData;
    public Equip equipCompare;
    public UIHeroInfoEquipChange changePanel;
    public bool isRecom;

    public SlotEquipData(int slotIndex, UIHeroInfoEquipItemSlot slotEquip, Equip equipData, Equip equipCompare, UIHeroInfoEquipChange changePanel, bool isRecom)
    {
        this.slotIndex = slotIndex;
        this.slotEquip = slotEquip;
        this.equipData = equipData;
        this.equipCompare = equipCompare;
        this.changePanel = changePanel;
        this.isRecom = isRecom;
    }
}
