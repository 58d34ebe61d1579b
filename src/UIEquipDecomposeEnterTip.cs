/*
 * Confirmation popup before decomposition. It names a piece's quality in that quality's colour.
 * Cancel hides the popup. Enter sends the stored id list in a decomposition request and leaves the
 * popup open.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIEquipDecomposeEnterTip : MonoBehaviour
{
    public UILabel contentText;
    public UIButton button_enter;
    public UIButton button_cancel;

    private List<int> decomEquipIdList = new List<int>();
    public void Init(Equip equipRe,List<int> decomEquipIdList)
    {
        // Keeps the caller's list by reference, so Enter sends whatever that list holds at click
        // time.
        this.decomEquipIdList = decomEquipIdList;
        // The quality name goes through StrUtil with a leading space, which is removed before
        // display.
        string qualityname = StrUtil.GetStr(" " + ItemQualityLoad.Get(equipRe.prototype.quality).qualityname);
        contentText.text = StrUtil.GetStr("分解的装备中有{0}[ffffff]装备，是否继续分解"
            , ItemQualityLoad.GetColorDataByItemId(equipRe.itemid) + qualityname.Replace(" ", string.Empty));
        EventDelegate.Set(button_cancel.onClick, Cancel);
        EventDelegate.Set(button_enter.onClick, Enter);
    }
    private void Cancel()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_close);
        this.gameObject.SetActive(false);
    }
    private void Enter()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_confirm);
        Singleton<UpgradeNetMessge>.Instance.SendDecompositionRequest(decomEquipIdList);
    }
}
