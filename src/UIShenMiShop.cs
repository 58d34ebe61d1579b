/*
 * A panel with two buttons that open UIDuiHuanPanel on either the equipment exchange shop or the
 * fight spirit shop.
 */
using UnityEngine;

public class UIShenMiShop : UIPanelBase
{
    #region 成员变量
    /// <summary>
    /// 去兑换商店的按钮
    /// </summary>
    public UIButton button_toEquipShop;
    /// <summary>
    /// 去碎片商店的按钮
    /// </summary>
    public UIButton button_toFightSpritShop;
    #endregion

    #region 成员方法
    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        this.isLayerOne = false;

        EventDelegate.Set(this.button_toEquipShop.onClick, () => {
            SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
            UIPanelBase.Show<UIDuiHuanPanel>(ShopCode.Equip, false);
        });
        EventDelegate.Set(this.button_toFightSpritShop.onClick, () => {
            SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
            // The second shop opens only once the SlaveShop module condition is met. Otherwise a
            // hint built from the required level is shown and the click ends.
            if (!SystemManager.IsModuleConditionReach(SystemManager.SystemEnum.SlaveShop))
            {
               
                mainThread.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("斗魂商店功能" + SystemManager.GetModuleLevelCondition(SystemManager.SystemEnum.SlaveShop)+ "级开启"),0.0f);
                return;
            }
            UIPanelBase.Show<UIDuiHuanPanel>(ShopCode.FightSprit, false);
        });
    }

    public override void UpdatePanel(object parms)
    {

    }

    public override void ClosePanel()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_close);
        // The close sound plays before the base class closes the panel.
        base.ClosePanel();
    }
    #endregion
}
