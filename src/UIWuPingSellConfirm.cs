/*
 * Keeps the chosen count between Open and the server's answer: Open sets the item and the cap, the
 * add and subtract buttons keep the count between 1 and the cap, OK sends the sale through
 * goodTipsAgent, and ReceiveSellResult hides the box and refreshes the goods panel after a
 * successful sale.
 */
using UnityEngine;

/// <summary>
/// The sell box of the goods panel: picks how many of the item to sell (1 to all held), sends the
/// sale, and closes when the server answers (ReceiveSellResult).
/// </summary>
public class UIWuPingSellConfirm : MonoBehaviour
{
    public UILabel numLabel;
    public UIButton button_add;
    public UIButton button_sub;
    public UIButton button_ok;
    public UIButton button_cancel;

    string m_itemId;
    int m_num;
    int m_max;

    public void Open(string itemId, int max)
    {
        m_itemId = itemId;
        m_max = max;
        // With none held (max 0) the count starts at 0; Add and Sub then leave it there and Ok
        // sends nothing.
        m_num = max > 0 ? 1 : 0;
        gameObject.SetActive(true);
        ShowNum();
    }

    public void ReceiveSellResult(bool success)
    {
        NGUIManager.instance.hintPanel.ShowHint(success ? StrUtil.GetStr("出售成功") : StrUtil.GetStr("出售失败"), 0f);
        gameObject.SetActive(false);
        if (success && UIWuPingInfmsPanel.instance != null)
        {
            UIWuPingInfmsPanel.instance.Refresh();
        }
    }

    void ShowNum()
    {
        numLabel.text = m_num.ToString();
    }

    void Add()
    {
        if (m_num < m_max)
        {
            m_num++;
            ShowNum();
        }
    }

    void Sub()
    {
        if (m_num > 1)
        {
            m_num--;
            ShowNum();
        }
    }

    void Ok()
    {
        if (m_num <= 0)
        {
            return;
        }
        // The box stays open here; ReceiveSellResult closes it when the answer comes.
        NGUIManager.instance.goodTipsAgent.RequestSellGoods(m_itemId, m_num);
    }

    void Cancel()
    {
        gameObject.SetActive(false);
    }

    void Awake()
    {
        EventDelegate.Set(button_add.onClick, Add);
        EventDelegate.Set(button_sub.onClick, Sub);
        EventDelegate.Set(button_ok.onClick, Ok);
        EventDelegate.Set(button_cancel.onClick, Cancel);
    }
}
