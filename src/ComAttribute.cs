using System.Text;

/// <summary>
/// A set of role attributes, one value per attribute index (AttributeDefine ids; see
/// ATTRIBUTEINDEX): a role's base values or rates, an item's, a buff's. The attribute's code (its
/// name in the attribute table, also its key in the server's data) is ComAttribute.code[index].
/// </summary>
public class ComAttribute
{
    /// <summary>
    /// Number of attributes a set holds.
    /// </summary>
    public const int Count = 26;

    /// <summary>
    /// Cooldown reduction and damage reduction reach at most this rate, so no role casts without
    /// cooldown or takes no damage.
    /// </summary>
    public const float MaxReduceRate = 0.8f;
    const int DamageReduceIndex = 12;
    const int CooldownReduceIndex = 14;

    float[] mValues = new float[Count];

    static string[] sCode;

    /// <summary>
    /// The codes by index, from the attribute table (AttributeDefineLoad, kept once it is read);
    /// an index the table does not name has "attr" + index.
    /// </summary>
    public static string[] code
    {
        get
        {
            if (sCode == null)
            {
                string[] codes = new string[Count];
                bool found = false;
                for (int i = 0; i < Count; i++)
                {
                    AttributeDefine define = AttributeDefineLoad.Get(i);
                    found |= define != null;
                    codes[i] = define != null && !string.IsNullOrEmpty(define.name) ? define.name : "attr" + i;
                }
                if (!found)
                {
                    // The table is not read yet: nothing is kept.
                    return codes;
                }
                sCode = codes;
            }
            return sCode;
        }
    }

    /// <summary>
    /// Forgets the codes, read again from the table on the next use.
    /// </summary>
    public static void ResetCode()
    {
        sCode = null;
    }

    public static int GetIndexByName(string name)
    {
        return AttributeDefineLoad.GetIndexByName(name);
    }

    public static string GetUIName(int index)
    {
        return AttributeDefineLoad.GetUINameByIndex(index);
    }

    static bool IsIndex(int index)
    {
        if (index < 0 || index >= Count)
        {
            Debuger.LogError("ComAttribute index:{0} error!", index);
            return false;
        }
        return true;
    }

    public void Reset()
    {
        for (int i = 0; i < Count; i++)
            mValues[i] = 0;
    }

    public float GetAttribute(int index)
    {
        return IsIndex(index) ? mValues[index] : 0f;
    }

    public void SetAttribute(int index, float value)
    {
        if (IsIndex(index))
            mValues[index] = value;
    }

    /// <summary>
    /// An empty or unreadable cell sets 0.
    /// </summary>
    public void SetAttributeByString(int index, string value)
    {
        float v = 0;
        if (!string.IsNullOrEmpty(value) && !float.TryParse(value, out v))
        {
            Debuger.LogError("ComAttribute index:{0} value:{1} not float!", index, value);
            v = 0;
        }
        SetAttribute(index, v);
    }

    public void AddAttributeValue(int index, float value)
    {
        if (IsIndex(index))
            mValues[index] += value;
    }

    public void AddAttributeValueInt(int index, float value)
    {
        if (IsIndex(index))
            mValues[index] += (int)value;
    }

    /// <summary>
    /// Adds every value of other; returns this set.
    /// </summary>
    public ComAttribute AddAttribute(ComAttribute other)
    {
        if (other != null)
        {
            for (int i = 0; i < Count; i++)
                mValues[i] += other.mValues[i];
        }
        return this;
    }

    /// <summary>
    /// Adds every value of other cut to a whole number.
    /// </summary>
    public ComAttribute AddAttributeInt(ComAttribute other)
    {
        if (other != null)
        {
            for (int i = 0; i < Count; i++)
                mValues[i] += (int)other.mValues[i];
        }
        return this;
    }

    /// <summary>
    /// A new set: this minus other.
    /// </summary>
    public ComAttribute SubAttribute(ComAttribute other)
    {
        ComAttribute result = Clone();
        if (other != null)
        {
            for (int i = 0; i < Count; i++)
                result.mValues[i] -= other.mValues[i];
        }
        return result;
    }

    public void MultiplyValue(float mul)
    {
        for (int i = 0; i < Count; i++)
            mValues[i] *= mul;
    }

    /// <summary>
    /// Multiplies each value by other's value of the same attribute.
    /// </summary>
    public void Multiply(ComAttribute other)
    {
        for (int i = 0; i < Count; i++)
            mValues[i] *= other == null ? 0f : other.mValues[i];
    }

    public void ChangeToInt()
    {
        for (int i = 0; i < Count; i++)
            mValues[i] = (int)mValues[i];
    }

    public void SetSomeAttributeLimit()
    {
        if (mValues[DamageReduceIndex] > MaxReduceRate)
            mValues[DamageReduceIndex] = MaxReduceRate;
        if (mValues[CooldownReduceIndex] > MaxReduceRate)
            mValues[CooldownReduceIndex] = MaxReduceRate;
    }

    public bool IsEmpty()
    {
        for (int i = 0; i < Count; i++)
        {
            if (mValues[i] != 0)
                return false;
        }
        return true;
    }

    public ComAttribute Clone()
    {
        ComAttribute result = new ComAttribute();
        System.Array.Copy(mValues, result.mValues, Count);
        return result;
    }

    /// <summary>
    /// "code:value" of each attribute that is not 0, one a line.
    /// </summary>
    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        string[] codes = code;
        for (int i = 0; i < Count; i++)
        {
            if (mValues[i] != 0)
                sb.Append(codes[i]).Append(':').Append(mValues[i]).Append("\r\n");
        }
        return sb.ToString();
    }
}
