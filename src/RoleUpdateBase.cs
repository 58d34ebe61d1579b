/// <summary>
/// Base for periodic role logic. Update records the current time and then runs OnUpdate. timePass
/// is the time since that record minus updateInterval; for example, 0.25 elapsed with 0.1 gives
/// 0.15.
/// </summary>
public abstract class RoleUpdateBase
{
    private float m_timePass;
    public abstract bool IsNeedUpdate();
    public abstract void OnUpdate();
    public virtual float updateInterval {
        get
        {
            return 0.1f;
        }
    }

    public virtual float updateMaxInterval
    {
        get
        {
            return  0.2f;
        }
    }

    public void Update()
    {
        m_timePass = MainTime.instance.timePass;
        OnUpdate();
    }
    
    public float timePass
    {
        get
        {
            return MainTime.instance.timePass - m_timePass-updateInterval;
        }
    }
}
