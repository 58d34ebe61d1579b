/// <summary>
/// Turns the effect argument into either a flat MP change or a fraction, and on each effect tick
/// passes the negated amount to the role's DecreaseMp. The argument is "name:value" or
/// "name:value%", as in the example inside OnInit. A percentage scales either the role's MaxMP
/// attribute ("上限") or its current m_mp ("当前"). The flat value can be sped up out of combat for two
/// specific prototype ids. A prototype interval of 0 makes the buff take effect once, when it is
/// played.
/// </summary>
public class BuffChangeMp : Buff
{
    public const string NAME = "增减怒气";
    /// <summary>
    /// 怒气改变值
    /// </summary>
    private float m_changeValue;
    /// <summary>
    /// 是否是比率改变
    /// </summary>
    private bool m_isRate;
    /// <summary>
    /// 改变的比例
    /// </summary>
    private float m_changePercent;

    /// <summary>
    /// 比例参数配置字符串
    /// </summary>
    private string m_paraTypeName = string.Empty;
    /// <summary>
    /// 增减怒气
    /// </summary>
    public BuffChangeMp()
    {
    }
    /// <summary>
    /// If the argument does not split into exactly two parts, all values stay zero and
    /// m_paraTypeName stays empty, so GetChangeValue returns 0 and OnEffect does nothing.
    /// </summary>
    protected override void OnInit()
    {
        // "上限:50%" or "当前:50%" or "当前:50"
        string[] strs = this.effectArg.Split(':');
        if (strs.Length != 2)
        {
            m_isRate = false;
            m_changePercent = 0f;
            m_changeValue = 0f;
            Debuger.LogError("状态出错，参数个数不对 id:" + prototype.id);
            return;
        }
        m_changeValue = 0f;
        m_changePercent = 0f;

        if (strs[1].EndsWith("%"))
        {
            // 百分比改变
            m_isRate = true;
            // Example: "上限:50%" drops the '%' and gives 50 / 100 = 0.5. float.Parse throws on text
            // that is not a number.
            m_changePercent = float.Parse(strs[1].Substring(0, strs[1].Length - 1)) / 100f;
        }
        else
        {
            // 改变值改变
            m_isRate = false;
            m_changeValue = float.Parse(strs[1]);
        }
        // The name before the colon is read only in the percentage branch of GetChangeValue.
        m_paraTypeName = strs[0];
    }
    protected override void OnEffect()
    {
        // 改变数值的方式是+=改变值
        int value = this.GetChangeValue();
        // A result of 0 skips the DecreaseMp call entirely.
        value = -value;
        if (value != 0)
        {
            this.m_role.DecreaseMp(value);
        }
    }
    private int GetChangeValue()
    {
        if (!m_isRate)
        {
            float rate = 1f;
            // Only prototypes "100_1" and "3013" qualify, and only when more than
            // ChangeMpLeaveBattleTime has passed since the role's last battle and no enemy exists;
            // then the flat value is multiplied by ChangeMpLeaveBattleSpeed.
            if ((prototype.id == "100_1" || prototype.id == "3013") && MainTime.instance.timePass - this.m_role.m_lastBattleTime > ConfigBattleLocal.instance.ChangeMpLeaveBattleTime
                && !MainThread.instance.roleManager.IsEnemyExist())
            {
                rate = ConfigBattleLocal.instance.ChangeMpLeaveBattleSpeed;
            }

            // The cast truncates toward zero, e.g. 7.5 gives 7 and -2.9 gives -2.
            return (int)(this.m_changeValue * rate);
        }

        //根据怒气百分比
        float value = 0;
        if (this.m_paraTypeName == "上限")
        {
            //上限
            value = this.m_role.m_attriAgent.GetRoleAttribute(AttributeType.MaxMP);
            // Example: MaxMP 200 with a 0.5 fraction gives 100.
            value *= this.m_changePercent;
        }
        else if (this.m_paraTypeName == "当前")
        {
            //当前
            value = this.m_role.m_mp;
            value *= this.m_changePercent;
        }
        else
        {
            // An unknown name logs an error and returns 0.
            Debuger.LogError("状态出错 id:" + prototype.id);
        }
        return (int)(value);
    }
    protected override bool OnlyEffectOnce()
    {
        // The same interval test decides both "effect once" and "effect on play".
        if (this.prototype.interval == 0)
        {
            return true;
        }
        return false;
    }
    protected override bool IsEffectOnPlay()
    {
        if (this.prototype.interval == 0)
        {
            return true;
        }
        return false;
    }
}
