/// <summary>
/// Grants the role the IsBaTi state for the buff's lifetime, and also NoDamage when the first '|'
/// field of xq is 0; unparsable text falls back to 1. The second field sets the hit effect id and
/// the third sets its duration (DEF_TIME when absent) on the shared hurt-effect manager. OnExit
/// takes back the same counts, so overlapping buffs stack, and clears the effect id.
/// </summary>
public class BuffBaTi : Buff
{
    public const string NAME = "霸体";

    private const float DEF_TIME = 0.2f;
    private const float MAX_TIME = 60.0f;

    float m_timelen;
    string m_effectid;
    int hurttype = 1;

    protected override void OnInit()
    {
        string[] strArray = xq.Split('|');
        if (strArray.Length != 0)
        {
            if (!int.TryParse(strArray[0], out hurttype))
                hurttype = 1;
        }
        if (strArray.Length > 1)
        {
            m_effectid = strArray[1];
        }
        if (strArray.Length > 2)
        {
            float.TryParse(strArray[2], out m_timelen);
        }
        else
        {
            m_timelen = DEF_TIME;
        }

        m_role.buffAgent.m_hurtEffectMgr.m_effectid = m_effectid;
        m_role.buffAgent.m_hurtEffectMgr.m_timelen = m_timelen;

        m_role.buffAgent.ChangeBuffType(BuffBaseAgent.Type.IsBaTi, 1);
        if(hurttype==0)
            m_role.buffAgent.ChangeBuffType(BuffBaseAgent.Type.NoDamage, 1);
    }

    protected override void OnExit()
    {
        m_role.buffAgent.ChangeBuffType(BuffBaseAgent.Type.IsBaTi, -1);
        if(hurttype == 0)
            m_role.buffAgent.ChangeBuffType(BuffBaseAgent.Type.NoDamage, -1);
        m_role.buffAgent.m_hurtEffectMgr.m_effectid = null;
    }
}
