/*
 * Confirmation panel for upgrading to the highest reachable level. It opens with either an Equip
 * or an UpgradeToMaxTipDes. With an Equip, the text comes from the upgrade agent and confirming
 * sends EquipUpgradeToMax. With an UpgradeToMaxTipDes, the panel uses the cost fields and action
 * carried inside it. Enter runs the stored action once and then clears it, so further clicks do
 * nothing until the panel is updated again.
 */
using System;
using UnityEngine;

public class UIEquipEnterUpgradeToMax : UIPanelBase
{
    /// <summary>
    /// Set in Awake, so it refers to the most recently awoken panel. Close is a no-op while it is
    /// null.
    /// </summary>
    public static UIEquipEnterUpgradeToMax instance;
    public UILabel consumeText;
    public UIButton button_cancel;
    public UIButton button_enter;
    public Equip equipData;

    private Action func;

    private void Awake()
    {
        instance = this;
        EventDelegate.Set(button_cancel.onClick, Cancel);
        EventDelegate.Set(button_enter.onClick, Enter);
    }
    public static void Close()
    {
        if (instance!=null)
        {
            instance.ClosePanel();
        }
    }
    public static void Open(object parms)
    {
        UIEquipEnterUpgradeToMax.Show<UIEquipEnterUpgradeToMax>(parms);
    }
    /// <summary>
    /// Wraps the arguments in an UpgradeToMaxTipDes, so UpdatePanel takes its second branch.
    /// </summary>
    public static void Open(int costNum,string costItemId,string typeDes,int beginLevel ,int endlevel,Action func)
    {
        UpgradeToMaxTipDes upgradeToMaxTipDes = new UpgradeToMaxTipDes(costNum, costItemId, typeDes, beginLevel, endlevel, func);
        UIEquipEnterUpgradeToMax.Show<UIEquipEnterUpgradeToMax>(upgradeToMaxTipDes);
    }
    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
    }

    public override void UpdatePanel(object parms)
    {
        if (parms is Equip )
        {
            InitEquip((Equip)parms);
            // The action reads the equipData field when it runs. InitEquip has stored the piece by
            // then.
            func = () =>
            {
                Singleton<UpgradeNetMessge>.Instance.EquipUpgradeToMax(equipData);
            };
        }
        else if (parms is UpgradeToMaxTipDes)
        {
            Init((UpgradeToMaxTipDes)parms);
        }
        
    }
    public void Init(UpgradeToMaxTipDes tipDes)
    {
        string itemId = mainThread.itemManager.GetItemNameNoCorlor(tipDes.costItemId);
        // Gold costs go through Money.GetGoldShow. Any other cost shows as a plain number.
        string moneyShow = tipDes.costItemId == Money.GoldItemId ? Money.GetGoldShow(tipDes.costNum) : tipDes.costNum.ToString();
        consumeText.text = StrUtil.GetStr("是否花费[f1cf56]{0}[ffffff]{1}升级该{2}\n[66ceff]{3}级-->{4}级", moneyShow, itemId, tipDes.typeDes, tipDes.beginLevel, tipDes.endLevel);
        func = tipDes.func;
    }
    public void InitEquip(Equip equipData)
    {
        this.equipData = equipData;
        //计算玩家现在可升级的最大等级和需要的金币数量
        int[] arry = GameData.instance.summoner.roleData.equipAgent.m_upgradeAgentNew.GetCanUpgradeData((int)equipData.level, GameData.instance.summoner.level);
        if (arry!=null)
        {
            consumeText.text = StrUtil.GetStr("是否花费[f1cf56]{0}[ffffff]金币升级该装备\n[66ceff]{1}级-->{2}级", Money.GetGoldShow(arry[0]), equipData.level, arry[1]);
        }
        else
        {
            consumeText.text = StrUtil.GetStr("金币不足");
        }
    }
    private void Cancel()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_close);
        ClosePanel();
    }
    private void Enter()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_confirm);
        if (func!=null)
        {
            func();
            func = null;
        }
    }
    /// <summary>
    /// Only deactivates the GameObject. It does not go through ClosePanel.
    /// </summary>
    public void ReceiveResult()
    {
        this.gameObject.SetActive(false);
    }
}
/// <summary>
/// Carries the text fields and confirm action for the generic form of the panel.
/// </summary>
public class UpgradeToMaxTipDes
{
    public int costNum;
    public string costItemId;
    public string typeDes;
    public int beginLevel;
    public int endLevel;
    public Action func;

    public UpgradeToMaxTipDes(int costNum, string costItemId, string typeDes, int beginLevel, int endLevel ,Action func)
    {
        this.costNum = costNum;
        this.costItemId = costItemId;
        this.typeDes = typeDes;
        this.beginLevel = beginLevel;
        this.endLevel = endLevel;
        this.func = func;
    }
} 
