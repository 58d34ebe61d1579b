/*
 * Equipment tips panel that stacks up to three lists in a scroll view: attributes, forward-state
 * suit effects and awakening effects. UpdatePanel fills level, star, forward state and awakening
 * either with defaults (item id, or ItemTipsData of type Item) or from equipTipData (type Equip).
 * InitAttri then builds the lists from those fields. The suit and awakening lists are placed by
 * hand below the lists above them, using label heights or the suit grid's cell height. The guide
 * is paused while the panel is open.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 用于人物界面装备或装备界面装备
/// </summary>
public class UIItemTips4 : UIPanelBase
{
    //物品信息
    public UIItemIcon itemIcon;
    //装备属性列表
    public UIItemList attributeDataList;
    //套装(和合成不同,单独显示)
    public UIItemList suitAttriDataList;
    //觉醒属性
    public UIItemList awakenDataList;

    public UIScrollView view;

    //显示等级，星级
    public UILabel equipTypeText;
    public UILabel levelText;
    public UIEquipStar equipStar;

    /// <summary>
    /// Chinese numerals for 0 through 9. config.forwardLevel is used as the index, so it must lie
    /// in 0 to 9.
    /// </summary>
    public static string[] c_Num1 = { "零", "一", "二", "三", "四", "五", "六", "七", "八", "九" };

    public UIItemEx iconEx;

    private int nowEquipLevel = 0;
    private int nowEquipStar = 0;

    private int nowEquipForwardType;
    private int nowEquipForwardLevel = 0;

    /// <summary>
    /// Replaced on each UpdatePanel. InitAttri reads its Count, so it must be non-null before
    /// InitAttri runs.
    /// </summary>
    private Dictionary<int, AwakenData> nowEquipAwakenData;

    //Role数据，如果有，就会显示套装信息
    private RoleData nowRoleData;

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

            equipStar.gameObject.SetActive(false);

            if (this.gameObject.layer != ComLayer.GetLayer("NGUI"))
            {
                ComLayer.SetLayerInHierarchy(this.gameObject, ComLayer.GetLayer("NGUI"));
            }

            string numDes = StrUtil.GetStr("现有:{0}件", UIGetItemNum.GetitemNum(itemId));
            equipTypeText.text = ItemTypeLoad.Get(itemId).typeName;
            itemIcon.Init(itemId, numDes, false, ItemTipsType.ItemSmallTips, false);

            // Type 23 switches iconEx to state 1 and leaves levelText as it was; other types show
            // Lv1.
            if (ItemPrototypeLoad.GetTypeByItemId(itemId) != 23)
            {
                iconEx.SetState(0, true);

                levelText.text = "Lv1";
            }
            else
            {
                iconEx.SetState(1, true);
            }

            nowEquipLevel = 1;
            nowEquipStar = 0;
            nowEquipForwardType = -1;
            nowEquipForwardLevel = 0;
            nowEquipAwakenData = new Dictionary<int, AwakenData>();

            InitAttri(itemId);
        }
        else if (parms is ItemTipsData)
        {
            ItemTipsData itemTipsData = (ItemTipsData)parms;
            ComLayer.SetLayerInHierarchy(this.gameObject, ComLayer.GetLayer(itemTipsData.layerName));

            string itemId = itemTipsData.itemId;

            string numDes = StrUtil.GetStr("现有:{0}件", UIGetItemNum.GetitemNum(itemId));
            equipTypeText.text = ItemTypeLoad.Get(itemId).typeName;

            // For Equip, the real level, star, forward state, awakening and role come from the tip
            // data. A getTipsType other than Equip or Item keeps the fields from the previous
            // call.
            if (itemTipsData.getTipsType == ItemTipsData.GetTipsType.Equip)//指武器装备页面
            {
                iconEx.SetState(0, true);

                equipStar.gameObject.SetActive(true);

                equipStar.Init(itemTipsData.equipTipData.star);
                levelText.text = "Lv" + itemTipsData.equipTipData.level;
                nowEquipLevel = itemTipsData.equipTipData.level;
                nowEquipStar = itemTipsData.equipTipData.star;
                nowEquipForwardType = itemTipsData.equipTipData.forwardType;
                nowEquipForwardLevel = itemTipsData.equipTipData.forwardLevel;
                nowEquipAwakenData = itemTipsData.equipTipData.equipAwakenDataDic;
                nowRoleData = itemTipsData.roleData;

                this.itemIcon.Init(itemTipsData.equipTipData, numDes, false, ItemTipsType.ItemSmallTips);
            }
            else if (itemTipsData.getTipsType == ItemTipsData.GetTipsType.Item)//物品或碎片
            {
                equipStar.gameObject.SetActive(false);

                if (ItemPrototypeLoad.GetTypeByItemId(itemId) != 23)
                {
                    iconEx.SetState(0, true);

                    levelText.text = "Lv1";
                }
                else
                {
                    iconEx.SetState(1, true);
                }

                nowEquipLevel = 1;
                nowEquipStar = 0;
                nowEquipForwardType = -1;
                nowEquipForwardLevel = 0;
                nowEquipAwakenData = new Dictionary<int, AwakenData>();

                itemIcon.Init(itemId, numDes, false, ItemTipsType.ItemSmallTips, false);
            }

            InitAttri(itemId);
        }

        UIGuideMgr.StopGuide();
    }

    private void InitAttri(string itemId)
    {
        //装备属性
        EquipTip equipTip = new EquipTip(ItemPrototypeLoad.GetItemPrototype(itemId), nowEquipLevel, nowEquipStar, nowEquipAwakenData, nowEquipForwardType, nowEquipForwardLevel);

        List<AttributeTip.Tip> datalist = equipTip.tips;

        if (equipTip.buffTips.Count > 0)
        {
            AttributeTip.Tip buffAttri = new AttributeTip.Tip();
            buffAttri.uitext = equipTip.buffTips[0];
            datalist.Add(buffAttri);
        }

        attributeDataList.SetList(datalist);
        attributeDataList.ResetPosition();

        #region 获取声明数据
        // A null config means the forward state has no suit, which hides the suit list and changes
        // where the awakening list goes.
        EquipForwardConfig config = UIEquipForwardConfigLoad.GetByForwardState(nowEquipForwardType, nowEquipForwardLevel);

        float lastPosY = 0;

        //装备套装
        if (config != null)
        {
            suitAttriDataList.gameObject.SetActive(true);

            // The suit list starts below the attribute list: the list's Y minus each active row's
            // label height. Example: a list at Y -50 with rows of 20, 20 and 30 puts it at -120.
            // lastPosY keeps this value for the awakening list.
            float posY = attributeDataList.transform.localPosition.y;
            List<UIItemEquipText> nowActive = attributeDataList.GetActive<UIItemEquipText>();
            foreach (UIItemEquipText uiItem in nowActive)
            {
                posY -= uiItem.GetComponent<UILabel>().height;
            }

            lastPosY = posY;

            suitAttriDataList.transform.localPosition = new Vector3(suitAttriDataList.transform.localPosition.x, posY, 0);

            List<AttributeTip.Tip> suitAttri = new List<AttributeTip.Tip>();

            List<List<string>> needStateIdS = UIEquipSuitConfigLoad.GetConfigStateIdList(nowEquipForwardType, nowEquipForwardLevel);

            AttributeTip.Tip oneAttri = new AttributeTip.Tip();

            // Header row: the config name plus the numeral for its forward level, e.g. index 2 for
            // level 2. isActiveShow false hides its marker.
            oneAttri.uitext = StrUtil.GetStr("[de8800]【{0}套装效果】", config.name + c_Num1[config.forwardLevel]);
            oneAttri.isActiveShow = false;

            suitAttri.Add(oneAttri);

            EquipSuitConfig nowConfig = null;

            if (nowRoleData != null)
            {
                // Only with a role is a current suit config looked up from the role's equipment,
                // and only then do the rows show activated or not.
                nowConfig = UIEquipSuitConfigLoad.GetOneConfig(nowRoleData.equipAgent, nowEquipForwardType, nowEquipForwardLevel);
            }

            // Rows are numbered upward from minSuitNumber, one per state id list, using the buff
            // text of the list's first id. A row is active when its number is at most
            // nowConfig.number. Example: minimum 2 and number 3 mark the 2- and 3-piece rows
            // active and the 4-piece row inactive.
            int nowStateNum = UIEquipSuitConfigLoad.minSuitNumber;
            foreach (List<string> stateIds in needStateIdS)
            {
                AttributeTip.Tip attri = new AttributeTip.Tip();
                attri.uitext = StrUtil.GetStr("[fff88c][{0}]套装:[ffffff]{1}", nowStateNum, MainThread.instance.buffManager.GetBuffPrototype(stateIds[0]).explain);
                if (nowConfig != null)
                {
                    attri.isActiveShow = true;
                    if (nowConfig != null && nowStateNum <= nowConfig.number)
                    {
                        attri.isActive = true;
                    }
                    else
                    {
                        attri.isActive = false;
                    }
                }
                else
                {
                    attri.isActiveShow = false;
                }

                suitAttri.Add(attri);

                nowStateNum++;
            }

            suitAttriDataList.SetList(suitAttri);

            suitAttriDataList.ResetPosition();
        }
        else
        {
            suitAttriDataList.gameObject.SetActive(false);
        }

        //是否有觉醒属性
        if (nowEquipAwakenData.Count > 0)
        {
            awakenDataList.gameObject.SetActive(true);

            float posY = 0;
            // Below a suit list, the awakening list goes at lastPosY minus the row count times
            // cellHeight, minus a gap of 3. If the grid is null, its Y stays 0. Without a suit
            // list it sits below the attributes, computed the same way as the suit list.
            if (config != null)//如果有套装
            {
                if (suitAttriDataList.grid != null)
                {
                    posY = lastPosY - suitAttriDataList.itemObjList.Count * suitAttriDataList.grid.cellHeight - 3;
                }
            }
            else
            {
                posY = attributeDataList.transform.localPosition.y;
                List<UIItemEquipText> nowActive = attributeDataList.GetActive<UIItemEquipText>();
                foreach (UIItemEquipText uiItem in nowActive)
                {
                    posY -= uiItem.GetComponent<UILabel>().height;
                }
            }

            awakenDataList.transform.localPosition = new Vector3(awakenDataList.transform.localPosition.x, posY, 0);

            List<AttributeTip.Tip> awakenAttri = new List<AttributeTip.Tip>();

            AttributeTip.Tip oneAttri = new AttributeTip.Tip();

            oneAttri.uitext = StrUtil.GetStr("[de8800]【觉醒效果】");
            oneAttri.isActiveShow = false;

            awakenAttri.Add(oneAttri);

            List<AwakenShow> datas = new List<AwakenShow>();

            foreach (KeyValuePair<int, AwakenData> kv in nowEquipAwakenData)
            {
                datas.Add(new AwakenShow(kv.Key, kv.Value));
            }

            // Entries are shown in ascending openLevel order rather than dictionary order.
            datas.Sort(new System.Comparison<AwakenShow>((a, b) =>
            {
                return a.openLevel - b.openLevel;
            }));

            foreach (AwakenShow awa in datas)
            {
                AttributeTip.Tip attri = new AttributeTip.Tip();
                attri.uitext = UIEquipAwakenAttriConfigLoad.GetAwakenAttriDes(awa.awakenData.type, awa.awakenData.quality, awa.awakenData.level, true);
                attri.isActiveShow = false;

                awakenAttri.Add(attri);
            }

            awakenDataList.SetList(awakenAttri);
            awakenDataList.ResetPosition();
        }
        else
        {
            awakenDataList.gameObject.SetActive(false);
        }

        // The scroll view is reset only after every list has been filled and placed.
        view.ResetPosition();
        #endregion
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
