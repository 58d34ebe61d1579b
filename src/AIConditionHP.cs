/*
 * Meets when the value from the target's getHpMul lies in an inclusive range parsed from a
 * "min,max" parameter.
 */
using System;

public class AIConditionHP : AIConditionBase
{
    public const string TYPE = "生命";
    float m_min;
    float m_max;
    public override bool OnCreate(string para)
    {
        float[] vs = new float[2];
        // Exactly two comma-separated numbers are required. "0,0.5" meets for any value from 0 to
        // 0.5, while "0.5" alone makes OnCreate return false.
        string[] arr = para.Split(',');
        if (arr.Length == 2)
        {
            if (float.TryParse(arr[0], out m_min)
            && float.TryParse(arr[1], out m_max))
            {
                return true;
            }
        }

        return false;
    }

    public override bool IsMeet(BaseRole target)
    {
        if (target != null)
        {
            var val = target.getHpMul();

            return m_min <= val && m_max >= val;
        }

        return false;
    }
}
