/*
 * Right-hand detail panel for one fashion item. It shows the item's attributes, how to get it, its
 * price or remaining time, and several state markers, and it handles wear, take off and buy. Init
 * stores the parent UIFashionShow, the slot index, the role data and an optional table row, then
 * refreshes the display. Later clicks read and write the parent's per-slot prop and model lists
 * and notify the server through SendServer. Buying opens a confirmation whose callback compares
 * the price with the player's balance before the buy request is sent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UiFashionRight : MonoBehaviour
{
    /// <summary>
    /// 属性显示
    /// </summary>
    public UIItemExGroup m_groud;
    /// <summary>
    /// 获得方式石的字
    /// </summary>
    public UILabel m_get_lable;
    /// <summary>
    /// 价格
    /// </summary>
    public UILabel m_price;
    /// <summary>
    /// 倒计时
    /// </summary>
    public UITimeCountDown m_time;
    /// <summary>
    /// iCON图片
    /// </summary>
    public UISprite m_price_spri;
    /// <summary>
    /// 右上角星星
    /// </summary>
    public UIItemEx m_this_ex;
    /// <summary>
    /// 时装时间是否显示
    /// </summary>
    public UIItemEx m_time_ex;
    /// <summary>
    /// 穿戴按钮
    /// </summary>
    public UIButton m_put_btn;
    /// <summary>
    /// 脱掉按钮
    /// </summary>
    public UIButton m_take_btn;
    /// <summary>
    /// 购买按钮
    /// </summary>
    public UIButton m_buy_btn;
    /// <summary>
    /// 购买按钮
    /// </summary>
    public UIItemEx m_btn_Ex;
    public UIScrollView m_scrollview;
    [HideInInspector]
    public ItemShowTip m_itemshow;
    /// <summary>
    /// Slot index into the parent's m_list_propID and m_list_modelID lists.
    /// </summary>
    [HideInInspector]
    public int m_positon;
    private UIFashionShow uifs;
    [HideInInspector]
    public BtnType btnstype;
    private string m_prop_id;
    private RoleData m_roledate;
    private RolePrototype m_role_prototype;
    private FashionInfo fsinfo;
    /// <summary>
    /// Optional table row whose marker changes on wear, take off and expiry; when it is null, those
    /// marker updates are skipped.
    /// </summary>
    private UIFashionTable m_fashionTable;
    /// <summary>
    /// Together with m_name, this holds whatever PriceShow last wrote, and the buy prompt and Sure
    /// read both of them.
    /// </summary>
    private string m_money;
    private string m_name;
    private UIFashionAgent m_fashionAgent;
    public void Init(UIFashionShow parent, int nowcurrent, string propId, RoleData role, UIFashionTable fashionTable = null)
    {
        m_positon = nowcurrent;
        m_prop_id = propId;
        m_roledate = role;
        uifs = parent;
        m_fashionAgent = MainThread.instance.nguiManager.fashionAgent;
        m_role_prototype = RolePrototype.Get(role.roleid);
        m_itemshow = new ItemShowTip(propId, ItemShowTip.ShowType.Fashion);
        fsinfo = FashionInfo.GetInfo(propId);
        m_fashionTable = fashionTable;
        m_scrollview.ResetPosition();
        // The time marker starts at state 1; IsShowTime later sets it to 0 or 2 for time-limited
        // items.
        m_time_ex.SetState(1, true, true);
        // EventDelegate.Set replaces earlier handlers, so calling Init again for another item does
        // not stack clicks.
        EventDelegate.Set(m_put_btn.onClick, OnClickPutBtn);
        EventDelegate.Set(m_take_btn.onClick, OnClickTakeOffBtn);
        EventDelegate.Set(m_buy_btn.onClick, OnClickBuyBtn);
        UpdataThis();
    }
    /// <summary>
    /// 更新状态
    /// </summary>
    private void UpdataThis()
    {
        SetStarEx();
        StartAttributeMessage();
        // The get-way text is written on every refresh, including when SetStarEx already wrote it.
        LableDes();
    }
    /// <summary>
    /// 设置按钮以及物品右上角的星星
    /// </summary>
    private void SetStarEx()
    {
        FashionData fashiondata = m_roledate.fashionData;
        // An owned item gets marker 1 when it is the prop the parent lists for this slot and
        // marker 2 otherwise; in both cases a time-limited item starts a countdown.
        if (fashiondata.IsHave(m_prop_id))
        {
            if (m_prop_id == uifs.m_list_propID[m_positon])
            {
                m_this_ex.SetState(1, true, true);
                IsShowTime(m_prop_id);
            }
            else
            {
                m_this_ex.SetState(2, true, true);
                IsShowTime(m_prop_id);
            }
        }
        else
        {
            // For m_isFormer 1, the marker depends on whether the role owns any fashion: 2 if it
            // does, 1 if not. The buy checks below are then skipped.
            if (fsinfo.m_isFormer == 1)
            {
                m_this_ex.SetState(0, true, true);
                if (fashiondata.IsHaveFashion)
                {
                    m_this_ex.SetState(2, true, true);
                    IsShowTime(m_prop_id);
                }
                else
                {
                    m_this_ex.SetState(1, true, true);
                    IsShowTime(m_prop_id);
                }
                return;
            }
            // A buyable item gets marker 3 when its VIP requirement is above the player's level or
            // its get way is 4, and marker 4 otherwise; a price is shown in each case.
            if (fashiondata.IsCanBuy(m_prop_id))
            {
                if (fsinfo.m_vip > GameData.instance.summoner.VipLevel)
                {
                    m_this_ex.SetState(3, true, true);
                }
                else if (FashionInfo.GetWayId(m_prop_id) == 4)
                {
                    m_this_ex.SetState(3, true, true);
                }
                else
                {
                    m_this_ex.SetState(4, true, true);
                }

                PriceShow();
            }
            else
            {
                // An item that is neither owned nor buyable gets marker 5.
                m_this_ex.SetState(5, true, true);
                LableDes();
            }
        }
    }
    private void IsShowTime(string id)
    {
        FashionData.FashionHaveInfo item = m_roledate.fashionData.GetHaveFashionInfo(id);
        // Only time-limited entries start a countdown.
        if (item.haveTimeLimit == true)
        {
            UpdateTime(id);
        }
    }
    /// <summary>
    /// 获取方式的文字说明
    /// </summary>
    private void LableDes()
    {
        m_get_lable.text = FashionInfo.GetWayDes(m_prop_id);
    }
    /// <summary>
    /// 价格显示
    /// </summary>
    private void PriceShow()
    {
        // Get way 4 switches the button area to state 1 and shows no price; for that way,
        // OnClickBuyBtn opens PANEL_SHOUCHONG instead of buying.
        if (FashionInfo.GetWayId(m_prop_id) == 4)
        {
            m_btn_Ex.SetState(1, true, true);
            return;
        }
        m_btn_Ex.SetState(0, true, true);
        string smallicon = string.Empty;
        Money money = MainThread.instance.itemManager.GetPrice(fsinfo.m_price);
        // When both amounts are positive, the id 1 amount overwrites the id 0 one, so only one
        // price is shown. For example, 500 and 20 display 20 with the RmbItemId icon.
        if (money.GetById(0) > 0)
        {
            m_money = money.GetById(0).ToString();
            smallicon = MainThread.instance.itemManager.GetSmallIconByItemId(Money.GoldItemId);
            m_name = StrUtil.GetStr("金币");
        }
        if (money.GetById(1) > 0)
        {
            m_money = money.GetById(1).ToString();
            smallicon = MainThread.instance.itemManager.GetSmallIconByItemId(Money.RmbItemId);
            m_name = StrUtil.GetStr("钻石");
        } 
        UIHelper.SetItemIcon(m_price_spri, smallicon);
        m_price.text = m_money;
    }
    /// <summary>
    /// 启动属性
    /// </summary>
    private void StartAttributeMessage()
    {
        List<AttributeTip.Tip> tiplist = m_itemshow.tips;
        // One label per tip, formatted as text: value with the value in a color tag.
        m_groud.SetGroupItemCount(tiplist.Count);
        for (int i = 0; i < tiplist.Count; i ++)
        {
            UILabel tempLabel = m_groud.GetItem<UILabel>(i);
            tempLabel.text = string.Format("{0}: [3badee]{1}", tiplist[i].uitext, tiplist[i].uiValue);
        }
    }
    /// <summary>
    /// 点击穿戴按钮后的效果
    /// </summary>
    public void OnClickPutBtn()
    {
        FashionData.FashionHaveInfo item = m_roledate.fashionData.GetHaveFashionInfo(m_prop_id);
        // An expired time-limited item is refused with a hint before anything changes.
        if (item.haveTimeLimit == true)
        {
            DateTime dtime = ServerTimeSynch.GetServerTime();
            if (item.endTime < dtime)
            {
                MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("时装已过期"));
                return;
            }
        }
        // The parent reset runs before this panel writes the slot lists and its own marker.
        uifs.ResetPut();
        if (m_fashionTable != null)
        {
            m_fashionTable.m_IsPutEx.SetState(0, true, true);
        }
        uifs.m_mode.Set(0, fsinfo.m_fashion_modle, null, true, true, false, false, true);
        uifs.m_list_modelID[m_positon] = fsinfo.m_fashion_modle;
        // m_isFormer items change the preview model but are stored and sent as prop id -1, the
        // same value used for taking off.
        if (fsinfo.m_isFormer == 1)
        {
            uifs.m_list_propID[m_positon] = "-1";
            uifs.SendServer("-1");
        }
        else
        {
            uifs.m_list_propID[m_positon] = m_prop_id;
            uifs.SendServer(m_prop_id);
        }
        m_this_ex.SetState(1, true, true);
    }
    /// <summary>
    /// 点击脱下按钮后的效果
    /// </summary>
    public void OnClickTakeOffBtn()
    {
        if (m_fashionTable != null)
        {
            m_fashionTable.m_IsPutEx.SetState(1, true, true);
        }
        // Taking off restores the role prototype's base model, clears the slot to -1 and sets
        // marker 2. EndTime repeats these steps when a countdown ends.
        uifs.m_mode.Set(0, m_role_prototype.modId, null, true, true, false, false, true);
        uifs.m_list_propID[m_positon] = "-1";
        uifs.m_list_modelID[m_positon] = m_role_prototype.modId;
        m_this_ex.SetState(2, true, true);
        uifs.SendServer("-1");
    }
    /// <summary>
    /// 点击购买按钮
    /// </summary>
    private void OnClickBuyBtn()
    {
        // Buy checks run in order: already owned, then get way 4, then get way 3. A click on any
        // other get way does nothing.
        if (m_roledate.fashionData.IsHave(m_prop_id))
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("你已拥有该物品"));
            return;
        }

        if (FashionInfo.GetWayId(m_prop_id) == 4)
        {
            NGUIManager.instance.CloseAllPanelExceptMain(true);
            // Get way 4 closes the other panels and opens PANEL_SHOUCHONG instead of buying.
            MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_SHOUCHONG), null, false);
            return;
        }

        if (FashionInfo.GetWayId(m_prop_id) == 3)
        {
            // Below the VIP requirement, get way 3 only shows the get-way text as a hint.
            if (fsinfo.m_vip > GameData.instance.summoner.VipLevel)
            {
                MainThread.instance.nguiManager.hintPanel.ShowHint(FashionInfo.GetWayDes(m_prop_id));
            }   
            else
            {
                string content = string.Empty;
                // Only the English prompt puts a space between the amount and the currency name.
                if (ComLanguage.instance.UseLanguage == ComLanguage.Language.EN)
                {
                    content = StrUtil.GetStr("您是否确定花") + m_money + " " + m_name + StrUtil.GetStr("购买时装");
                }
                else
                {
                    content = StrUtil.GetStr("您是否确定花") + m_money + m_name + StrUtil.GetStr("购买时装"); 
                }
                string name = StrUtil.GetStr("确定");
                // Sure runs only if the player confirms the dialog.
                MainThread.instance.nguiManager.hintPanel.ShowComfirm(content, UIPanelHint.ComfirmType.OKAndCancel, Sure, name);
                
            }
        }
    }
    private void Sure()
    {
        // m_money must hold a number written by PriceShow, since int.Parse throws on null or
        // non-numeric text. The amount is compared with money.GetById(1), the balance that
        // PriceShow pairs with RmbItemId.
        if (int.Parse(m_money) > GameData.instance.summoner.money.GetById(1))
        {
            string money = m_name + StrUtil.GetStr("不足！购买时装需要") + m_money  + m_name;
            MainThread.instance.nguiManager.hintPanel.ShowHint(money);
        }
        else
        {
            // No local state changes here; only the buy request is sent.
            MainThread.instance.nguiManager.fashionAgent.SendBuy(m_prop_id);
        }
    }
    /// <summary>
    /// 更新时间
    /// </summary>
    public void UpdateTime(string id)
    {
        DateTime serverdate = ServerTimeSynch.GetServerTime();
        TimeSpan timespan = new TimeSpan(0, 0, 10);
        FashionData.FashionHaveInfo item = m_roledate.fashionData.GetHaveFashionInfo(id);
        // A countdown to endTime starts only while server time is still before it, with EndTime as
        // its finish callback. Otherwise the time marker goes straight to state 2.
        if (serverdate < item.endTime)
        {
            m_time.Init(item.endTime, EndTime, "[7ed259]");
            m_time_ex.SetState(0, true, true);
        }
        else
        {
            m_time_ex.SetState(2, true, true);
        }
    }
    private void EndTime()
    {
        // On expiry, the item is taken off in the same way as OnClickTakeOffBtn, and then the time
        // marker is set to 2, as for an item that had already expired.
        if (m_fashionTable != null)
        {
            m_fashionTable.m_IsPutEx.SetState(1, true, true);
        }
        uifs.m_mode.Set(0, m_role_prototype.modId, null, true, true, false, false, true);
        uifs.m_list_propID[m_positon] = "-1";
        uifs.m_list_modelID[m_positon] = m_role_prototype.modId;
        m_this_ex.SetState(2, true, true);
        uifs.SendServer("-1");
        m_time_ex.SetState(2, true, true);
    }
}
