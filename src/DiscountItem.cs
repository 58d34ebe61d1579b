/*
 * Shows one discounted gift pack in an activity page. init fills labels from a DiscountData, wires
 * the icon's tip button to a gift panel, and feeds the pack's reward map into an item list. The
 * list pulls entries through a shared dictionary enumerator: canShowNextItem advances it and
 * setDailyItem reads its current entry. updateLeftTime switches between the buy, can't-buy and
 * already-bought states. buy checks currency 1 against the price, then either sends a purchase
 * packet or offers the payment panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class DiscountItem : MonoBehaviour {
    public int id { get; private set; }
    public UILabel m_lblName;
    public UILabel m_lblLeftCount;
    public UILabel m_lblPrice;
    public UIItemIcon m_itemIcon;
    public UIButton m_btnBuy;
    public UIButton m_btnCantBuy;
    public UISprite m_hadBuy;
    public ItemListTemplate itemList;
    private int price { get; set; }
    private Dictionary<string, int> reward;
    /// <summary>
    /// Shared cursor over reward. Only canShowNextItem advances it and setDailyItem reads it, so
    /// for each list slot the advance must come before the read.
    /// </summary>
    private Dictionary<string, int>.Enumerator enumeratorReward; 
    private ActivityPageBase m_page;
    public void init(DiscountData data, ActivityPageBase page) {
        this.id = data.id;
        this.price = data.price;
        this.m_page = page;
        if (m_lblName != null) {
            m_lblName.text = data.name;
        }
        if (m_lblPrice != null) {
            m_lblPrice.text = data.price.ToString();
        }
        // Sets the button state from the remaining count and binds the matching click handler,
        // either buy or cantBuy.
        updateLeftTime(data.leftCount);
        reward = data.rewardMap;
        enumeratorReward = reward.GetEnumerator();
        if (m_itemIcon != null) {
            // The icon shows a fixed configured item rather than a reward entry, and its tip
            // button opens the full reward list.
            m_itemIcon.Init(ConfigQitaLoad.shopItemShowId, 1, false, false, ItemTipsType.ItemSmallTips);

            if (m_itemIcon.btnTip != null)
            {
                EventDelegate.Set(m_itemIcon.btnTip.onClick, showGiftPanel);
            }
        }
        // A fresh enumerator sits before the first entry, so the list's first canShowNextItem call
        // lands on the first reward.
        enumeratorReward = reward.GetEnumerator();
        if (itemList != null)
        {
            itemList.init(canShowNextItem, setDailyItem);
            itemList.updateItem();
        }
    }


    private bool canShowNextItem()
    {
        // Returns false once every reward entry has been visited, which tells the list to stop
        // adding slots.
        return this.enumeratorReward.MoveNext();
    }

    private void setDailyItem(GameObject go)
    {
        UIItemIcon uiIcon = go.GetComponent<UIItemIcon>();
        if (uiIcon != null)
        {
            // Current is only meaningful after a MoveNext call that returned true.
            uiIcon.Init(enumeratorReward.Current.Key, enumeratorReward.Current.Value, false, false, ItemTipsType.ItemSmallTips);
        }
    }
    private void buy() {
        int moneyId = 1;
        // Compares the balance of currency id 1 with price. For example, a balance of 80 against a
        // price of 100 opens the confirm dialog, whose OK runs GoToShop.
        int gold = GameData.instance.summoner.money.GetById(moneyId);

        if (gold < price)
        {
            NGUIManager.instance.hintPanel.ShowComfirm(StrUtil.GetStr("钻石不足，是否前往充值？"),
                UIPanelHint.ComfirmType.OKAndCancel, GoToShop, null, StrUtil.GetStr("是"), StrUtil.GetStr("否"));
        }
        else {
            JSONObject jsonObject = new JSONObject();
            // Stores this item's id on the page before the purchase request is sent.
            m_page.gettingRewardId = this.id;
            jsonObject.put("presentId", id);
            Packet msg = new Packet((ushort)9, (byte)46, jsonObject);
            if (MainThread.instance != null)
                MainThread.instance.net.SocketSend(msg);
        }
    }

    public void ShowOrHideFx() {
        for (int i = 0; i < itemList.getGameObjectCount(); i++) {
            GameObject go = itemList.getGameObject(i);
            UIItemIcon uiIcon = go.GetComponent<UIItemIcon>();
            if (uiIcon != null) {
                // Flips each icon's effect object, so two calls restore the original state.
                uiIcon.effectEx.gameObject.SetActive(!uiIcon.effectEx.gameObject.activeSelf);
            }
        }
    }

    private void cantBuy() {
        NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("今日购买完该礼包"));
    }

    public void updateLeftTime(int count) {
        if(m_lblLeftCount != null) {
            m_lblLeftCount.text = count.ToString();
        }

        if (m_hadBuy != null) {
            m_hadBuy.gameObject.SetActive(false);
        }

        if(m_btnBuy != null && m_btnCantBuy != null) {
            // For a count of 0, the can't-buy button gets the cantBuy handler. When m_hadBuy
            // exists, though, it is shown and the can't-buy button is hidden again, so only the
            // bought marker remains.
            if(count <= 0) {
                m_btnBuy.gameObject.SetActive(false);
                m_btnCantBuy.gameObject.SetActive(true);
                EventDelegate.Set(m_btnCantBuy.onClick, cantBuy);

                if (m_hadBuy != null)
                {
                    m_hadBuy.gameObject.SetActive(true);
                    m_btnCantBuy.gameObject.SetActive(false);
                }
            }
            else {
                m_btnBuy.gameObject.SetActive(true);
                m_btnCantBuy.gameObject.SetActive(false);
                EventDelegate.Set(m_btnBuy.onClick, buy);
            }
        }
    }

    private void GoToShop() {
        ActivityDailyDiscount page = (ActivityDailyDiscount)m_page;

        if (page != null)
        {
            // Hands the page's effect toggle to UIShopInfo and also runs it immediately before the
            // payment panel opens.
            UIShopInfo.func = page.ShowOrHideFx;
            page.ShowOrHideFx();
        }    

        MainThread.instance.nguiManager.paymentOrderAgent.OpenPaymentPanel(UIPanelName.PanelNameType.NONE, null);
    }

    private void showGiftPanel() {
        // Uses its own enumerator to build one key/value string pair per reward, leaving the
        // shared list cursor untouched.
        Dictionary<string, int>.Enumerator e = reward.GetEnumerator();
        List<string[]> list = new List<string[]>();
        while (e.MoveNext()) {
            string[] item = new string[2];
            item[0] = e.Current.Key;
            item[1] = e.Current.Value.ToString();
            list.Add(item);
        }
        UIPanelBase.Show<UIShopGiftShow>(list, false);
    }
}
