/// <summary>
/// 播音效
/// </summary>
public class PlotEventPlaySnd : PlotEventBase
{
    public const string TYPE = "播放声音";

    string m_sndId = string.Empty;
	
	public override bool Init()
	{
        // 播放声音|传入Id(将自动播放该声音Id以及整合该ID在声音数据配置里对应的data对象里的data数组里的所有声音Id文件)
        m_sndId = m_paraText;
        m_state = EventState.Create;
		return true;
	}
	
	public override void PlayEvent()
	{
        base.PlayEvent();

        // The whole parameter text, unsplit, is the sound ID. Empty text plays nothing, yet Init
        // still accepts the step.
        if (!string.IsNullOrEmpty(m_sndId))
        {
            SndManage.PlayEffectSnd(m_sndId);
        }
	}
}
