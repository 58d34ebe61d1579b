/*
 * Manages the fixed set of decomposition slots. Equipment is added or removed as the player
 * toggles items in the list, free slots can be filled in one click, and the decompose request is
 * sent from here. Each slot's state marks it occupied, decomEquipIdList keeps the ids in the order
 * they were added, and viewManager is told of every addition and removal, so these three change
 * together. The field state is true while at least one slot is free. Decomposition asks for
 * confirmation through enterTip when isGetTip picks an equipment. After success, the effect
 * panel's close callback refreshes the list and clears every slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIEquipWillDecompItemManager : MonoBehaviour
{
    public static UIEquipWillDecompItemManager instance;
    public UIEquipDecompositionViewManager viewManager;
    public UIEquipInfoDecomposition decompositionPanel;
    public List<UIEquipWillDecompItem> willDecompItemList = new List<UIEquipWillDecompItem>();          //装备孔位list   
    public UIButton onceInto;                       //一键加入按钮
    public UIButton decomposition;                  //分解按钮
    public UIEquipDecomposeEnterTip enterTip;
    public UIPanel texiaoPanel;
    public UIButton button_onceDecompose;           //一键分解
    public UIEquipOnceDecompose onceDecompose;
    /// <summary>
    /// True while some slot is free. It is recomputed after each addition and set true after each
    /// removal.
    /// </summary>
    public bool state = true;
    /// <summary>
    /// Ids sent with the decompose request; Remove drops the first matching id.
    /// </summary>
    List<int> decomEquipIdList = new List<int>();

    void OnDestroy()
    {
        instance = null;
    }

    void Awake()
    {
        instance = this;
        EventDelegate.Set(onceInto.onClick, OnceInto);
        EventDelegate.Set(decomposition.onClick, Decomposition);
        EventDelegate.Set(button_onceDecompose.onClick, OpenOnceDecompose);
    }

    void OpenOnceDecompose()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        onceDecompose.gameObject.SetActive(true);
        onceDecompose.Init();
    }

    public void Init(UIEquipDecompositionItemData decompItemData)
    {
        state = false;
        //加入
        if (decompItemData.choose.activeSelf)
        {
            for (int i = 0; i < willDecompItemList.Count; i++)
            {
                if (willDecompItemList[i].state)
                {
                    continue;
                }
                // The slot calls back the list item's CheckDecomposeState, so tapping the slot
                // routes back to that item.
                willDecompItemList[i].Init(decompItemData.equipData, decompItemData.CheckDecomposeState);
                viewManager.AddData(decompItemData.equipData);
                decomEquipIdList.Add(decompItemData.equipData.equipid);
                break;
            }
        }
        //移除
        else
        {
            for (int i = 0; i < willDecompItemList.Count; i++)
            {
                if (!willDecompItemList[i].state)
                {
                    continue;
                }
                // Only the first occupied slot whose id matches is cleared.
                if (willDecompItemList[i].equipId == decompItemData.equipData.equipid)
                {
                    willDecompItemList[i].ClearData();
                    viewManager.MinusData(decompItemData.equipData);
                    decomEquipIdList.Remove(decompItemData.equipData.equipid);
                }
                else
                {
                    continue;
                }
                break;
            }
        }
        // Recomputes the free-slot flag: with 6 slots all occupied it stays false.
        for (int i = 0; i < willDecompItemList.Count; i++)
        {
            if (!willDecompItemList[i].state)
            {
                state = true;
                break;
            }
        }
    }

    public void ClearOneDecompItem(Equip equipData)
    {
        for (int i = 0; i < willDecompItemList.Count; i++)
        {
            if (!willDecompItemList[i].state)
            {
                continue;
            }
            if (willDecompItemList[i].equipId == equipData.equipid)
            {
                willDecompItemList[i].ClearData();
                viewManager.MinusData(equipData);
                decomEquipIdList.Remove(equipData.equipid);
            }
            else
            {
                continue;
            }

            break;
        }

        // A removal is taken to free a slot, so the flag is set true without a scan.
        state = true;
    }

    public void SetOneDecompItem(Equip equipData, int index)
    {
        state = false;

        for (int i = 0; i < willDecompItemList.Count; i++)
        {
            if (willDecompItemList[i].state)
            {
                continue;
            }
            // index selects the list item whose CheckDecomposeState becomes the slot callback.
            // OnceInto passes the position within equipDataList, so the two lists are read at the
            // same index.
            willDecompItemList[i].Init(equipData, decompositionPanel.m_equipItemDataList[index].CheckDecomposeState);
            viewManager.AddData(equipData);
            decomEquipIdList.Add(equipData.equipid);
            break;
        }
        for (int i = 0; i < willDecompItemList.Count; i++)
        {
            if (!willDecompItemList[i].state)
            {
                state = true;
                break;
            }
        }
    }

    public void Clear()
    {
        // Frees every occupied slot, then empties the id list and the view data.
        foreach (var w in willDecompItemList)
        {
            if (w.state)
            {
                w.ClearData();
            }
        }
        state = true;
        decomEquipIdList.Clear();
        viewManager.ClearData();
    }

    void OnceInto()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        // This local shadows the field; true here means every slot is occupied.
        bool state = true;
        foreach (var w in willDecompItemList)
        {
            if (!w.state)
            {
                state = false;
                break;
            }
        }
        if (state)
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("分解孔位已满"), 0);
            return;
        }

        //保存当前装备列表
        List<UIEquipDecompositionItemData> s = decompositionPanel.m_equipItemDataList;
        //过滤锁定后装备列表
        List<Equip> equipDataList = decompositionPanel.equipDataList;
        if (equipDataList.Count > 0)
        {
            int index = 0;
            foreach (var e in equipDataList)
            {
                // index counts the equipment visited, including pieces already chosen, so only the
                // first willDecompItemList.Count entries are considered. With 6 slots, the 7th
                // entry is never reached.
                if (index == willDecompItemList.Count)
                {
                    break;
                }

                // The field flag turns false once SetOneDecompItem fills the last slot, which ends
                // the loop.
                if (this.state)
                {
                    // Skips pieces already chosen. Otherwise it fills a slot, marks the piece
                    // chosen and switches on that list item's choose marker.
                    if (!decompositionPanel.equipItemIsChooseDic[e.equipid])
                    {
                        SetOneDecompItem(e, index);
                        decompositionPanel.equipItemIsChooseDic[e.equipid] = true;
                        foreach (var i in s)
                        {
                            if (i.equipData.equipid == e.equipid)
                            {
                                i.choose.SetActive(true);
                                break;
                            }
                        }
                    }
                }
                else
                {
                    break;
                }
                index++;
            }
        }
        else
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("没有装备可以分解"), 0);
        }
    }

    void Decomposition()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        // True when at least one slot is occupied.
        bool state = false;
        foreach (var w in willDecompItemList)
        {
            if (w.state)
            {
                state = true;
                break;
            }
        }

        if (state)
        {
            // A non-null result goes to the confirmation popup together with the id list;
            // otherwise the request is sent at once.
            Equip tip = isGetTip();
            if (tip != null)
            {
                enterTip.Init(tip, decomEquipIdList);
                enterTip.gameObject.SetActive(true);
            }
            else
            {
                Singleton<UpgradeNetMessge>.Instance.SendDecompositionRequest(decomEquipIdList);
            }
        }
        else
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("请放入要分解的装备"), 0);
        }
    }

    /// <summary>
    /// Picks the equipment to warn about among the occupied slots. Quality 3 and above always
    /// qualifies, and the highest quality wins, with the first of equal ones kept. Quality 2
    /// qualifies only when some battle role has an empty matching slot or a lower-quality piece in
    /// it, and it never replaces a higher pick. Quality below 2 is never picked.
    /// </summary>
    Equip isGetTip()
    {
        Equip equipTipData = null;
        for (int i = 0; i < willDecompItemList.Count; i++)
        {
            if (willDecompItemList[i].state)
            {
                Equip e = willDecompItemList[i].equip;
                if (e != null)
                {
                    if (ItemPrototypeLoad.GetItemPrototype(e.itemid).quality >= 3)
                    {
                        if (equipTipData == null)
                        {
                            equipTipData = e;
                        }
                        if (ItemPrototypeLoad.GetItemPrototype(equipTipData.itemid).quality < ItemPrototypeLoad.GetItemPrototype(e.itemid).quality)
                            equipTipData = e;
                    }
                    else if (ItemPrototypeLoad.GetItemPrototype(e.itemid).quality == 2)
                    {
                        List<RoleData> roleList = new List<RoleData>();
                        // Battle roles are read by index from 0 to the battle role count minus 1.
                        for (int j = 0; j < GameData.instance.summoner.GetBattleRoleCnt(); j++)
                        {
                            roleList.Add(GameData.instance.summoner.GetBattleRoleDataByID(j));
                        }
                        foreach (var role in roleList)
                        {
                            Dictionary<int, Equip> slotEquips = role.equipAgent.GetSlotEquips();
                            // Checks every slot id that accepts this equipment's type.
                            List<int> slotList = ItemSlotLoad.GetSlotIdByItemType(e.prototype.type);
                            for (int k = 0; k < slotList.Count; k++)
                            {
                                if (slotEquips.ContainsKey(slotList[k]))
                                {
                                    var item = slotEquips[slotList[k]];
                                    if (ItemPrototypeLoad.GetItemPrototype(item.itemid).quality < ItemPrototypeLoad.GetItemPrototype(e.itemid).quality)
                                    {
                                        // Uses <= so a later quality-2 piece replaces an earlier
                                        // quality-2 pick but not a quality-3 pick.
                                        if (equipTipData == null ||
                                            (ItemPrototypeLoad.GetItemPrototype(equipTipData.itemid).quality <= ItemPrototypeLoad.GetItemPrototype(e.itemid).quality))
                                            equipTipData = e;
                                    }
                                }
                                else
                                {
                                    if (equipTipData == null || ItemPrototypeLoad.GetItemPrototype(equipTipData.itemid).quality <= ItemPrototypeLoad.GetItemPrototype(e.itemid).quality)
                                        equipTipData = e;
                                }
                            }
                        }
                    }
                }
            }
        }
        return equipTipData;
    }

    public void SuccessDecomposition()
    {
        texiaoPanel.gameObject.SetActive(true);
        if (enterTip.gameObject.activeSelf)
        {
            enterTip.gameObject.SetActive(false);
        }
        PlayEffect();
    }

    void PlayEffect()
    {
        //播放音效
        SndManage.PlayUISnd(SndManage.UISndType.ui_gear_lp);

        int index = 0;
        foreach (var w in willDecompItemList)
        {
            // Plays the decompose effect on each occupied slot; both branches make the same call.
            if (w.state)
            {
                if (index == decomEquipIdList.Count - 1)
                {
                    UIHelper.PlayerEffect(w.gameObject, "fx_ui_zhuangbeifenjie", 4000);
                }
                else
                {
                    UIHelper.PlayerEffect(w.gameObject, "fx_ui_zhuangbeifenjie", 4000);
                }
                index++;
            }
        }

        UIPanelHintEffect.HintType _hintType = new UIPanelHintEffect.HintType();
        _hintType.effectPanel = null;
        _hintType.effectType = UIPanelHintEffect.EffectType.Dispose;
        // FinishEffect runs when the hint effect panel closes.
        _hintType.onCloseCallback = FinishEffect;
        _hintType.itemIDAndCount = null;
        UIPanelBase.Show<UIPanelHintEffect>(_hintType);
    }

    void FinishEffect()
    {
        // The list is refreshed first, then the effect panel is hidden and the slots are cleared.
        decompositionPanel.Refresh();
        texiaoPanel.gameObject.SetActive(false);
        Clear();
    }
}
