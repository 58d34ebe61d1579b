/*
 * Parses a lifesteal multiplier from xq, accepting either a plain number or a percentage.
 */
using System;

/// <summary>
/// 吸血
/// </summary>
public class BuffVampire : Buff
{
    public const string NAME = "吸血";
    protected override void OnInit()
    {
        m_mul = 0;
        m_rate = 1;
        m_isValidate = true;
        string data = xq;
        if (xq.EndsWith("%"))
        {
            data = xq.Substring(0, xq.Length - 1);
        }
        if (!float.TryParse(data, out m_mul))
        {
            Debuger.LogError("吸血状态参数出错:" + xq + ", 状态id:" + prototype.id);
            return;
        }
        // "15%" becomes 0.15, while "0.15" stays 0.15. On a parse failure TryParse leaves m_mul at
        // 0.
        if (xq.EndsWith("%"))
        {
            m_mul /= 100f;
        }
    }

    protected override void OnExit()
    {
    }

    private float m_mul;
    private float m_rate;
    private bool m_isValidate = true;
}
