/// <summary>
/// Victory panel. Open shows it with an int, and UpdatePanel uses that int to make a tween element
/// count down from it to 1 over that many seconds minus 0.5, then replays the sequence. It also
/// closes guide mask tips and swaps the scene music for the win music, and the main camera stays
/// visible.
/// </summary>
public class UIPanelLevelWin : UIPanelBase
{
    public UITweenExSequence mTween;

    public static void Open(int secend)
    {
        MainThread.instance.nguiManager.ShowPanel("xinTongShengLi", secend, false);
    }

    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        shouldHideMainCam = false;
        
    }

    protected override void OnDispose()
    {
        
    }

    public override void ClosePanel()
    {
        base.ClosePanel();
    }

    public override void UpdatePanel(object parms)
    {
        int secend = (int)parms;
        UISeqElement _element = mTween.FindElement(RedPoint.ValueType.时);
        _element.m_go.GetComponent<UITweenExNum>().value = secend;
        _element.m_iFrom = secend;
        _element.m_iTo = 1;
        _element.m_duration = secend - 0.5f;

        mTween.ResetPlay();

        HudManager.CloseGuideMaskTips();
        SndManage.StopSceneAllBG();
        SndManage.PlayWinBG();
    }
}
