/*
 * Plain item tips panel that shows the icon and owned count and, for item types 7 and 15, a button
 * that leads further. Like the other tips panels, it takes an item id string or an ItemTipsData
 * and keeps both the id and the raw parameter for the button handler. The tutorial guide is paused
 * on every UpdatePanel and resumed on close.
 */
using UnityEngine;

/// <summary>
/// 道具
/// </summary>
public class UIItemTips3 : UIPanelBase
{
    //物品信息
    public UIItemIcon itemIcon;
    //控制面板
    public UIButton button_openEquipTips;

    private string nowItemId;
    private object nowParms;
    private ItemTipsData nowTipsData;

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
            nowItemId = itemId;

            if (this.gameObject.layer != ComLayer.GetLayer("NGUI"))
            {
                ComLayer.SetLayerInHierarchy(this.gameObject, ComLayer.GetLayer("NGUI"));
            }

            string numDes = StrUtil.GetStr("现有:{0}件", UIGetItemNum.GetitemNum(itemId));
            itemIcon.Init(itemId, numDes, false, ItemTipsType.ItemSmallTips, false);
        }
        else if (parms is ItemTipsData)
        {
            ItemTipsData itemTipsData = (ItemTipsData)parms;
            nowTipsData = itemTipsData;
            ComLayer.SetLayerInHierarchy(this.gameObject, ComLayer.GetLayer(itemTipsData.layerName));

            string itemId = itemTipsData.itemId;
            nowItemId = itemId;

            string numDes = StrUtil.GetStr("现有:{0}件", UIGetItemNum.GetitemNum(itemId));
            itemIcon.Init(itemId, numDes, false, ItemTipsType.ItemSmallTips, false);
        }

        // nowItemId is set by one of the branches above. For any other parameter type it still
        // holds the previous item's id.
        if (ItemTypeLoad.Get(nowItemId).id == 7 || ItemTypeLoad.Get(nowItemId).id == 15)
        {
            button_openEquipTips.gameObject.SetActive(true);
        }
        else
        {
            button_openEquipTips.gameObject.SetActive(false);
        }

        UIGuideMgr.StopGuide();
    }

    private void OpenEquipTips()
    {
        // Type 7 opens the small tips for the item that GetItemIdBySuipianId maps to, keeping the
        // layer when the panel was opened with ItemTipsData.
        if (ItemTypeLoad.Get(nowItemId).id == 7)
        {
            if (nowParms is string)
            {
                UIItemTipsManager.GetTips(ItemHomeConfigLoad.GetItemIdBySuipianId(nowItemId), ItemTipsType.ItemSmallTips);
            }
            else if (nowParms is ItemTipsData)
            {
                ItemTipsData itemTipsData = new ItemTipsData(ItemHomeConfigLoad.GetItemIdBySuipianId(nowItemId), nowTipsData.layerName);
                UIItemTipsManager.GetTips(itemTipsData, ItemTipsType.ItemSmallTips);
            }
        }
        else if (ItemTypeLoad.Get(nowItemId).id == 15)
        {
            // Type 15 first closes the reward tip if it is showing. It then opens the hall agent
            // for the role that the role manager links to this item id.
            if (UIGetRewardTip.instance != null && UIGetRewardTip.instance.gameObject.activeSelf)
            {
                UIGetRewardTip.instance.ClosePanel();
            }

            string roleId = mainThread.roleManager.GetHeroPrototypeByOrdersId(nowItemId).roleId;
            RoleData role = GameData.instance.summoner.GetRoleData(roleId);
            NGUIManager.instance.hallAgentNew.CheckOpen(roleId, true);
        }

        // Closing goes through ClosePanel, which also resumes the guide.
        this.ClosePanel();
    }

    protected override void OnDispose()
    {
        base.OnDispose();
    }

    public override void ClosePanel()
    {
        base.ClosePanel();
        UIGuideMgr.ContinueGuide();
    }
}
