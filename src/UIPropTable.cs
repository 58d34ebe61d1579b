/*
 * Shows one fashion item row in the fashion screen. It draws the item icon and attribute lines,
 * sets its state display from ownership and from what the parent has selected for the slot, and
 * handles wear, take off, try and stop-trying clicks. Init must run first, because every handler
 * relies on the parent UIFashionShow, the slot index and the FashionInfo it stores. Wearing and
 * taking off update the parent's per-slot prop and model lists, the preview model and the server;
 * trying changes only the preview.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPropTable : MonoBehaviour
{
    public enum BtnState { IN_USE = 0, USE = 1 } // m_itemEx states of SetBtnState: 0 worn, 1 owned and not worn
    public UILabel m_btn_lable;
    /// <summary>
    /// 穿戴按钮
    /// </summary>
    public UIButton m_put_btn;
    public UIButton m_takeoff_btn;
    public UIButton m_try_btn;
    public UIButton m_try_takeoff_btn;
    public List<UILabel> m_attr_lable;
    public GameObject m_lable_go;
    public GameObject m_pre_effect;
    /// <summary>
    /// Slot index into the parent's m_list_propID and m_list_modelID lists.
    /// </summary>
    [HideInInspector]
    public int m_positon;
    private UIFashionShow uifs;
    [HideInInspector]
    public BtnType btnstype;
    public UIItemEx m_itemEx;
    private string m_prop_id;
    private RoleData m_roledate;
    private RolePrototype m_role_prototype;
    private FashionInfo fsinfo;
    public ItemShowTip m_itemshow;
    public void Init(UIFashionShow parent, int nowcurrent, string propId, RoleData role)
    {
        m_positon = nowcurrent;
        m_prop_id = propId;
        m_roledate = role;
        uifs = parent;
        m_role_prototype = RolePrototype.Get(role.roleid);
        fsinfo = FashionInfo.GetInfo(propId);
        m_itemshow = new ItemShowTip(propId, ItemShowTip.ShowType.Normal);
        SetBtnState();
        StartIconFrame(propId);
        StartAttributeMessage(role);
        // EventDelegate.Set replaces earlier handlers, so calling Init again for another item does
        // not stack clicks.
        EventDelegate.Set(m_put_btn.onClick, OnClickPutBtn);
        EventDelegate.Set(m_takeoff_btn.onClick, OnClickTakeOffBtn);
        EventDelegate.Set(m_try_btn.onClick, OnClickTryBtn);
        EventDelegate.Set(m_try_takeoff_btn.onClick, OnClickTryTakeOffBtn);
    }
    /// <summary>
    /// 设置进入后的按钮状态
    /// 三种：
    /// 1.已经装过的装备显示装备中
    /// 2.没有的显示未装备
    /// 3.显示试用中
    /// </summary>
    public void SetBtnState()
    {
        FashionData fashiondata = m_roledate.fashionData;
        // State 0 is set when the item is owned and is the prop the parent lists for this slot, 1
        // when it is owned but not selected, and 3 when it is not owned; state 2 is set only while
        // trying.
        if (fashiondata.IsHave(m_prop_id))
        {
            if (m_prop_id == uifs.m_list_propID[m_positon])
            {
                m_itemEx.SetState(0, true, true);
            }
            else
            {
                m_itemEx.SetState(1, true, true);
            }
        }
        else
        {
            m_itemEx.SetState(3, true, true);
        }
    }
    private void StartIconFrame(string propId)
    {
        // Expects a child named RewardItemPrefab that carries a UIItemIcon.
        var GetIconHolder = transform.FindChild("RewardItemPrefab");
        var iconInit = GetIconHolder.GetComponent<UIItemIcon>();
        iconInit.Init(propId, 0, false, false, ItemTipsType.ItemSmallTips);
    }
    private void StartAttributeMessage(RoleData roledata)
    {
        // Labels are cleared first so text from an earlier item does not remain when this item has
        // fewer tips.
        for (int i = 0; i < m_attr_lable.Count; i ++ )
        {
            m_attr_lable[i].text = string.Empty;
        }
        List<AttributeTip.Tip> tiplist = m_itemshow.tips;
        // Tip i goes to label i as text:value, so the tip count must not exceed the label count.
        for (int i = 0; i < tiplist.Count; i++)
        {
            m_attr_lable[i].text = string.Format("{0}:{1}", tiplist[i].uitext, tiplist[i].uiValue);
        }
    }
    /// <summary>
    /// 点击穿戴按钮后的效果
    /// </summary>
    private void OnClickPutBtn()
    {
        // The parent reset comes before this row sets itself to state 0, so this row's state is
        // the last one applied.
        uifs.ResetState();
        m_pre_effect.SetActive(true);
        // The parent's slot lists record the worn prop and model before the server is told.
        uifs.m_list_propID[m_positon] = m_prop_id;
        uifs.m_list_modelID[m_positon] = fsinfo.m_fashion_modle;
        uifs.m_mode.Set(0, fsinfo.m_fashion_modle, null, true, true, false, false, true);
        m_itemEx.SetState(0, true, true);
        uifs.SendServer(m_prop_id);
        uifs.ResetFIcon(m_prop_id); 
    }
    /// <summary>
    /// 点击脱下按钮后的结果
    /// </summary>
    private void OnClickTakeOffBtn()
    {
        uifs.ResetState();
        m_itemEx.SetState(1, true, true);
        uifs.m_mode.Set(0, m_role_prototype.modId, null, true, true, false, false, true);
        // -1 marks the slot as having no fashion prop, and the model falls back to the role
        // prototype's base model.
        uifs.m_list_propID[m_positon] = "-1";
        uifs.m_list_modelID[m_positon] = m_role_prototype.modId;
        uifs.SendServer("-1");
        uifs.ResetFIcon(uifs.m_list_propID[m_positon]); 
    }
    /// <summary>
    /// 点击试用
    /// </summary>
    private void OnClickTryBtn()
    {
        // Trying touches only the preview model and icon. The parent's slot lists and the server
        // stay unchanged, which lets OnClickTryTakeOffBtn restore the preview from m_list_modelID.
        uifs.ResetBtn();
        m_itemEx.SetState(2, true, true);
        uifs.m_mode.Set(0, fsinfo.m_fashion_modle, null, true, true, false, false, true);
        uifs.ResetFIcon(m_prop_id); 
    }
    /// <summary>
    /// 试用时点击脱掉
    /// </summary>
    private void OnClickTryTakeOffBtn()
    {
        m_itemEx.SetState(3, true, true);
        // Restores whatever the slot currently holds, either the worn fashion model or the base
        // model.
        uifs.m_mode.Set(0, uifs.m_list_modelID[m_positon], null, true, true, false, false, true);
        uifs.ResetFIcon(uifs.m_list_propID[m_positon]); 
    }
}
