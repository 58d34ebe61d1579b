/// <summary>
/// Sets itself as the role's single trigger hook in buffAgent when xq parses as
/// 'cooldown|id,id,...' (the cooldown defaults to 1 second if unreadable), and clears the hook on
/// exit. TryTrigger creates every listed temporary buff at most once per cooldown. With a cooldown
/// of 1 and a trigger at 5.0, the next trigger must come after 6.0. m_lastTriggerTime starts at
/// float.MinValue so the first call fires.
/// </summary>
public class BuffBoZang : Buff
{
    public const string NAME = "濒死触发";

    private float m_clampTime = 1.0f;
    private string[] m_buffIDs;

    private float m_lastTriggerTime;

    private bool m_isValidate;

    protected override void OnInit()
    {
        m_isValidate = false;
        string[] strArray = xq.Split('|');
        if (strArray.Length == 2)
        {
            m_clampTime = Csv.Util.FloatParse(strArray[0], 1.0f);
            m_buffIDs = strArray[1].Split(',');

            m_role.buffAgent.m_buffBoZang = this;

            m_lastTriggerTime = float.MinValue;

            m_isValidate = true;
        }
        else
        {
            Debuger.LogError("薄葬状态参数个数不对，状态id: " + prototype.id);
        }
    }

    protected override void OnExit()
    {
        if (m_isValidate)
        {
            m_role.buffAgent.m_buffBoZang = null;
        }
    }

    public void TryTrigger()
    {
        if (!m_isValidate)
        {
            return;
        }

        if (MainTime.instance.timePass > m_lastTriggerTime + m_clampTime)
        {
            m_lastTriggerTime = MainTime.instance.timePass;

            foreach (string buffID in m_buffIDs)
            {
                m_role.buffAgent.CreateAndBuffTemp(buffID);
            }
        }
    }
}
