/*
 * Handles clicks on notice text links. It strips the "notice=" prefix, then picks a target from
 * the leading tag: the PANEL_SLAVE_DEAW panel, the investment activity page or the payment panel.
 * Unknown tags are logged.
 */
using System;

public class NoticeTextLink
{
    public const string LinkType = "notice=";

    public NoticeTextLink()
    {
    }

    public static void LinkTextOnClick(string linkContent)
    {
        // Replace removes every occurrence, not only the leading one, so each tag is tested at the
        // start of the stripped text.
        string text = linkContent.Replace("notice=", string.Empty);
        if (text.StartsWith("(@Treasure)"))
        {
            MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_SLAVE_DEAW));
        }
        else if (text.StartsWith("(@Investment)"))
        {
            NGUIManager.instance.operatingActivitiesAgent.onOpenActivityPage(UIPanelOperatingActivities.ActivitiesType.InvestReward);
        }
        else if (text.StartsWith("(@VIP)"))
        {
            MainThread.instance.nguiManager.paymentOrderAgent.OpenPaymentPanel(UIPanelName.PanelNameType.NONE, null);
        }
        else
        {
            Debuger.LogError("没有定义的系统公告跳转类型：" + text);
        }
    }

    public enum NoticeLinkType
    {
        Treasure,
        Investment,
        VIP
    }
}
