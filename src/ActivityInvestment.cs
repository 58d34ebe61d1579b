/*
 * Runs the investment-plan page, which has two tabs: the investment rewards and the all-people
 * gifts. Both are fed from lists in OperatingActivitiesAgent through ItemListTemplate callbacks
 * set up in init. onReceiveInverst applies the server state, onClickBuyInvestment checks the VIP
 * level and diamonds before sending the buy packet, and onReceiveBuyInvest unlocks the rewards
 * after a successful buy. Claims come back through receiveGetReward and receiveGetAllPeopleGift,
 * which use the base class to mark the claimed item and then refresh the badge and the two tab red
 * dots in updateCountShow.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActivityInvestment : ActivityPageBase
{
    public UILabel[] m_lblCount;
    public UILabel m_lbHaveRewardDesc;
    public UIButton m_btnBuyInvestment;
    public UILabel m_lblBuyInvestment;
    public UILabel m_lblInvestmentNeedStone;
    public UILabel m_lblInvestmentReward;
    public UILabel m_lbBuyVipLimite;
    public UISprite m_sptHasBuy;
    /// <summary>
    /// Tracks whether the player has bought the plan; set by the server state and by a successful
    /// buy, and used to block a second purchase.
    /// </summary>
    bool isBuyInverst;
    public UILabel m_lblInvestmentCanGetCount;
    public GameObject m_objInvestmentCanGetCount;
    GameObject m_objBuyEffect;
    public ItemListTemplate investRewardList;
    public ItemListTemplate allPeopleGiftList;
    public UISprite m_sptInvestPoint;
    public UISprite m_sptAllGiftPoint;
    public UIItemExGroup m_tab;
    public UIPanelOperatingActivities panel;

    public void init()
    {
        if (investRewardList != null)
        {
            investRewardList.init(canShowNextInvestmentRewardItem, setInvestmentRewardItem);
        }

        if (allPeopleGiftList != null)
        {
            allPeopleGiftList.init(canShowNextAllPeopleRewardItem, setAllPeopleRewardItem);
        }
        if (m_btnBuyInvestment != null)
        {
            EventDelegate.Set(m_btnBuyInvestment.onClick, onClickBuyInvestment);
        }
        // Re-applies the group's current count, so the tab items exist before updatePage attaches
        // its selection handler.
        m_tab.SetGroupItemCount(m_tab.Count);
    }
    /// <summary>
    /// Writes the buyer count one digit per label, least significant first and at most four labels.
    /// Example: 1234 gives labels 0 to 3 the values 4, 3, 2 and 1, and anything from 10000 up shows
    /// as 9999. Labels not reached by the loop keep their old text.
    /// </summary>
    public void setCount(int nBuyCount, int nHaveRewardCount, int nLeftRewardCount)
    {
        if (nBuyCount >= 10000)
        {
            nBuyCount = 9999;
        }
        int maxSlot = Mathf.Min(4, m_lblCount.Length);
        for (int i = 0; i < maxSlot; i++)
        {
            int digit = nBuyCount % 10;
            if (m_lblCount[i] != null)
            {
                m_lblCount[i].text = digit.ToString();
            }
            nBuyCount = nBuyCount / 10;
        }

        setGetCount(nHaveRewardCount, nLeftRewardCount);
    }
    public void setGetCount(int nHaveRewardCount, int nLeftRewardCount)
    {
        if (m_lbHaveRewardDesc != null)
        {
            m_lbHaveRewardDesc.text = StrUtil.GetStr("你已领取[f8e9bb]{0}[ffffff]钻石,还可领取[f8e9bb]{1}钻石", nHaveRewardCount, nLeftRewardCount);
        }
    }
    public void onReceiveInverst(JSONObject jsonContent)
    {
        // The "Inverst" spelling must match the server's JSON keys.
        isBuyInverst = jsonContent.getBoolean("buyInverst");
        int nBuyInvesterCount = jsonContent.getInt("buyInverstNum");

        if (m_lblInvestmentNeedStone != null)
        {
            m_lblInvestmentNeedStone.text = ConfigBussness.instance.investBuyNeedStone.ToString();
        }
        if (m_lblInvestmentReward != null)
        {
            m_lblInvestmentReward.text = ConfigBussness.instance.totalInvestReward.ToString();
        }
        if (m_lbBuyVipLimite != null)
        {
            m_lbBuyVipLimite.text = StrUtil.GetStr("VIP{0}可购买", ConfigBussness.instance.investVIP);
        }
        // The diamonds still to claim are the configured total minus what was already claimed;
        // setCount also refreshes the claimed/remaining text.
        setCount(nBuyInvesterCount, OperatingActivitiesAgent.investmentRewardCount, ConfigBussness.instance.totalInvestReward - OperatingActivitiesAgent.investmentRewardCount);
        if (!isBuyInverst)
        {
            if (m_lbBuyVipLimite != null)
            {
                m_lbBuyVipLimite.gameObject.SetActive(true);
            }
            if (m_btnBuyInvestment != null)
            {
                m_btnBuyInvestment.gameObject.SetActive(true);
            }
            if (m_sptHasBuy != null)
            {
                m_sptHasBuy.gameObject.SetActive(false);
            }
        }
        else
        {
            if (m_lbBuyVipLimite != null)
            {
                m_lbBuyVipLimite.gameObject.SetActive(false);
            }
            if (m_btnBuyInvestment != null)
            {
                m_btnBuyInvestment.gameObject.SetActive(false);
            }
            if (m_sptHasBuy != null)
            {
                m_sptHasBuy.gameObject.SetActive(true);
            }
        }

        // The page stays visible while any reward in either list is unclaimed; only when both
        // lists are fully claimed is it hidden.
        bool isHintPanel = false;
        for (int i = 0; i < OperatingActivitiesAgent.investmentRewardDataList.Count; i++)
        {
            if (OperatingActivitiesAgent.investmentRewardDataList[i].haveReward == false)
            {
                isHintPanel = true;
                break;
            }
        }
        if (!isHintPanel)
        {
            for (int i = 0; i < OperatingActivitiesAgent.allPeopleGiftDataList.Count; i++)
            {
                if (OperatingActivitiesAgent.allPeopleGiftDataList[i].haveReward == false)
                {
                    isHintPanel = true;
                    break;
                }
            }
        }
        if (isHintPanel)
        {
            updateCountShow();

        }
        else if (panel!=null)
        {
            panel.hiddenPage(UIPanelOperatingActivities.ActivitiesType.InvestReward, true);
        }

        // Before the player has bought the plan or opened the page, the badge object is shown and
        // its count label hidden; updatePage turns this round on the first visit.
        if (!isBuyInverst&&!OperatingActivitiesAgent.bOpenInvestment)
        {
            m_objInvestmentCanGetCount.gameObject.SetActive(true);
            m_lblInvestmentCanGetCount.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Tells the template whether another row remains; together with setInvestmentRewardItem, which
    /// reads entry currentItemIndex - 1, it walks the whole list.
    /// </summary>
    bool canShowNextInvestmentRewardItem()
    {
        return investRewardList.currentItemIndex < OperatingActivitiesAgent.investmentRewardDataList.Count;
    }

    bool canShowNextAllPeopleRewardItem()
    {
        return allPeopleGiftList.currentItemIndex < OperatingActivitiesAgent.allPeopleGiftDataList.Count;
    }

    void setInvestmentRewardItem(GameObject go)
    {
        // Reads the entry one below currentItemIndex, matching the bound checked in
        // canShowNextInvestmentRewardItem.
        int index = investRewardList.currentItemIndex - 1;
        ActivitiesPresentItem item = go.GetComponent<ActivitiesPresentItem>();
        if (item != null)
        {
            item.init(OperatingActivitiesAgent.investmentRewardDataList[index],this);
        }
    }

    void setAllPeopleRewardItem(GameObject go)
    {
        int index = allPeopleGiftList.currentItemIndex - 1;
        ActivitiesPresentItem item = go.GetComponent<ActivitiesPresentItem>();
        if (item != null)
        {
            item.init(OperatingActivitiesAgent.allPeopleGiftDataList[index], this);
        }
    }

    /// <summary>
    /// Runs after the server confirms a purchase: it unlocks every investment reward and sets each
    /// all-people gift's count to the new buyer total before redrawing both lists. Unlike
    /// onReceiveInverst, it uses the buy button, VIP label and bought sprite without null checks.
    /// </summary>
    public void onReceiveBuyInvest(int nBuyCount)
    {

        isBuyInverst = true;
        setCount(nBuyCount, OperatingActivitiesAgent.investmentRewardCount, ConfigBussness.instance.totalInvestReward - OperatingActivitiesAgent.investmentRewardCount );

        NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("购买成功"), 0f);
        m_lbBuyVipLimite.gameObject.SetActive(false);
        m_btnBuyInvestment.gameObject.SetActive(false);
        m_sptHasBuy.gameObject.SetActive(true);
        int maxCount = OperatingActivitiesAgent.investmentRewardDataList.Count;
        for (int i = 0; i < maxCount; i++)
        {
            OperatingActivitiesAgent.investmentRewardDataList[i].isUnlock = true;
        }
        investRewardList.updateItem();

        int count = OperatingActivitiesAgent.allPeopleGiftDataList.Count;
        for (int i = 0; i < count; i++)
        {
            OperatingActivitiesAgent.allPeopleGiftDataList[i].count = nBuyCount;
        }
        allPeopleGiftList.updateItem();
    }
   
    /// <summary>
    /// The base class finds the claimed item by gettingRewardId, so that id must be set before this
    /// runs.
    /// </summary>
    public void receiveGetReward()
    {
        onReceiveGetReward(investRewardList, OperatingActivitiesAgent.investmentRewardDataList, m_lblInvestmentCanGetCount, m_objInvestmentCanGetCount);
        // Recomputes the claimed and remaining text from investmentRewardCount, which this method
        // does not change itself.
        setGetCount(OperatingActivitiesAgent.investmentRewardCount, ConfigBussness.instance.totalInvestReward - OperatingActivitiesAgent.investmentRewardCount);
        updateCountShow();
    }
    public void receiveGetAllPeopleGift()
    {
        onReceiveGetReward(allPeopleGiftList, OperatingActivitiesAgent.allPeopleGiftDataList, m_lblInvestmentCanGetCount, m_objInvestmentCanGetCount);
        updateCountShow();
    }
    /// <summary>
    /// The shared badge counts claimable rewards from both lists together, while each tab's red dot
    /// counts only its own list.
    /// </summary>
    void updateCountShow()
    {
        List<ActivitiesPresentData> allData = new List<ActivitiesPresentData>(OperatingActivitiesAgent.investmentRewardDataList);
        int count = OperatingActivitiesAgent.allPeopleGiftDataList.Count;
        for (int i = 0; i < count; i++)
        {
            allData.Add(OperatingActivitiesAgent.allPeopleGiftDataList[i]);
        }
        updateCanGetCount(allData, m_objInvestmentCanGetCount, m_lblInvestmentCanGetCount);
        if (OperatingActivitiesAgent.getCanGetCount(OperatingActivitiesAgent.investmentRewardDataList) > 0)
        {
            m_sptInvestPoint.gameObject.SetActive(true);
        }else
        {
            m_sptInvestPoint.gameObject.SetActive(false);
        }
        if(OperatingActivitiesAgent.getCanGetCount(OperatingActivitiesAgent.allPeopleGiftDataList) > 0)
        {
            m_sptAllGiftPoint.gameObject.SetActive(true);
        }
        else
        {
            m_sptAllGiftPoint.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Checks run in order: already bought, then VIP level, then diamond balance. Each failure
    /// shows a hint or a go-to-shop prompt and returns, so the packet is sent only when all three
    /// pass.
    /// </summary>
    void onClickBuyInvestment()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);

        if (isBuyInverst)
        {
            NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("你已经购买了投资计划"), 0f);
            return;
        }

        int vipNeed = ConfigBussness.instance.investVIP;
        if (GameData.instance.summoner.VipLevel < vipNeed)
        {
            NGUIManager.instance.hintPanel.ShowComfirm(StrUtil.GetStr("VIP等级不足，是否前往充值？"), UIPanelHint.ComfirmType.OKAndCancel, GoToShop, null, StrUtil.GetStr("前往"), StrUtil.GetStr("取消"));
            return;
        }

        int needDiamond = ConfigBussness.instance.investBuyNeedStone;

        // Takes the balance from the summoner's currency store with id 1, which is compared
        // against the configured diamond cost.
        int myDimond = GameData.instance.summoner.money.GetById(1);
        if (myDimond < needDiamond)
        {
            NGUIManager.instance.hintPanel.ShowComfirm(StrUtil.GetStr("钻石不足，是否前往充值？"), UIPanelHint.ComfirmType.OKAndCancel, GoToShop, null, StrUtil.GetStr("前往"), StrUtil.GetStr("取消"));
            return;
        }
        JSONObject jsonSend = new JSONObject();
        Packet pk = new Packet(7, 46, jsonSend);
        if (MainThread.instance != null)
        {
            MainThread.instance.net.SocketSend(pk);
        }
    }
    /// <summary>
    /// Attaches the tab handler: index 0 redraws the investment list, index 1 the all-people list,
    /// and any other index is logged as an error.
    /// </summary>
    public void updatePage()
    {
        m_tab.AddSel((UIItemEx itemEx, int idx) => {
            if (idx == 0)
            {
                if (investRewardList != null)
                {
                    investRewardList.updateItem();
                }
                return;
            }
            if (idx == 1)
            {
                if (allPeopleGiftList != null)
                {
                    allPeopleGiftList.updateItem();
                }
                return;
            }
            Debuger.LogError("未知的类型:" + idx);
        }, false);
       
        // The first visit before purchase sets bOpenInvestment, so the badge-object state set in
        // onReceiveInverst is not applied again.
        if (!isBuyInverst && !OperatingActivitiesAgent.bOpenInvestment)
        {
            m_objInvestmentCanGetCount.gameObject.SetActive(false);
            m_lblInvestmentCanGetCount.gameObject.SetActive(true);
            OperatingActivitiesAgent.bOpenInvestment = true;
        }
        // Selects the first tab with the second argument set to true, then refreshes the badge and
        // red dots.
        m_tab.SetSel(0, true);
        updateCountShow(); 
    }
    /// <summary>
    /// Attaches the created effect under the buy button with zero position, no rotation, unit scale
    /// and the button's layer. The reference is stored even when the button or object is null.
    /// </summary>
    void onCreateBuyEffect(GameObject go)
    {
        if (m_btnBuyInvestment != null && go != null)
        {
            Transform trans = go.transform;
            trans.parent = m_btnBuyInvestment.gameObject.transform;
            trans.localPosition = Vector3.zero;
            trans.localRotation = Quaternion.identity;
            trans.localScale = Vector3.one;
            go.layer = m_btnBuyInvestment.gameObject.layer;
        }
        m_objBuyEffect = go;
    }
}
