/// <summary>
/// 场景交互事件
/// </summary>
public class PlotEventSceneInterEvent : PlotEventBase
{
    public const string TYPE = "场景交互事件";

    string m_eventName = string.Empty;

	public override bool Init()
	{
        //场景交互事件|事件名
        m_eventName = m_paraText;
        m_state = EventState.Create;
		return true;
	}
	
	public override void PlayEvent()
	{
        base.PlayEvent();
        // The whole parameter text, unsplit, is passed as the event name to
        // SceneInteractionObjects.PlayEvent; Init never rejects this step.
        SceneInteractionObjects.PlayEvent(m_eventName);
	}
}
