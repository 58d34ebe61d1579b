/// <summary>
/// 剧情事件
/// </summary>
public class PlotEventAgent
{
    PlotEvent m_curPlotEvent;

    /// <summary>
    /// Single shared instance. Its one PlotEvent object is reused for every plot.
    /// </summary>
    public static PlotEventAgent Instance = new PlotEventAgent();

    public bool m_onPlotEvent = false;

    /// <summary>
    /// 执行剧情事件
    /// </summary>
    public void PlayEvent(string eventID, System.Action onEventEnd)
    {
        // An unfinished plot is exited first, so its pause, mask and callback are cleared before
        // the object is played again.
        if (m_curPlotEvent != null && m_curPlotEvent.HasFinished() == false)
        {
            m_curPlotEvent.Exit();
        }

        if (m_curPlotEvent == null)
        {
            m_curPlotEvent = new PlotEvent();
        }
        m_onPlotEvent = false;
        // Play returns false for an unknown ID, which leaves the flag false.
        m_onPlotEvent = m_curPlotEvent.Play(eventID, onEventEnd);
    }

    public void Exit()
    {
        m_onPlotEvent = false;
        if (m_curPlotEvent != null)
        {
            m_curPlotEvent.Exit();
        }
    }

    /// <summary>
    /// 执行逻辑
    /// </summary>
    public void OnUpdate()
    {
        // Clears the flag once nothing is running.
        if (m_curPlotEvent == null || m_curPlotEvent.HasFinished())
        {
            m_onPlotEvent = false;
            return;
        }
        m_curPlotEvent.OnUpdate();
    }
}
