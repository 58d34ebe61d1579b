/*
 * Shows a scrolling list of the summoner's equipment that shares one item id and lets the player
 * pick one, passing its equipid to onOk. Open wraps the arguments in a Cxt and hands it to
 * ShowPanel. UpdatePanel stores that Cxt and starts SetData, which filters, sorts and fills the
 * rows one frame later. OK and cancel both close the panel before calling their callback. Picking
 * an item that a hero is wearing first asks for confirmation, naming the wearer and the action.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIPanelEquipSelect : UIPanelBase
{
    public class Cxt
    {
        public string itemId = string.Empty;
        public Action<int> onOk;
        public Action onCancel;
        public bool isIngoreMyselfPutOn;//忽略自己已经穿的装备
        /// <summary>
        /// 0 means no equipment is excluded. Otherwise the item with this equipid is left out of
        /// the list.
        /// </summary>
        public int IngoreOneEquipId;//编号为这个id的装备设置被忽略
        public string actionName = string.Empty;//如果是英雄装备被抢，提示的时候会有操作XXX将会消失。
    }

    public UIButton mBtnCancel;
    public UIButton mBtnCancel2;
    public UIButton mBtnOk;
    public UIScrollView mScrollView;
    public UIItemExGroup mGroup;
    public GameObject mArrow;

    private Cxt mCxt;

    public static void Open(string itemId,string actionName, Action<int> onOk, Action onCancel = null,int IngoreOneEquipId = 0)
    {
        // This overload leaves isIngoreMyselfPutOn false, so worn equipment still appears in the
        // list.
        Open(new Cxt() { itemId = itemId, onOk = onOk, onCancel = onCancel,IngoreOneEquipId = IngoreOneEquipId ,actionName = actionName});
    }

    public static void Open(Cxt cxt)
    {
        MainThread.instance.nguiManager.ShowPanel("SelectEquip", cxt, false);
    }

    /// <summary>
    /// Both cancel buttons share OnCancel.
    /// </summary>
    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        EventDelegate.Add(mBtnOk.onClick, OnOk);
        EventDelegate.Add(mBtnCancel.onClick, OnCancel);
        EventDelegate.Add(mBtnCancel2.onClick, OnCancel);
        mScrollView.disableDragIfFits = true;
    }

    public override void UpdatePanel(object parms)
    {
        // Each update replaces mCxt, and the OK and cancel handlers use the Cxt from the latest
        // update.
        mCxt = (Cxt)parms;
        StartCoroutine(SetData());
    }

    /// <summary>
    /// Runs as a coroutine: the first yield delays building the list by one frame.
    /// </summary>
    IEnumerator SetData()
    {
        //1.等待一帧
        yield return 0;
        
        //2.获取列表
        var equips = GameData.instance.summoner.equip.GetEquipCountByItemId(mCxt.itemId);

        //2.1忽略自己已经上阵的装备
        if(mCxt.isIngoreMyselfPutOn)
        {
            // Worn items are gathered first and removed afterwards, because removing from a List
            // during foreach over it throws.
            List<Equip> removeEquips = new List<Equip>();
            foreach(var e in equips)
                if (e.roleData != null)
                    removeEquips.Add(e);

            foreach (var e in removeEquips)
                equips.Remove(e);
        }

        //2.2忽略某个装备的不能出现在装备列表
        if(mCxt.IngoreOneEquipId != 0)
        {
            Equip reEquip = null;
            foreach(var equip in equips)
            {
                if(equip.equipid == mCxt.IngoreOneEquipId)
                {
                    reEquip = equip;
                    break;
                }
            }
            // Only the first match is removed. If nothing matched, Remove(null) leaves the list
            // unchanged.
            equips.Remove(reEquip);
        }


        //3.排序
        equips.Sort((e1, e2) =>
        {
                //3.1未装备的排在前面
            if (e1.roleData == null && e2.roleData != null)
                return -1;

            // Sorts unworn items first, then lower level, then fewer stars. For example, an unworn
            // Lv5 item comes before a worn Lv1 item.
            if (e1.roleData != null && e2.roleData == null)
                return 1;

                //3.2等级低的排在前面
            if (e1.level < e2.level)
                return -1;

            if (e1.level > e2.level)
                return 1;

                //3.3星级低的排在前面
            if (e1.star < e2.star)
                return -1;

            if (e1.star > e2.star)
                return 1;

            // Full ties compare equal, and List.Sort is unstable, so tied items may appear in any
            // order.
            return 0;
        });
        
        //4.处理item
        mGroup.SetGroupItemCount(equips.Count);

        // English uses a different level label format.
        string lvStr = "Lv{0}";
        if (ComLanguage.instance.UseLanguage == ComLanguage.Language.EN)
            lvStr = "lvl.{0}";

        for (int i = 0; i < equips.Count; i++)
        {
            var equip = equips[i];
            var item = mGroup.GetItem<UIEquipSelectItem>(i);
            item.equipId = equip.equipid;
            item.itemIcon.Init(equip.itemid,0, false, false, ItemTipsType.ItemSmallTips);
            item.lv.text = string.Format(lvStr, equip.level);
            
            if (equip.roleData == null)
            {
                item.head.gameObject.SetActive(false);
            }
            else
            {
                item.head.gameObject.SetActive(true);
                UIHelper.SetUISpriteTexture(item.head, equip.roleData.m_rolePrototype.icon);
            }

            item.typeName.text = ItemTypeLoad.Get(equip.itemid).typeName;
            // The number of star icons shown matches the equipment's star count.
            item.stars.SetGroupItemCount((int)equip.star);
        }
        
        // The first row starts selected, which after sorting is the lowest unworn item, so OK
        // works without a tap.
        mGroup.SetSel(0, true);
        mScrollView.ResetPosition();
        // The arrow shows only when the list is too tall to fit without vertical scrolling.
        mArrow.SetActive(mScrollView.shouldMoveVertically);

        GetComponent<UIPanel>().SetDirty();
    }


    /// <summary>
    /// 使用
    /// </summary>
    void OnOk()
    {
        var selItem = mGroup.GetSelItem<UIEquipSelectItem>();
        // With nothing selected, OK does nothing and the panel stays open.
        if (selItem == null)
            return;
        var equip = GameData.instance.summoner.equip.GetEquip(selItem.equipId);
        if (equip.roleData != null)
        {
            // An empty actionName is replaced by a localized default and kept in mCxt.
            if (string.IsNullOrEmpty(mCxt.actionName))
                mCxt.actionName = StrUtil.GetStr("操作");
            string hint = StrUtil.GetStr("{0}为{1}[ff0000]已装备[-]道具\n\n{2}后将会消失，是否继续？", MainThread.instance.itemManager.GetItemName(equip.itemid, false), equip.roleData.m_rolePrototype.name,mCxt.actionName);
            // onOk runs only after the player confirms, and it reads the selected row again at
            // that moment.
            NGUIManager.instance.hintPanel.ShowComfirm(hint, UIPanelHint.ComfirmType.OKAndCancel, () =>
            {
                ClosePanel();
                if (mCxt.onOk != null)
                    mCxt.onOk(mGroup.GetSelItem<UIEquipSelectItem>().equipId);
            }, string.Empty);
        }
        else
        {
            // In both branches the panel closes before onOk receives the equipid.
            ClosePanel();
            if (mCxt.onOk != null)
                mCxt.onOk(mGroup.GetSelItem<UIEquipSelectItem>().equipId);
        }
    }

    /// <summary>
    /// 取消关闭
    /// </summary>
    void OnCancel()
    {
        // onCancel is optional, and the panel closes either way.
        ClosePanel();        
        if (mCxt.onCancel != null)
            mCxt.onCancel();
    }
    

}
