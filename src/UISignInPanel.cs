/*
 * Lays out the monthly sign-in grid from the agent's state. init links the panel and agent and
 * sets the red point from ableGetPrize. UpdatePanel sizes the grid to the days of the current
 * server month. Each tile is initialised as claimed, claimable or pending by comparing its index
 * with the shared loginCount. UpdatePanel also sizes the background to the row count and refreshes
 * the count label and red point.
 */
using UnityEngine;
using System;

public class UISignInPanel : MonoBehaviour {

	public UIButton button_close;
    public UIButton button_rewardDes;
    public UILabel signInNum;
    public UISignInRewardGet getReward;
    public UISprite m_redPoint;

    public UIItemExGroup m_group;
    public UISprite[] m_sptMonth;
    

    UISignInAgent signInAgent;

    public UISprite m_bgSpt;
    public UIItemExGroup m_groupLines;

    public void init()
    {
        signInAgent = NGUIManager.instance.signInAgent;
        signInAgent.InitPanel(this);
        if (signInAgent.ableGetPrize)
        {
            if (m_redPoint)
                m_redPoint.gameObject.SetActive(true);
        }
        else
        {
            if (m_redPoint)
                m_redPoint.gameObject.SetActive(false);
        }
        EventDelegate.Set(button_rewardDes.onClick, AppearRewardDes);
    }
    public void UpdatePanel(object parms)
    {
        // The reward list is picked by the agent's month of last login, while the tile count comes
        // from the server clock.
        var list = UISignInRewardConfig.GetSignInListByMonth(signInAgent.dateMonth);
        // The server time is moved back four hours before taking the month. For example, 02:00 on
        // March 1 still counts as February and gives 28 or 29 tiles.
        DateTime dt = ServerTimeSynch.GetServerTime().AddHours(-4);
        int daysNum = DateTime.DaysInMonth(dt.Year, dt.Month);
        m_group.SetGroupItemCount(daysNum);
        for (int i = 0; i < daysNum; i++)
        {
            UISignInRewardData signIndata  = m_group.GetItem<UISignInRewardData>(i);
            if (!signIndata.gameObject.activeSelf)
            {
                signIndata.gameObject.SetActive(true);
            }
            // Tiles before loginCount are claimed, and later ones are pending. The tile at
            // loginCount is claimable only if ableGetPrize. For example, loginCount 3 marks tiles
            // 0 to 2 done and tile 3 claimable.
            if (i < UISignInAgent.loginCount)
            {
                signIndata.Init(this, signInAgent, list[i].itemType, list[i].itemId, list[i].itemNum, isNoNow:false,isYes:true,des:list[i].des,vipLevel:list[i].doubleVipLevel);
            }
            else if (i == UISignInAgent.loginCount)
            {
                if (signInAgent.ableGetPrize)
                {
                    signIndata.Init(this, signInAgent, list[i].itemType, list[i].itemId, list[i].itemNum, isNoNow:true,isYes:false,des:list[i].des,vipLevel:list[i].doubleVipLevel);
                }
                else
                {
                    signIndata.Init(this, signInAgent, list[i].itemType, list[i].itemId, list[i].itemNum, isNoNow:false,isYes:false,des:list[i].des,vipLevel:list[i].doubleVipLevel);
                }
            }
            else
            {
                signIndata.Init(this, signInAgent, list[i].itemType, list[i].itemId, list[i].itemNum, isNoNow:false,isYes:false,des:list[i].des,vipLevel:list[i].doubleVipLevel);
            }
        }
        // Rows hold five tiles, rounded up. 31 days give 6 + 1 = 7 rows and a background 135 * 7 =
        // 945 high.
        int rowNum = daysNum / 5 + (daysNum % 5 > 0 ? 1 : 0);
        if (m_bgSpt != null)
        {
            m_bgSpt.GetComponent<UIWidget>().height = 135 * rowNum;
        }
        if (m_groupLines != null)
        {
            m_groupLines.SetGroupItemCount(rowNum);
        }
        for (int i = 0; i < m_sptMonth.Length; i++)
        {
            m_sptMonth[i].gameObject.SetActive(false);
        }

        signInNum.text = StrUtil.GetStr("本月已累积签到[ffe4ae]{0}[ffffff]次",UISignInAgent.loginCount.ToString());

        if (signInAgent.ableGetPrize)
        {
            if (m_redPoint)
                m_redPoint.gameObject.SetActive(true);
        }
        else
        {
            if (m_redPoint)
                m_redPoint.gameObject.SetActive(false);
        }

    }
    #region private function

    private void AppearRewardDes()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        UIPanelDescEx.Open(RuleState.QianDao);
    }
    #endregion
}
