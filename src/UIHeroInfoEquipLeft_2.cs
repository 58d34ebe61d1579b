/*
 * Detail-attribute page that lists one row per detail attribute under the template row's parent.
 * Rows are kept in attriTransList and reused on later calls, new ones are cloned from the
 * template, and leftover ones are hidden. Init stores the manager and role, binds the back button
 * and builds the rows.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 装备界面 详细属性
/// </summary>
public class UIHeroInfoEquipLeft_2 : MonoBehaviour
{

    #region 控件信息

    public Transform attriTrans;        //克隆的父物体
    public UIButton button_back;        //切换基础属性

    #endregion
    /// <summary>
    /// Vertical spacing between cloned rows, in the parent's local units.
    /// </summary>
    public float vertical_y;      //属性之间的距离

    public UIScrollView viewDetail;   

    List<Transform> attriTransList = new List<Transform>();    //保存克隆出来的物体

    UIHeroInfoEquipLeft leftManager;
    RoleData pRoleData;

    public void Init(UIHeroInfoEquipLeft left, RoleData roleData)
    {
        pRoleData = roleData;
        leftManager = left;
        EventDelegate.Set(button_back.onClick, ChangeContent);
        InitData(roleData);
    }


    //装备界面详细属性
    void InitData(RoleData roleData)
    {

        //获得需要显示的信息
        List<AttributeTip.Tip> attriList = AttributeTip.GetDetailAttri(roleData.m_attriAgent.RoleAttributeFinalClone(true));
        // Existing rows are reused before new ones are cloned. When Awake has run, index 0 is the
        // template itself.
        for (int i = 0; i < attriList.Count; i++)
        {
            //使用原来的
            if (i < attriTransList.Count)
            {
                attriTransList[i].FindChild("title").GetComponent<UILabel>().text = attriList[i].uitext;
                attriTransList[i].FindChild("data").GetComponent<UILabel>().text = attriList[i].uiValue;
                if (!attriTransList[i].gameObject.activeSelf)
                    attriTransList[i].gameObject.SetActive(true);
            }
            //需要克隆
            else
            {
                GameObject obj = Instantiate(attriTrans.gameObject) as GameObject;
                obj.transform.parent = attriTrans.parent;
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = attriTrans.localPosition;
                obj.transform.FindChild("title").GetComponent<UILabel>().text = attriList[i].uitext;
                obj.transform.FindChild("data").GetComponent<UILabel>().text = attriList[i].uiValue;

                // Each clone sits below the template by i steps. For example, with vertical_y 30,
                // row 3 goes to template y minus 90; x and z are copied from the template.
                obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, attriTrans.localPosition.y - i * vertical_y, obj.transform.localPosition.z);
                if (!obj.activeSelf)
                    obj.SetActive(true);
                attriTransList.Add(obj.transform);
            }
        }
        // When there are fewer attributes than on an earlier call, the extra rows are hidden
        // rather than destroyed, so they can be reused.
        for (int i = attriList.Count; i < attriTransList.Count; i++)
        {
            if (attriTransList[i].gameObject.activeSelf)
                attriTransList[i].gameObject.SetActive(false);
        }

        // Resets the scroll view after the row count may have changed.
        viewDetail.ResetPosition();
    }

    //换页
    void ChangeContent()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        leftManager.ChangeContentActive();
    }


    /// <summary>
    /// Seeds the row list with the template so that it serves as the first row instead of being
    /// cloned.
    /// </summary>
    void Awake()
    {
        attriTransList.Add(attriTrans);
    }
}
