/*
 * Relays game notice text to the notice panel. Empty text or "false" goes through the NGUI
 * manager's ShowPanel for the notice panel with false; other text updates the stored panel in
 * place. Until InitPanel stores a panel, text updates and close-enable calls do nothing.
 */
using UnityEngine;

public class UIGameNoticeAgent
{
    public UIGameNoticePanel GNPanel;

    /// <summary>
    /// 初始化配置
    /// </summary>
    /// <param name="panel"></param>
    public void InitPanel(UIGameNoticePanel panel)
    {
        this.GNPanel = panel;
    }

    /// <summary>
    /// 接受数据做应答
    /// </summary>
    /// <param name="text"></param>
    public void ReceiveNoticeData(string text = "")
    {
        if (string.IsNullOrEmpty(text) || text == "false")
        {
            //panel会下滑隐藏，之后pop出栈
            MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_GAMENOTICE), text, false);
        }
        else if (GNPanel != null)
        {
            GNPanel.UpdatePanel(text);
        }
    }

    public void SetEnableClosePanel(bool enableEnter)
    {
        if (GNPanel != null)
        {
            GNPanel.EnableEnter(enableEnter);
        }
    }
}
