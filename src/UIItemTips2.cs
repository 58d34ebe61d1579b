/*
 * Equipment tips panel that lists an item's level-1 attributes and its sources, with the sources
 * block placed below the attributes. InitAttri must run before InitWay. InitAttri fills
 * attributeDataList, stores the row count in activeCount and sets isLoop; InitWay uses all three
 * to compute the Y of wayTrans. Up to allowCount rows fit without moving the block, and extra rows
 * push it down by their label heights. isLoop is reset only in ClosePanel.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 装备
/// </summary>
public class UIItemTips2 : UIPanelBase
{
    //物品信息
    public UIItemIcon itemIcon;
    //装备属性列表
    public float wayFirstPositionY;
    public UIItemList attributeDataList;
    //获取途径
    public UIItemList getWayList;
    public Transform wayTrans;
    public UILabel equipTypeText;

    public int allowCount;
    private int activeCount;
    private bool isLoop;

    protected override void InitImp(MainThread thread, object parms)
    {
        this.isLayerOne = false;
        this.isCanActiveLast = false;
        this.mainThread = thread;

        this.UpdatePanel(parms);
    }

    public override void UpdatePanel(object parms)
    {
        if (parms is string)
        {

            string itemId = (string)parms;

            if (this.gameObject.layer != ComLayer.GetLayer("NGUI"))
            {
                ComLayer.SetLayerInHierarchy(this.gameObject, ComLayer.GetLayer("NGUI"));
            }

            string numDes = StrUtil.GetStr("现有:{0}件", UIGetItemNum.GetitemNum(itemId));
            itemIcon.Init(itemId, numDes, false, ItemTipsType.ItemSmallTips, false);
            equipTypeText.text = ItemTypeLoad.Get(itemId).typeName;
            InitAttri(itemId);
            InitWay(itemId);
        }
        else if (parms is ItemTipsData)
        {
            ItemTipsData itemTipsData = (ItemTipsData)parms;

            ComLayer.SetLayerInHierarchy(this.gameObject, ComLayer.GetLayer(itemTipsData.layerName));

            string itemId = itemTipsData.itemId;

            string numDes = StrUtil.GetStr("现有:{0}件", UIGetItemNum.GetitemNum(itemId));
            itemIcon.Init(itemId, numDes, false, ItemTipsType.ItemSmallTips, false);
            equipTypeText.text = ItemTypeLoad.Get(itemId).typeName;
            InitAttri(itemId);
            InitWay(itemId);
        }
    }

    private void InitAttri(string itemId)
    {
        EquipTip equipTip = new EquipTip(ItemPrototypeLoad.GetItemPrototype(itemId), 1, 0, new Dictionary<int, AwakenData>(), -1, 0);

        List<AttributeTip.Tip> datalist = equipTip.tips;

        // isLoop marks the case where the base rows are one short of allowCount and a buff row is
        // added, so the list is exactly full. Example: allowCount 5 with 4 tips plus a buff gives
        // 5 rows.
        if (datalist.Count == allowCount - 1 && equipTip.buffTips.Count > 0)
        {
            isLoop = true;
        }
        
        // Only the first buff text is shown, as a plain row with no marker.
        if (equipTip.buffTips.Count > 0)
        {
            AttributeTip.Tip buffAttri = new AttributeTip.Tip();
            buffAttri.uitext = equipTip.buffTips[0];
            datalist.Add(buffAttri);
        }

        activeCount = datalist.Count;

        attributeDataList.SetList(datalist);
        attributeDataList.ResetPosition();
    }

    private void InitWay(string itemId)
    {
        //设置获取位置
        if (activeCount <= allowCount)
        {
            float initY = wayFirstPositionY;

            // In the exactly-full case the block shifts by the first row's height minus the last
            // row's, so a taller buff label moves it down. Example: first row 20 and last row 40
            // gives initY = wayFirstPositionY - 20.
            if (isLoop)
            {
                List<GameObject> newAttri = attributeDataList.itemObjList;
                initY += newAttri[0].GetComponent<UILabel>().height;
                initY -= newAttri[allowCount - 1].GetComponent<UILabel>().height;
            }

            wayTrans.localPosition = new Vector3(wayTrans.localPosition.x, initY, 0);
        }
        else
        {
            float initY = wayFirstPositionY;

            List<GameObject> newAttri = attributeDataList.itemObjList;

            // Each row past allowCount lowers the block by its label height. Example: allowCount 4
            // with 6 rows of height 20 moves it 40 down.
            for (int i = allowCount; i < activeCount; i++)
            {
                initY -= newAttri[i].GetComponent<UILabel>().height;
            }

            wayTrans.localPosition = new Vector3(wayTrans.localPosition.x, initY, 0);
        }

        ItemGetWay getWay = this.mainThread.itemManager.GetItemGetway(itemId);
        if (getWay != null && getWay.wayList.Count > 0)
        {
            getWayList.SetList(getWay.wayList);
            getWayList.ResetPosition();
        }
        else
        {
            foreach (GameObject itemObj in getWayList.itemObjList)
            {
                itemObj.SetActive(false);
            }
        }

        UIPanelSkipDepthControl.nowItemId = itemId;
    }

    protected override void OnDispose()
    {
        base.OnDispose();
    }

    public override void ClosePanel()
    {
        base.ClosePanel();
        this.isLoop = false;
        UIItemGetWay.fun = null;
    }
}
