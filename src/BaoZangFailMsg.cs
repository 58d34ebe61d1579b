/// <summary>
/// Fail-screen hint of the baoZang kind: IsNeedShow always returns true, and Show opens the
/// slave-draw panel with no parameters.
/// </summary>
public class BaoZangFailMsg:FailMsg
{
    public BaoZangFailMsg()
    {
    }

    public override enFailMessage MsgType()
    {
        return enFailMessage.baoZang;
    }

    public override void Init()
    {
    }

    public override bool IsNeedShow()
    {
        return true;
    }

    public override void Show()
    {
        MainThread.instance.nguiManager.ShowPanel(UIPanelName.PanelNameType.PANEL_SLAVE_DEAW, null, false);
    }
}
