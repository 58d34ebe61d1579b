/*
 * One decomposition slot. Init shows the equipment icon, marks the slot occupied through state and
 * binds the button so it calls back with this equipment. ClearData hides the icon and frees the
 * slot but keeps equipId and equip. DoEvent only plays the sound while the icon is hidden.
 */
using UnityEngine;

public class UIEquipWillDecompItem : MonoBehaviour
{
    public delegate void function(Equip equip);
    public GameObject itemIconObj;
    public UIItemIcon itemIcon;                     //装备图标   
    public UIButton button_do;                      //装备按钮
    public bool state;
    public function fun;
    public int equipId;
    public Equip equip;
    public void Init(Equip equipData, function fun)
    {
        equipId = equipData.equipid;
        this.equip = equipData;
        itemIconObj.SetActive(true);
        itemIcon.Init(equipData, 0, false, false, ItemTipsType.ItemSmallTips);
        state = true;
        this.fun = fun;

        EventDelegate.Set(button_do.onClick, DoEvent);
    }

    void DoEvent()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        if (!itemIconObj.gameObject.activeSelf)
        {
            return;
        }
        fun(equip);
    }

    public void ClearData()
    {
        itemIconObj.SetActive(false);
        state = false;
    }
}
