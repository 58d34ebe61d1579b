/*
 * Middle part of the equipment panel. It switches between the slot view, an equipment list and an
 * equipment detail view. InitData hides both sub-contents and then initializes them with this
 * controller and the role. Each switch hides the other sub-content and toggles the panel's role
 * view: shown for the slot view, hidden for the list and the detail view.
 */
using UnityEngine;

/// <summary>
/// 装备界面 装备栏 控制管理者
/// </summary>
public class UIHeroInfoEquipMiddle : MonoBehaviour
{

    public UIHeroInfoEquip equipInfo;                           //装备面板的根控制
    public UIHeroInfoEquipLeft leftContent;                     //装备界面  左
    public UIHeroInfoEquipMiddle middleContent;                 //装备界面  中
    public UIHeroInfoEquipRight rightContent;                   //装备界面  右
    public UIHeroInfoEquipMiddle_equipList content_equipList;   //列表
    public UIHeroInfoEquipMiddle_equipAttri content_equipAttri; //详情

    RoleData pRoleData;

    public void InitData(RoleData roleData)
    {
        pRoleData = roleData;
        content_equipList.gameObject.SetActive(false);
        content_equipAttri.gameObject.SetActive(false);
        content_equipList.Init(this, roleData);
        content_equipAttri.Init(this, roleData);
    }




    #region 若干内容切换


    //切换到装备栏
    public void ChangeToContent_1()
    {
        
        // Going back to the slot view means both sub-contents are hidden and the role model is
        // shown again.
        if (content_equipList.gameObject.activeSelf)
        {
            content_equipList.gameObject.SetActive(false);
        }
        if (content_equipAttri.gameObject.activeSelf)
        {
            content_equipAttri.gameObject.SetActive(false);
        }

        UIHeroInfoPanel.instance.SetRoleViewShow(true);
    }

    //切换到列表
    public void ChangeToContent_equipList(UIHeroInfoEquipItemSlot slotEquip, int slotIndex,Equip equip = null)
    {
        // The list is filled only after it is activated. The optional equip is passed on to
        // SetSlotItemList, with null by default.
        UIHeroInfoPanel.instance.SetRoleViewShow(false);

        if (content_equipAttri.gameObject.activeSelf)
        {
            content_equipAttri.gameObject.SetActive(false);
        }
        content_equipList.gameObject.SetActive(true);
        content_equipList.SetSlotItemList(slotEquip, slotIndex,equip);
    }

    //切换到详情
    public void ChangeToContent_equipAttri(UIHeroInfoEquipItemSlot slotEquip,Equip equip)
    {
        // Same order as the list switch: hide the role view, hide the other content, show this
        // one, then fill it with the slot and its equip.
        UIHeroInfoPanel.instance.SetRoleViewShow(false);
        if (content_equipList.gameObject.activeSelf)
        {
            content_equipList.gameObject.SetActive(false);
        }
        content_equipAttri.gameObject.SetActive(true);
        content_equipAttri.SetItemData(slotEquip, equip);
    }
    #endregion
}
