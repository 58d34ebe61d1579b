/*
 * Registers itself with the war studio agent in InitImp and drops that registration in OnDispose,
 * so the agent can feed it through UpdatePanel. UpdatePanel keeps the data in m_data, sizes
 * opGroup to the opponent list and writes each opponent into the first label and sprite of his
 * item. Clicks and the buy-count button check m_data before asking the agent; refresh asks the
 * agent at once.
 */
using UnityEngine;

/// <summary>
/// The rune robbery screen of the war studio (prefab WarStudioRuneInfosPanel): fights left of the
/// day, the player's fight value and the opponents (one item of opGroup each: a click fights him).
/// More fights can be bought up to the buy limit, and the opponents refreshed. The agent shows it
/// again on every answer while it is open.
/// </summary>
public class UIWarStudioRuneInfosPanel : UIPanelBase
{
    public UILabel leftCountLabel;
    public UILabel myFightLabel;
    public UIItemExGroup opGroup;
    public UIButton btnBuyCount;
    public UIButton btnRefresh;
    public UIButton btnClose;

    UIWarStudioAgent agent;
    UIWarStudioRuneInfosData m_data;

    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        agent = mainThread.nguiManager.warStudioAgent;
        agent.RegisterRuneInfosPanel(this);
        EventDelegate.Set(btnBuyCount.onClick, OnBuyCount);
        EventDelegate.Set(btnRefresh.onClick, OnRefresh);
        EventDelegate.Set(btnClose.onClick, ClosePanel);
    }

    protected override void OnDispose()
    {
        // Passing null replaces this panel in the agent's registration.
        agent.RegisterRuneInfosPanel(null);
    }

    public override void UpdatePanel(object parms)
    {
        // m_data is set before the check, so a wrong parms leaves it null: the labels keep their
        // old text, and UpdateLeftCount and opponent clicks then do nothing.
        m_data = parms as UIWarStudioRuneInfosData;
        if (m_data == null)
        {
            return;
        }
        myFightLabel.text = m_data.myFightNum;
        UpdateLeftCount();
        // Item i shows opItemDatas[i]; OnClickOp relies on this order to find the opponent again.
        opGroup.SetGroupItemCount(m_data.opItemDatas.Count);
        for (int i = 0; i < m_data.opItemDatas.Count; i++)
        {
            UIRuneOpItemData op = m_data.opItemDatas[i];
            UIItemEx item = opGroup.GetItem(i);
            UILabel label = item.GetComponentInChildren<UILabel>();
            if (label != null)
            {
                label.text = string.Format("{0} Lv.{1} {2}", op.opSummonerName, op.opSummonerLevel, op.opSummonerFight);
            }
            UISprite icon = item.GetComponentInChildren<UISprite>();
            if (icon != null && !string.IsNullOrEmpty(op.opSummonerIcon))
            {
                UIHelper.SetUISpriteAtlas(icon, op.opSummonerIcon);
            }
            item.AddClick(OnClickOp, true);
        }
    }

    public void UpdateLeftCount()
    {
        if (m_data == null)
        {
            return;
        }
        leftCountLabel.text = string.Format("{0}/{1}", m_data.leftCount, m_data.maxCount);
        // The button turns off once purchases reach the limit, e.g. haveBuyNum 3 with buyLimit 3.
        btnBuyCount.isEnabled = m_data.haveBuyNum < m_data.buyLimit;
    }

    void OnClickOp(UIItemEx item)
    {
        int index = opGroup.m_itemExList.IndexOf(item);
        // Drops clicks on items that have no entry in the current list.
        if (m_data == null || index < 0 || index >= m_data.opItemDatas.Count)
        {
            return;
        }
        if (m_data.leftCount <= 0)
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("挑战次数不足"));
            return;
        }
        agent.RequestFightWithPlaceIndex(m_data.opItemDatas[index].opSummonerId);
    }

    void OnBuyCount()
    {
        // Without data the check is skipped and the request is still sent.
        if (m_data != null && m_data.haveBuyNum >= m_data.buyLimit)
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("购买次数已用完"));
            return;
        }
        agent.RequestBuyRuneCount();
    }

    void OnRefresh()
    {
        agent.RquestRefreshRuneOp();
    }
}
