/*
 * Small item tips panel that shows an item icon with its owned count and the list of sources for
 * it. UpdatePanel takes either a bare item id, which forces the NGUI layer, or an ItemTipsData
 * that names the layer. The raw parameter is kept so that OpenEquipTips can open the big tips in
 * the same form. Closing clears UIItemGetWay.fun so that a pending callback does not carry into a
 * later jump.
 */
using UnityEngine;

/// <summary>
/// 不中用的tips界面,简略版
/// </summary>
public class UIItemTips1 : UIPanelBase
{
    //物品信息
    public UIItemIcon itemIcon;
    //获取途径
    public UIItemList itemList;
    public UIButton button_openEquipTips;
    private string nowItemId;
    private ItemTipsData nowTipsData;

    private object nowParms;

    protected override void InitImp(MainThread thread, object parms)
    {
        this.isLayerOne = false;
        this.isCanActiveLast = false;
        this.mainThread = thread;

        EventDelegate.Set(button_openEquipTips.onClick, OpenEquipTips);

        this.UpdatePanel(parms);
    }

    public override void UpdatePanel(object parms)
    {

        this.nowParms = parms;

        if (parms is string)
        {
            string itemId = (string)parms;

            if (this.gameObject.layer != ComLayer.GetLayer("NGUI"))
            {
                ComLayer.SetLayerInHierarchy(this.gameObject, ComLayer.GetLayer("NGUI"));
            }

            nowItemId = itemId;

            string numDes = StrUtil.GetStr("现有:{0}件", UIGetItemNum.GetitemNum(itemId));
            itemIcon.Init(itemId, numDes, false, ItemTipsType.ItemSmallTips, false);
            InitWayData(itemId);
        }
        else if (parms is ItemTipsData)
        {
            ItemTipsData itemTipsData = (ItemTipsData)parms;
            nowTipsData = itemTipsData;

            ComLayer.SetLayerInHierarchy(this.gameObject, ComLayer.GetLayer(itemTipsData.layerName));

            nowItemId = itemTipsData.itemId;

            string numDes = StrUtil.GetStr("现有:{0}件", UIGetItemNum.GetitemNum(nowItemId));
            itemIcon.Init(nowItemId, numDes, false, ItemTipsType.ItemSmallTips, false);
            InitWayData(nowItemId);
        }
    }

    private void InitWayData(string itemId)
    {
        ItemGetWay getWay = this.mainThread.itemManager.GetItemGetway(itemId);
        // With no sources, the pooled rows left from a previous item are hidden instead of
        // refilled.
        if (getWay != null && getWay.wayList.Count > 0)
        {
            itemList.SetList(getWay.wayList);
            itemList.ResetPosition();
        }
        else
        {
            foreach (GameObject itemObj in itemList.itemObjList)
            {
                itemObj.SetActive(false);
            }
        }

        // Stores the item id in a static field of UIPanelSkipDepthControl, the class that
        // UIItemGetWay hands stage jumps to.
        UIPanelSkipDepthControl.nowItemId = itemId;
    }

    private void OpenEquipTips()
    {
        // Only item type id 7 opens the big tips, for the item that GetItemIdBySuipianId maps
        // nowItemId to; the layer is kept when the panel came from ItemTipsData. Any other type
        // just closes this panel.
        if (ItemTypeLoad.Get(nowItemId).id == 7)
        {//显示装备Tips
            if (nowParms is string)
            {
                UIItemTipsManager.GetTips(ItemHomeConfigLoad.GetItemIdBySuipianId(nowItemId), ItemTipsType.ItemBigTips);
            }
            else if (nowParms is ItemTipsData)
            {
                ItemTipsData itemTipsData = new ItemTipsData(ItemHomeConfigLoad.GetItemIdBySuipianId(nowItemId), nowTipsData.layerName);
                UIItemTipsManager.GetTips(itemTipsData, ItemTipsType.ItemBigTips);
            }
        }

        this.ClosePanel();
    }

    protected override void OnDispose()
    {
        base.OnDispose();
    }

    public override void ClosePanel()
    {
        base.ClosePanel();
        UIItemGetWay.fun = null;
    }
}
