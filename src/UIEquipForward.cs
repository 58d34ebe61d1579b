/*
 * Panel for choosing and applying an equipment forward type: wind, thunder, fire or ice. On init
 * it registers with the shared UIEquipForwardAgent, and on dispose it unregisters, so the agent
 * can call RefreshShow after a reply. Each preview recomputes the chosen type and target level,
 * the base attributes with that level's boost, the cost icons and the suit effects. ToForward
 * sends the previewed type. ToRecast asks for confirmation before sending a recast request.
 * Closing runs the callback passed in through ForwardData.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIEquipForward : UIPanelBase
{
    public static UIEquipForward instance;
    public UIEquipForwardAgent forwardAgent;
    public UIItemIcon equipIcon;
    public UILabel equipLevel;
    public UILabel equipPosition;
    public UIEquipStar equipStar;
    public UIItemList attriItemList;
    public UIItemList suitEffectList;
    public UIItemEx suitEffextEx;
    public UIItemIconRank iconRank;
    public UILabel forwardNeedLevel;
    public UIButton button_forward;
    public UIButton button_recast;

    public UIItemEx chooseEx;
    public UIButton button_toWind;
    public UIButton button_toThunder;
    public UIButton button_toFire;
    public UIButton button_toIce;

    private Equip nowEquip;
    /// <summary>
    /// ClosePanel invokes this directly, so a ForwardData must have been applied before the panel
    /// closes.
    /// </summary>
    private System.Action func;
    private int nowForwardType;
    private int nowForwardLevel;

    /// <summary>
    /// Set by SuitEffectPreview to true when no config exists for the previewed type and level.
    /// While true, it blocks ToForward.
    /// </summary>
    public bool isUpLimit;
    protected override void InitImp(MainThread thread, object parms)
    {
        isCanActiveLast = false;
        mainThread = thread;
        forwardAgent = mainThread.nguiManager.forwardAgent;
        // The agent keeps this panel until OnDispose clears it.
        forwardAgent.InitForward(this);
        EventDelegate.Set(button_forward.onClick, ToForward);
        EventDelegate.Set(button_recast.onClick, ToRecast);
        EventDelegate.Set(button_toWind.onClick, () =>
        {
            SetPreview((int)EquipForwardDefine.Wind);
        });
        EventDelegate.Set(button_toFire.onClick, () =>
        {
            SetPreview((int)EquipForwardDefine.Fire);
        });
        EventDelegate.Set(button_toThunder.onClick, () =>
        {
            SetPreview((int)EquipForwardDefine.Thunder);
        });
        EventDelegate.Set(button_toIce.onClick, () =>
        {
            SetPreview((int)EquipForwardDefine.Ice);
        });
        UpdatePanel(parms);
    }

    public override void UpdatePanel(object parms)
    {
        if (parms is ForwardData)
        {
            ForwardData forwardData = (ForwardData)parms;
            this.nowEquip = forwardData.equip;
            this.func = forwardData.func;
            RefreshShow(nowEquip);
        }
        else
        {

        }
    }
    public void RefreshShow(Equip equip)
    {
        SetPreview(equip.forwardType);
    }
    /// <summary>
    /// An unforwarded target defaults to wind at level 1. Any other target uses the piece's current
    /// forwardLevel plus one, whatever type it already has. For example, a piece at wind level 2
    /// previewing fire targets fire level 3. The choice tab state is the type value minus one.
    /// </summary>
    private void SetPreview(int targetForwardType = (int)EquipForwardDefine.Wind)
    {
        int forwardTypePre = (int)EquipForwardDefine.Wind;
        int forwardLevelPre = 1;
        if (targetForwardType == (int)EquipForwardDefine.NoForward)
        {
            chooseEx.SetState(0, true, true);
        }
        else
        {
            chooseEx.SetState(targetForwardType - 1, true, true);
            forwardTypePre = targetForwardType;
            forwardLevelPre = nowEquip.forwardLevel + 1;
        }
        nowForwardType = forwardTypePre;
        nowForwardLevel = forwardLevelPre;
        equipIcon.Init(nowEquip);
        equipLevel.text = "LV" + nowEquip.level;
        equipPosition.text = ItemTypeLoad.Get(nowEquip.itemid).typeName;
        equipStar.Init(nowEquip.star);
        List<ForwardAttri> preForwardAttriList = new List<ForwardAttri>();
        List<AttributeTip.Tip> equipTips = nowEquip.GetTip().tips;
        foreach (AttributeTip.Tip equipTipValName in equipTips)
        {
            // Only base-type attributes get a forward row.
            if (equipTipValName.attriDefine.type == AttributeDefine.Type.BaseType)
            {
                ForwardAttri forwardAttri = new ForwardAttri(equipTipValName, forwardTypePre, forwardLevelPre);
                preForwardAttriList.Add(forwardAttri);
            }
        }
        if (nowEquip.forwardType != (int)EquipForwardDefine.NoForward)
        {
            button_recast.GetComponent<UIItemEx>().SetState((int)EquipForwardDefine.CanConsume, true, true);
        }
        else
        {
            button_recast.GetComponent<UIItemEx>().SetState(1, true, true);
        }
        
        attriItemList.SetList(preForwardAttriList);
        // The cost and suit previews use the same type and level pair. SuitEffectPreview also
        // decides isUpLimit, which ToForward then reads.
        AdvancedCost(forwardTypePre, forwardLevelPre);
        SuitEffectPreview(forwardTypePre, forwardLevelPre);
    }

    private void AdvancedCost(int targetForwardType = (int)EquipForwardDefine.Wind, int targetForwardLevel = 1)
    {
        EquipForwardConfig forwardConfig = UIEquipForwardConfigLoad.GetByForwardState(targetForwardType, targetForwardLevel);
        List<string[]> nowList = new List<string[]>();
        // A missing config gives an empty cost list, so the icon row is cleared.
        if (forwardConfig != null)
        {
            foreach (EquipForwardConfig.ForwardCost itemValName in forwardConfig.forwardCost)
            {
                string[] strArry = new string[] { itemValName.costId, itemValName.costNum.ToString() };
                nowList.Add(strArry);
            }
        }
        iconRank.Init(nowList);
        List<UIItemIcon> itemIconList = iconRank.GetActiveIconList();
        foreach (UIItemIcon unitItemIcon in itemIconList)
        {
            // The back function reads nowForwardType and nowForwardLevel when it runs. So
            // returning from the get-way screen redraws the costs of whatever preview is current
            // then.
            unitItemIcon.onClickOtherFunc = () =>
            {
                UIItemGetWay.backFun = () =>
                {
                    AdvancedCost(nowForwardType, nowForwardLevel);
                };
            };
        }
    }


    private void SuitEffectPreview(int targetForwardType = (int)EquipForwardDefine.Wind, int targetForwardLevel = 1)
    {
        EquipForwardConfig forwardConfig = UIEquipForwardConfigLoad.GetByForwardState(targetForwardType, targetForwardLevel);
        if (forwardConfig != null)
        {
            // The level note appears only while the piece is below the config's needLevel. That
            // does not block ToForward.
            if (nowEquip.level < forwardConfig.needLevel)
            {
                forwardNeedLevel.gameObject.SetActive(true);
                forwardNeedLevel.text = StrUtil.GetStr("*需要装备等级{0}级", forwardConfig.needLevel);
            }
            else
            {
                forwardNeedLevel.gameObject.SetActive(false);
            }
            suitEffextEx.SetState((int)EquipForwardDefine.CanConsume, true, true);
            //获取配置的buffid列表
            List<List<string>> buffConfigList = UIEquipSuitConfigLoad.GetConfigStateIdList(targetForwardType, targetForwardLevel);
            //获取配置的套装件数
            List<SuitAttri> nowSuitAttriList = new List<SuitAttri>();
            // Piece counts start at minSuitNumber and rise by one per buff list. For example, a
            // minimum of 2 with three lists gives 2, 3 and 4 piece rows.
            int minNum = UIEquipSuitConfigLoad.minSuitNumber;
            foreach (List<string> itemList in buffConfigList)
            {
                SuitAttri suitAttri = new SuitAttri(minNum, itemList);
                nowSuitAttriList.Add(suitAttri);
                minNum++;
            }
            suitEffectList.SetList(nowSuitAttriList);
            isUpLimit = false;
        }
        else
        {
            forwardNeedLevel.gameObject.SetActive(false);
            suitEffextEx.SetState(1, true, true);
            isUpLimit = true;
            //已经到达进阶上限，套装效果不改变
        }
    }
    protected override void OnDispose()
    {
        forwardAgent.InitForward(null);
    }
    public override void ClosePanel()
    {
        func();
        base.ClosePanel();
    }
    private void ToForward()
    {
        if (!isUpLimit)
        {
            Singleton<UpgradeNetMessge>.Instance.SendForwardRequest(nowEquip, nowForwardType);
        }
        else
        {
            mainThread.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("该装备进阶已达上限"));
        }
    }

    /// <summary>
    /// Recast is offered only for a forwarded piece. Otherwise a hint explains it cannot be recast.
    /// </summary>
    private void ToRecast()
    {
        if (nowEquip.forwardType != (int)EquipForwardDefine.NoForward)
        {
            mainThread.nguiManager.hintPanel.ShowComfirm(ClientCodeMessage.GetText("ForwardRecastEnterTip"), UIPanelHint.ComfirmType.OKAndCancel, () =>
            {
                Singleton<UpgradeNetMessge>.Instance.RecastForwardRequest(nowEquip.equipid);
            },string.Empty);
        }
        else
        {
            mainThread.nguiManager.hintPanel.ShowHint(ClientCodeMessage.GetText("ForwardRecastNoCanTip"));
        }   
    }
    private void Awake()
    {
        instance = this;
    }
}

/// <summary>
/// Carries the piece to show and the callback the panel runs when it closes.
/// </summary>
public class ForwardData
{
    public Equip equip;
    public System.Action func;

    public ForwardData(Equip equip, System.Action func)
    {
        this.equip = equip;
        this.func = func;
    }
}
