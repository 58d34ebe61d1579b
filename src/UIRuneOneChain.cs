/*
 * Fills one row of the rune chain list from a UIRuneChainInfo: stars up to m_star, a button state
 * from ChainState, the activation cost, the owned count and the buff text. A click while the row
 * can be activated checks the owned amount of the cost item. If it is short, the click offers to
 * go to payment; otherwise it asks the rune agent to activate the chain, with ToChageState
 * registered to show the row as active.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
///  符文一行链接描述
/// </summary>
public class UIRuneOneChain : MonoBehaviour
{
    public UIItemEx m_itemEx;
    public UILabel m_haveLable;
    public UILabel m_stateLable;
    public UILabel m_costLable;
    public UIClipSprite m_costSpr;
    public List<GameObject> m_starList;


    private UIRuneChainInfo m_info;
    UIRuneChainInfo.CostInfo m_costInfo;
    private ChainState m_state;
    public void Init(UIRuneChainInfo info,ChainState state)
    {
        if (info == null)
        {
            return;
        }

        // A null info or a missing cost entry leaves the row as it was.
        m_costInfo = UIRuneChainInfo.GetCostInfo(info.m_num, info.m_quality);

        if (m_costInfo == null)
            return;

        for (int i = 0; i < m_starList.Count; i++)
        {
            // With m_star 3 and five star objects, the first three are shown.
            if (i < info.m_star)
            {
                m_starList[i].SetActive(true);
            }
            else
            {
                m_starList[i].SetActive(false);
            }
        }

        m_itemEx.AddClick(OnClickThisBtn);
        m_info = info;
        m_state = state;
        // Activity uses state 0 and shows no cost; CanActivity (1) and NoActivity (2) both show
        // the cost item's icon and amount.
        switch (m_state)
        {
            case ChainState.Activity:
                m_itemEx.SetState(0);
                break;
            case ChainState.CanActivity:
                m_itemEx.SetState(1);
                UIHelper.AutoSetItemIconByID(m_costSpr, m_costInfo.m_CClass.id);
                m_costLable.text = m_costInfo.m_CClass.num.ToString();
                break;
            case ChainState.NoActivity:
                m_itemEx.SetState(2);
                UIHelper.AutoSetItemIconByID(m_costSpr, m_costInfo.m_CClass.id);
                m_costLable.text = m_costInfo.m_CClass.num.ToString();
                break;
        }
        m_haveLable.text = StrUtil.GetStr("【拥有{0}个】", info.m_num);
        m_stateLable.text = MainThread.instance.buffManager.GetBuffPrototype(info.m_stateId).explain;
    }

    private void OnClickThisBtn(UIItemEx ex)
    {
        UIRuneAgent agent = MainThread.instance.nguiManager.runeAgent;
        switch (m_state)
        {
            case ChainState.CanActivity:
                // Owned amount of the cost item against the required amount; when short, the
                // confirm dialog's OK runs ToCharge.
                if (UIGetItemNum.GetitemNum(m_costInfo.m_CClass.id) < m_costInfo.m_CClass.num)
                {
                    string lastStr = StrUtil.GetStr("前往");
                    MainThread.instance.nguiManager.hintPanel.ShowComfirm(ClientCodeMessage.GetText("energy_3"), UIPanelHint.ComfirmType.OKAndCancel, new Action(ToCharge), lastStr);
                }
                else
                {
                    // Set before sending, so the agent holds this row's callback for the
                    // activation request.
                    agent.chainActivityRecall = ToChageState;
                    agent.SendActicity(m_info.m_id);
                }
                break;
            case ChainState.NoActivity:
                // Locked rows only explain the requirement, formatted with m_num.
                MainThread.instance.nguiManager.hintPanel.ShowHint(string.Format(ClientCodeMessage.GetText("rune_chain_open"), m_info.m_num));
                break;
        }
    }

    private void ToCharge()
    {
        // Other panels are closed first, then the payment panel is opened.
        NGUIManager.instance.CloseAllPanelExceptMain(true);
        MainThread.instance.nguiManager.paymentOrderAgent.OpenPaymentPanel(UIPanelName.PanelNameType.NONE, null);
    }

    private void ToChageState()
    {
        m_itemEx.SetState(0);
    }
}
