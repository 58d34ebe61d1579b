/// <summary>
/// 角色状态：处理角色击飞
/// </summary>
public class BuffHandelJifei : Buff
{
    public const string NAME = "击飞处理";
    public BuffHandelJifei()
    {
    }
    /// <summary>
    /// The first part sets HandelJifei; a part that is empty or not an integer gives 1. Example:
    /// "2|3" sets HandelJifei 2 and AniRate 3, while "x" sets HandelJifei 1 and leaves AniRate
    /// unchanged.
    /// </summary>
    protected override void OnInit()
    {
        int buffValue = 0;
        string[] para = this.effectArg.Split('|');
        if (int.TryParse(para[0], out buffValue))
        {
            m_role.buffAgent.SetBuffType(BuffBaseAgent.Type.HandelJifei, buffValue);
        }
        else
        {
            m_role.buffAgent.SetBuffType(BuffBaseAgent.Type.HandelJifei, 1);
        }

        // HandelJifeiAniRate is set only when a second part exists, and it falls back to 1 when
        // that part is not an integer.
        if (para.Length > 1)
        {
            if (int.TryParse(para[1], out buffValue))
            {
                m_role.buffAgent.SetBuffType(BuffBaseAgent.Type.HandelJifeiAniRate, buffValue);
            }
            else
            {
                m_role.buffAgent.SetBuffType(BuffBaseAgent.Type.HandelJifeiAniRate, 1);
            }
        }
    }
    protected override void OnExit()
    {
        // Both types are reset to 0 on exit, including an AniRate this buff never set.
        m_role.buffAgent.SetBuffType(BuffBaseAgent.Type.HandelJifei, 0);

        m_role.buffAgent.SetBuffType(BuffBaseAgent.Type.HandelJifeiAniRate, 0);
    }
}
