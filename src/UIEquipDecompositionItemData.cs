/*
 * One selectable equipment entry in the decomposition grid. Its selected flag lives in
 * UIEquipInfoDecomposition.instance.equipItemIsChooseDic, keyed by equipment id, and the check
 * mark is kept in step with that flag. Every toggle also hands this entry to
 * UIEquipWillDecompItemManager.instance.Init. Selecting is refused with a hint while that
 * manager's state is false. Deselecting is always allowed.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIEquipDecompositionItemData : MonoBehaviour
{
    public UIItemIcon itemIcon;
    public UILabel level;
    public UIEquipStar star;
    public Equip equipData;
    public UIButton toDecompose;
    public GameObject choose;

    private Dictionary<int,bool> equipItemDic;

    public void Init(Equip equipData)
    {
        this.equipData = equipData;
        itemIcon.Init(equipData);
        // English shows "lvl." plus the level. Other languages show "Lv" plus the level.
        if (ComLanguage.instance.UseLanguage==ComLanguage.Language.EN)
        {
            level.text = "lvl." + equipData.level;
        }
        else
        {
            level.text = "Lv" + equipData.level;
        }
        star.Init(equipData.star);
        EventDelegate.Set(toDecompose.onClick, ToDecompose);
        bool state = false;
        // Holds a reference to the shared dictionary, so writes here are seen by every other
        // entry.
        equipItemDic = UIEquipInfoDecomposition.instance.equipItemIsChooseDic;
        // An unknown id logs an error and leaves state false, so the mark is hidden.
        if (!equipItemDic.TryGetValue(equipData.equipid,out state))
        {
            Debuger.LogError("找不到"+equipData.equipid);
        }
        choose.SetActive(state);
    }
    public void ToDecompose()
    {
        string tipInfo = null;
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        // Selecting checks the manager's state first. Deselecting skips that check.
        if (!choose.activeSelf)
        {
            if (UIEquipWillDecompItemManager.instance.state)
            {
                choose.SetActive(!choose.activeSelf);
                equipItemDic[equipData.equipid] = true;
                UIEquipWillDecompItemManager.instance.Init(this);
            }
            else
            {
                tipInfo = StrUtil.GetStr("分解孔位已满");
                MainThread.instance.nguiManager.hintPanel.ShowHint(tipInfo);
            }
        }
        else
        {
            choose.SetActive(!choose.activeSelf);
            equipItemDic[equipData.equipid] = false;
            UIEquipWillDecompItemManager.instance.Init(this);
        }
    }
    /// <summary>
    /// Hides the mark only when the given equipment is this entry's. It clears that equipment's
    /// dictionary flag and calls ClearOneDecompItem in every case.
    /// </summary>
    public void CheckDecomposeState(Equip equip)
    {
        if (equip.equipid == equipData.equipid)
        {
            this.choose.SetActive(false);
        }
        equipItemDic[equip.equipid] = false;
        UIEquipWillDecompItemManager.instance.ClearOneDecompItem(equip);
    }
}
