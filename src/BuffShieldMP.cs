/// <summary>
/// Sets the ShieldMP flag and stores in ShieldMPEndTime the latest end time among overlapping timed
/// shield buffs. On exit, a buff clears both only if the current time has reached the stored end
/// time, so an earlier-ending buff leaves a longer one's shield in place. Prototypes that are not
/// destroyed by time log an error and change nothing.
/// </summary>
public class BuffShieldMP : Buff
{
    public const string NAME = "屏蔽怒气消耗";
    public BuffShieldMP()
    {
    }

    void ClearShield()
    {
        this.m_role.buffAgent.SetBuffType(BuffBaseAgent.Type.ShieldMP, 0);
        this.m_role.buffAgent.SetBuffValue(BuffBaseAgent.Value.ShieldMPEndTime, 0f);
    }

    protected override void OnInit()
    {
        if (this.prototype.destroyType == BuffPrototype.DestroyType.ByTime)
        {
            this.m_role.buffAgent.SetBuffType(BuffBaseAgent.Type.ShieldMP, 1);
            float endTime = MainTime.instance.timePass + this.prototype.m_timeLen;
            // Example: buff A sets an end time of 10, then buff B starts at 5 with length 8 and
            // raises it to 13. When A exits at 10, 10 < 13, so the shield stays.
            if (this.m_role.buffAgent.GetBuffValue(BuffBaseAgent.Value.ShieldMPEndTime) < endTime)
            {
                this.m_role.buffAgent.SetBuffValue(BuffBaseAgent.Value.ShieldMPEndTime, endTime);
            }
        }
        else
        {
            Debuger.LogError("屏蔽怒气消耗的持续时间类型不能为永久或根据技能！");
        }
    }
    protected override void OnExit()
    {
        if (this.prototype.destroyType == BuffPrototype.DestroyType.ByTime && MainTime.instance.timePass >= this.m_role.buffAgent.GetBuffValue(BuffBaseAgent.Value.ShieldMPEndTime))
        {
            ClearShield();
        }
    }
}
