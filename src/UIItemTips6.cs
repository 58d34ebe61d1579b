/*
 * Shows the tip for one rune item: its icon, star row, quality label, buff description and the
 * list of ways to get it. UpdatePanel fills every part from an item id. It also records that id in
 * UIPanelSkipDepthControl.nowItemId, which a later jump from a get-way entry reads.
 */
using UnityEngine;

public class UIItemTips6 : UIPanelBase {
	public UIItemIcon itemIcon;
	public UIEquipStar runeStar;
	public UILabel qualityDes;
	public UILabel runeDes;
	public UIItemList getWayList;
	
	/// <summary>
	/// The flags and mainThread are set before UpdatePanel, because UpdatePanel reads mainThread
	/// for the get-way lookup.
	/// </summary>
	protected override void InitImp(MainThread thread, object parms)
	{
		isLayerOne = false;
		isCanActiveLast = false;
		mainThread = thread;
		UpdatePanel(parms);
	}

    public override void UpdatePanel(object parms)
    {
        // A parameter of any other type leaves the panel unchanged.
        if (parms is string || parms is ItemTipsData)
        {
            string itemId = string.Empty;
            if (parms is string)
            {
                itemId = (string)parms;
                // A plain id always puts the panel on the NGUI layer. An ItemTipsData uses its own
                // layerName, which defaults to NGUI.
                if (gameObject.layer != ComLayer.GetLayer("NGUI"))
                {
                    ComLayer.SetLayerInHierarchy(gameObject, ComLayer.GetLayer("NGUI"));
                }
            }
            else if (parms is ItemTipsData)
            {
                ItemTipsData data = (ItemTipsData)parms;
                itemId = data.itemId;
                ComLayer.SetLayerInHierarchy(gameObject, ComLayer.GetLayer(data.layerName));
            }
            itemIcon.Init(itemId, 0, false, false, ItemTipsType.ItemSmallTips);
            RuneNewData runeData = GameData.instance.summoner.runeNewData;
            // The star row and the rune state both use config id 1 here.
            int runeConfigId = 1;
            runeStar.Init(runeConfigId);
            RuneStateInfo runeStatus = RuneStateInfo.runeInfo(itemId, runeConfigId);
            int qualityId = ItemQualityLoad.GetQualityIDByItemId(itemId);
            // Ids 10 to 13 map to the four grade labels and 0 clears the text. Any other id keeps
            // the label's earlier text.
            switch (qualityId)
            {
                case 0:
                    qualityDes.text = string.Empty;
                    break;
                case 10://初级
                    qualityDes.text = StrUtil.GetStr("初级");
                    break;
                case 11:
                    qualityDes.text = StrUtil.GetStr("中级");
                    break;
                case 12:
                    qualityDes.text = StrUtil.GetStr("高级");
                    break;
                case 13://终极
                    qualityDes.text = StrUtil.GetStr("终极");
                    break;
            }
            string buffId = runeStatus.m_state_id;
            runeDes.text = MainThread.instance.buffManager.GetBuffPrototype(buffId).explain;
       
            ItemGetWay getWays = mainThread.itemManager.GetItemGetway(itemId);
            // With no ways, the existing list objects are hidden rather than rebuilt.
            if (getWays != null && getWays.wayList.Count > 0)
            {
                getWayList.SetList(getWays.wayList);
                getWayList.ResetPosition();
            }
            else
            {
                foreach (GameObject go in getWayList.itemObjList)
                {
                    go.SetActive(false);
                }
            }
            UIPanelSkipDepthControl.nowItemId = itemId;
        }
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
