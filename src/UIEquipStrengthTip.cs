/*
 * Drives the equipment strengthen panel. It shows the selected equipment's stars, type, current
 * and next-star attribute values, buff lines, costs and success rate, and it sends a strengthen
 * request when the materials suffice. Init stores the equipment and callback and calls InitData,
 * which rebuilds everything from config keyed by quality and current star; SuccessRefresh and
 * FailRefresh run InitData again after the server answers. Strengthen reads back the cost icons
 * that InitData filled, up to activeConsumeCount. It then sends the request directly, or sends it
 * through the confirmation popup when any consumed equipment has level above 1 or any star.
 * costStruct carries one cost entry to those icons.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UIEquipStrengthTip : MonoBehaviour
{

    public delegate void function();
    /// <summary>
    /// Set in OnEnable and cleared in OnDestroy; disabling the panel leaves it set.
    /// </summary>
    public static UIEquipStrengthTip instance;
    public UIEquipStrengthEnterTip enterTip;
    public UIItemIcon itemIcon;                         //装备图标
    public UIItemIcon itemIconOther;                    //装备属性预览图标
    public UILabel level;                               //装备等级
    public UILabel equipTypeText;                       //装备种类文本
    public UIEquipStar star;                            //装备星级
    public UIEquipStar starOther;                       //装备属性预览星级
    public UIButton button_close;                       //关闭按钮
    public Transform attribute_normal;                  //装备普通属性（模板）
    public Transform attribute_special;                 //装备特殊属性（buff）（模板）
    public UIEquipConsumeIcon[] consumeIcon;            //消耗装备图标
    public UIScrollView view1;                          //滚动条
    public string normalAttriColor1;                    //普通属性颜色1
    public string normalAttriColor2;                    //普通属性颜色2
    public float normalAttriVertivalY;                  //普通属性独占高度
    public float normalToSpecialY;
    public float specialAttriVerticalY;                 //特殊属性独占高度
    public UIButton strengthen;                         //强化按钮
    public UIButton strengthen_no;                      //不能强化按钮
    public UILabel strenghenRate;                       //强化概率
    public UILabel strengthenMaxTag;                    //是否达到强化上限表示
    public float firstXVertical;                        //第一个消耗偏移
    public float XVertical;                             //消耗消耗偏移
    public Equip nowEquip;                              //现在操作的装备
    public function fun;                                //强化成功回调

    /// <summary>
    /// Pooled rows whose index 0 is the scene template added in Awake. Clones are only appended,
    /// never destroyed.
    /// </summary>
    private List<Transform> attributeNormalList = new List<Transform>();        //普通属性模板列表
    private List<Transform> attributeSpecialList = new List<Transform>();       //特殊属性列表
    private Equip newEquip;                                                     //新装备
    /// <summary>
    /// Number of cost icons filled by the last full InitData; Strengthen scans only this many. An
    /// early return at the star limit leaves the old value, but Strengthen returns before the scan
    /// in that case.
    /// </summary>
    private int activeConsumeCount;

    void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// 弹窗初始化信息（强化数据显示）
    /// </summary>
    /// <param name="equip">被强化的装备</param>
    /// <param name="fun">强化成功回调</param>
    public void Init(Equip equip, function fun)
    {
        this.fun = fun;
        nowEquip = equip;
        //强化后显示的装备图标
        itemIcon.Init(equip, 0, false, false, ItemTipsType.ItemSmallTips);
        //当前装备图标
        itemIconOther.Init(equip, 0, false, false, ItemTipsType.ItemSmallTips);

        //装备等级
        if (ComLanguage.instance.UseLanguage == ComLanguage.Language.EN)
        {
            // English shows "lvl.5", other languages "Lv5".
            level.text = "lvl." + equip.level.ToString();
        }
        else
        {
            level.text = "Lv" + equip.level.ToString();
        }
        InitData(nowEquip);
    }

    /// <summary>
    /// 强化成功刷新
    /// </summary>
    /// <param name="newEquip"></param>
    public void SuccessRefresh(Equip newEquip)
    {
        this.newEquip = newEquip;
        //播放音效
        SndManage.PlayUISnd(SndManage.UISndType.ui_gear_lp);

        // Later Strengthen calls, the config lookups and the rate text all use the upgraded
        // equipment from here on.
        nowEquip = newEquip;
        InitData(newEquip);

        // Closes the confirmation popup that may have sent the request.
        if (enterTip.gameObject.activeSelf)
        {
            enterTip.gameObject.SetActive(false);
        }

        if (fun != null)
        {
            fun();
        }

        // Shows the strengthen hint effect with no close callback.
        UIPanelHintEffect.HintType _hintType = new UIPanelHintEffect.HintType();
        _hintType.effectPanel = null;
        _hintType.effectType = UIPanelHintEffect.EffectType.Strengthen;
        _hintType.onCloseCallback = null;
        _hintType.itemIDAndCount = null;
        UIPanelBase.Show<UIPanelHintEffect>(_hintType);
    }

    /// <summary>
    /// 强化失败
    /// </summary>
    public void FailRefresh()
    {
        // nowEquip is unchanged, so this only refreshes owned-material counts and the button
        // state.
        InitData(nowEquip);
    }

    /// <summary>
    /// 数据初始化
    /// </summary>
    /// <param name="equip"></param>
    void InitData(Equip equip)
    {
        //星级显示
        star.Init((int)equip.star);
        starOther.Init((int)equip.star);
        // Moves the preview stars left 10 units per extra star: 1 star gives x = -4, 3 stars give
        // -24.
        starOther.transform.localPosition = new Vector3(-4 - 10 * ((int)equip.star - 1),
                                                        starOther.transform.localPosition.y,
                                                        0);

        //装备类型
        equipTypeText.text = ItemTypeLoad.Get(equip.itemid).typeName;

        //隐藏属性列表list
        for (int i = 0; i < attributeNormalList.Count; i++)
        {
            // All normal rows are hidden first, so rows beyond this equipment's attribute count
            // stay hidden.
            if (attributeNormalList[i].gameObject.activeSelf)
            {
                attributeNormalList[i].gameObject.SetActive(false);
            }
        }

        //获取当前装备的描述tip
        EquipTip tip = equip.GetTip();
        // Each entry is read as name, current value and a preview value for star + 1. An empty
        // preview value hides the preview label.
        List<string[]> normalTipSplit = EquipTip.CompareTipByStrength(equip, equip.star + 1);
        int j = 0;
        string color = "";
        foreach (string[] info in normalTipSplit)
        {
            color = normalAttriColor1;
            //展示属性不够，在生成新普通属性模版
            if (j >= attributeNormalList.Count)
            {
                // A clone is made only when j equals the pool size, so the Add stores it at index
                // j.
                GameObject attributeObj = Instantiate(attribute_normal.gameObject) as GameObject;
                attributeObj.transform.parent = attribute_normal.transform.parent;
                attributeObj.transform.localScale = Vector3.one;
                attributeObj.transform.localPosition = attribute_normal.transform.localPosition;
                attributeNormalList.Add(attributeObj.transform);
            }
            // Looks up the child labels "data", "dataNum" and "preview" by name inside each row.
            attributeNormalList[j].FindChild("data").GetComponent<UILabel>().text = info[0];
            attributeNormalList[j].FindChild("dataNum").GetComponent<UILabel>().text = color + "+" + info[1];
            if (!string.IsNullOrEmpty(info[2]))
            {
                attributeNormalList[j].FindChild("preview").GetComponent<UILabel>().gameObject.SetActive(true);
                attributeNormalList[j].FindChild("preview").GetComponent<UILabel>().text = normalAttriColor2 + "+" + info[2];
            }
            else
            {
                attributeNormalList[j].FindChild("preview").GetComponent<UILabel>().gameObject.SetActive(false);
            }
            // Row j sits j * normalAttriVertivalY below the template: with 25, row 2 sits 50
            // lower.
            attributeNormalList[j].localPosition = new Vector3(attributeNormalList[j].transform.localPosition.x,
                                                                  attribute_normal.localPosition.y - j * normalAttriVertivalY,
                                                                  attributeNormalList[j].transform.localPosition.z);
            if (!attributeNormalList[j].gameObject.activeSelf)
            {
                attributeNormalList[j].gameObject.SetActive(true);
            }

            j++;
        }

        //装备特殊属性 隐藏属性list
        for (int i = 0; i < attributeSpecialList.Count; i++)
        {
            if (attributeSpecialList[i].gameObject.activeSelf)
            {
                attributeSpecialList[i].gameObject.SetActive(false);
            }
        }

        float firstBuffAttributeY = 0;
        float specialPositionY = 0;
        // With no normal rows, buff rows start at local y 0. Otherwise they start normalToSpecialY
        // below the last normal row: a last row at -50 and a gap of 40 put the first buff at -90,
        // and each next buff specialAttriVerticalY lower.
        if (j > 0)
        {
            firstBuffAttributeY = attributeNormalList[(j - 1)].localPosition.y;                     //获取最后一条属性的Y轴坐标
            specialPositionY = firstBuffAttributeY - normalToSpecialY;                              //装备特效文本Y坐标
        }
        // Buff lines come from the current equipment's tip, not from the next-star preview.
        List<string> specialInfo = tip.buffTips;
        for (int i = 0; i < specialInfo.Count; i++)
        {
            //已经有已生成的属性栏，直接进行赋值
            if (i < attributeSpecialList.Count)
            {
                attributeSpecialList[i].FindChild("text").GetComponent<UILabel>().text = specialInfo[i];
                // Reused buff rows are positioned again because specialPositionY depends on this
                // equipment's normal row count.
                attributeSpecialList[i].localPosition = new Vector3(attributeSpecialList[i].localPosition.x,
                                                                    specialPositionY - i * specialAttriVerticalY,
                                                                    attributeSpecialList[i].localPosition.z);
                if (!attributeSpecialList[i].gameObject.activeSelf)
                {
                    attributeSpecialList[i].gameObject.SetActive(true);
                }
            }
            else
            {
                GameObject attributeObj = Instantiate(attribute_special.gameObject) as GameObject;
                attributeObj.transform.parent = attribute_special.transform.parent;
                attributeObj.transform.localScale = Vector3.one;
                attributeObj.transform.localPosition = attribute_special.transform.localPosition;
                attributeObj.transform.FindChild("text").GetComponent<UILabel>().text = specialInfo[i];
                attributeObj.transform.localPosition = new Vector3(attributeObj.transform.localPosition.x,
                                                                    specialPositionY - i * specialAttriVerticalY,
                                                                    attributeObj.transform.localPosition.z);
                attributeSpecialList.Add(attributeObj.transform);
                if (!attributeObj.activeSelf)
                {
                    attributeObj.SetActive(true);
                }
            }
        }

        // Resets the scroll view after the content height has changed.
        view1.ResetPosition();

        // Both buttons call Strengthen; it repeats the checks and shows hints when strengthening
        // is not possible.
        EventDelegate.Set(strengthen.onClick, Strengthen);
        EventDelegate.Set(strengthen_no.onClick, Strengthen);

        EventDelegate.Set(button_close.onClick, ClosePanel);

        // Config row for this quality and current star; it supplies limit, the equipment and item
        // costs, the currency cost and the success odds.
        var strengthByKey = UIEquipStrengthenConfigLoad.GetStrengthByKey(equip.prototype.quality, equip.star);

        // At the limit, all cost icons are hidden, the max tag and the disabled button are shown,
        // and the method returns before the costs and rate text are set.
        if (strengthByKey.limit == equip.star)
        {
            for (int i = 0; i < consumeIcon.Length; i++)
            {
                consumeIcon[i].gameObject.SetActive(false);
            }
            strengthenMaxTag.gameObject.SetActive(true);
            strengthen.gameObject.SetActive(false);
            strengthen_no.gameObject.SetActive(true);
            return;
        }
        else
        {
            strengthenMaxTag.gameObject.SetActive(false);
        }

        // Which button shows is decided by the strength agent, not by the cost icons below.
        if (IsCanStrengthen())
        {
            strengthen.gameObject.SetActive(true);
            strengthen_no.gameObject.SetActive(false);
        }
        else
        {
            strengthen.gameObject.SetActive(false);
            strengthen_no.gameObject.SetActive(true);
        }

        //消耗

        List<costStruct> costInfoList = new List<costStruct>();
        // Costs are collected in a fixed order: consumed equipment, each item, then gold. That
        // order sets each icon's slot and x position.
        if (strengthByKey.costEquip > 0)
        {
            costStruct costInfo = new costStruct();
            costInfo.Init(equip, strengthByKey.costEquip);
            costInfoList.Add(costInfo);
        }
        if (strengthByKey.costItem != null)
        {
            foreach (var c in strengthByKey.costItem)
            {
                costStruct itemCostInfo = new costStruct();
                itemCostInfo.Init(c.itemId, c.itemNum);
                costInfoList.Add(itemCostInfo);
            }
        }
        // Converts the config's costCurr through GetPrice and takes the amount at id 0 as the gold
        // cost.
        var costValue = MainThread.instance.itemManager.GetPrice(UIEquipStrengthenConfigLoad.GetStrengthByKey(equip.prototype.quality, equip.star).costCurr);
        if (costValue != null)
        {
            costStruct goldCostInfo = new costStruct();
            goldCostInfo.Init(Money.GoldItemId, costValue.GetById(0));
            costInfoList.Add(goldCostInfo);
        }


        // Places the icons from xBegin in steps of XVertical. With firstXVertical 50, XVertical
        // 100 and 3 costs, xBegin is -100 and the icons land at -100, 0 and 100, which is centred
        // when XVertical is twice firstXVertical.
        float xBegin = -firstXVertical * (costInfoList.Count - 1);

        activeConsumeCount = costInfoList.Count;
        for (int i = 0; i < costInfoList.Count; i++)
        {
            // consumeIcon must hold at least as many icons as there are cost entries, or indexing
            // here throws.
            consumeIcon[i].Init(costInfoList[i]);
            consumeIcon[i].transform.localPosition = new Vector3(xBegin + i * XVertical, consumeIcon[i].transform.localPosition.y,
                                                                    consumeIcon[i].transform.localPosition.z);
            if (!consumeIcon[i].gameObject.activeSelf)
            {
                consumeIcon[i].gameObject.SetActive(true);
            }
        }

        // Hides the icons left over when this star needs fewer costs than the previous one.
        for (int i = costInfoList.Count; i < consumeIcon.Length; i++)
        {
            if (consumeIcon[i].gameObject.activeSelf)
            {
                consumeIcon[i].gameObject.SetActive(false);
            }
        }

        //强化成功率
        strenghenRate.text = StrUtil.GetStr("[f8e9bb]成功率:") + UIEquipStrengthenConfigLoad.GetStrengthByKey(nowEquip.prototype.quality, nowEquip.star).odd / 100f + "%";
    }

    /// <summary>
    /// 是否可以强化
    /// </summary>
    /// <returns></returns>
    bool IsCanStrengthen()
    {
        return GameData.instance.summoner.roleData.equipAgent.m_strengthAgentNew.IsEquipCanStrength(nowEquip);
    }

    /// <summary>
    /// 强化
    /// </summary>
    void Strengthen()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);

        // Repeats the limit check because the disabled button also reaches this method.
        if (UIEquipStrengthenConfigLoad.GetStrengthByKey(nowEquip.prototype.quality, nowEquip.star).limit == nowEquip.star)
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("装备已经强化到最高，无法再次强化"), 0);
            return;
        }

        List<int> dissEquipIds = new List<int>();
        bool equipIsSufficient = true;
        bool itemisSufficient = true;
        string noEnoughItemName = string.Empty;
        int noEnoughCount = 0;

        //剔除原装备
        for (int i = 0; i < activeConsumeCount; i++)
        {
            //材料
            if (consumeIcon[i].consumeType == UIEquipConsumeIcon.ConsumeType.Item)
            {
                // An item icon counts as short when the owned count is below the required count.
                // Short item names are joined with commas, as in "A,B".
                if (consumeIcon[i].gameObject.activeSelf &&
                    consumeIcon[i].costItemNowNum < consumeIcon[i].nowCostItem.itemNum)
                {
                    if (noEnoughCount == 0)
                    {
                        noEnoughItemName += MainThread.instance.itemManager.GetItemNameNoCorlor(consumeIcon[i].nowCostItem.itemId);
                    }
                    else
                    {
                        noEnoughItemName += "," + MainThread.instance.itemManager.GetItemNameNoCorlor(consumeIcon[i].nowCostItem.itemId);
                    }
                    noEnoughCount++;
                    itemisSufficient = false;
                }
            }
            //装备
            else
            {
                // An equipment icon that is short flags the shortage and adds no ids. Otherwise
                // its chosen equipment ids join the list to consume.
                if (consumeIcon[i].costEquipNowNum < consumeIcon[i].nowCostItem.itemNum)
                {
                    equipIsSufficient = false;
                    continue;
                }
                dissEquipIds.AddRange(consumeIcon[i].nowEquipIdList);
            }
        }

        // A missing item is reported before any equipment shortage, and nothing is sent.
        if (!itemisSufficient)
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(noEnoughItemName + StrUtil.GetStr("数量不足"), 0);
            return;
        }

        if (equipIsSufficient)
        {
            List<Equip> equipTipString = new List<Equip>();
            bool state = false;
            foreach (var i in dissEquipIds)
            {
                var equip = GameData.instance.summoner.equip.GetEquip(i);
                // Consumed equipment that has been levelled above 1 or starred needs confirmation,
                // and only those pieces are listed in the popup.
                if (equip.level > 1 || equip.star > 0)
                {
                    state = true;
                    equipTipString.Add(equip);
                }
            }

            if (!state)
            {
                Singleton<UpgradeNetMessge>.Instance.SendStrengthRequest(nowEquip, dissEquipIds);
            }
            else
            {
                enterTip.gameObject.SetActive(true);
                // The action reads nowEquip when the player confirms, and it sends the id list
                // captured here.
                enterTip.Init(equipTipString, new Action(() =>
                {
                    Singleton<UpgradeNetMessge>.Instance.SendStrengthRequest(nowEquip, dissEquipIds);
                }));

            }
        }
        else
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("装备材料不足"), 0);
        }

    }

    /// <summary>
    /// 关闭强化面板
    /// </summary>
    void ClosePanel()
    {
        //音效
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_close);

        this.gameObject.SetActive(false);

        //强化引导
        if (!UIGuideMgr.IsGuidePlaying)
        {
            // Plays guide "13003" when no guide is running, the awaken module is open, the
            // equipment reaches the awaken quality threshold and the first level limit, and that
            // guide is unfinished.
            if (SystemManager.IsModuleOpened(SystemManager.SystemEnum.EquipAwaken) //装备觉醒系统开启
                && ItemQualityLoad.GetQualityIDByItemId(nowEquip.itemid) >= UIEquipAwakenConfigValueLoad.configValue.continuousAwakenEndQuality //装备品质达到觉醒引导要求
                && nowEquip.level >= UIEquipAwakenConfigValueLoad.configValue.AwakenLevelLimit[0] //装备强化等级达到觉醒等级限制
                && UIGuideCheckFinish.IsUnfinishGuide("13003")) //装备强化引导未完成
            {
                UIGuideMgr.PlayGuideImmidiately("13003");
            }
        }
    }

    void Awake()
    {
        // Registers the templates as pool index 0 before any InitData runs.
        attributeNormalList.Add(attribute_normal);
        attributeSpecialList.Add(attribute_special);
    }

    void OnEnable()
    {
        instance = this;
    }

}

/// <summary>
/// 用于保存UIEquipConsumeIcon的数据
/// </summary>
public class costStruct
{
    public string itemId;
    public int itemNum;
    public Equip equip;
    /// <summary>
    /// For item costs, equip stays null.
    /// </summary>
    public void Init(string itemId, int itemNum)
    {
        this.itemId = itemId;
        this.itemNum = itemNum;
    }

    public void Init(Equip equip, int itemNum)
    {
        // The equipment overload keeps the equipment and copies its itemid.
        this.equip = equip;
        itemId = equip.itemid;
        this.itemNum = itemNum;
    }
}
