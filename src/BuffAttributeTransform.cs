/// <summary>
/// Buff that moves part of one attribute into another. OnInit parses "source|rate|target|subtract"
/// and checks both attribute names. OnEffect takes the source's current value times the rate and
/// adds it to the target, and also takes it from the source when subtract is set. OnExit replays
/// the same stored amount with the signs flipped.
/// </summary>
public class BuffAttributeTransform : Buff
{
    public const string NAME = "属性转换";
    float m_changeRate;
    float m_transformValue;
    bool m_isSubSource;
    bool m_isEffective;

    int m_sourceIndex = -1;
    int m_targetIndex = -1;
    public BuffAttributeTransform() { }
    protected override void OnInit()
    {
        string[] strArr = xq.Split('|');
        if (strArr.Length != 4)
        {
            Debuger.LogError("属性转化错误，状态id:" + prototype.id);
            m_isEffective = false;
            return;
        }
        m_sourceIndex = ComAttribute.GetIndexByName(strArr[0]);
        if (m_sourceIndex == -1)
        {
            Debuger.LogError("属性转化属性错误（" + strArr[0] + "），状态id:" + prototype.id);
            m_isEffective = false;
            return;
        }
        m_targetIndex = ComAttribute.GetIndexByName(strArr[2]);
        if (m_targetIndex == -1)
        {
            Debuger.LogError("属性转化属性错误（" + strArr[2] + "），状态id:" + prototype.id);
            m_isEffective = false;
            return;
        }
        // A trailing '%' divides by 100, so "50%" and "0.5" both give 0.5. float.Parse throws on
        // other text.
        if (strArr[1].EndsWith("%"))
        {
            m_changeRate = float.Parse(strArr[1].Substring(0, strArr[1].Length - 1)) / 100;
        }
        else
        {
            m_changeRate = float.Parse(strArr[1]);
        }

        // 0 leaves the source untouched, and any other integer also subtracts from it.
        int sourceAttriType = int.Parse(strArr[3]);
        if (sourceAttriType == 0)
        {
            m_isSubSource = false;
        }
        else
        {
            m_isSubSource = true;
        }

        m_isEffective = true;
    }

    protected override void OnExit()
    {
        if (m_isEffective)
        {
            TransformAttribute(true);
        }
    }

    protected override void OnEffect()
    {
        if (m_isEffective)
        {
            // E.g. a source of 200 at rate 0.5 gives 100 to the target and, when subtracting, -100
            // to the source. The amount is stored, so the revert undoes exactly this even if the
            // source changes in the meantime.
            m_transformValue = m_role.m_attriAgent.GetRoleAttribute(m_sourceIndex, true) * m_changeRate;
            TransformAttribute(false);
        }
    }

    void TransformAttribute(bool revert)
    {
        if (revert)
        {
            m_role.buffAgent.BufAttributeValue().AddAttributeValue(m_targetIndex, -m_transformValue);
            if (m_isSubSource)
            {
                m_role.buffAgent.BufAttributeValue().AddAttributeValue(m_sourceIndex, m_transformValue);
            }
        }
        else
        {
            m_role.buffAgent.BufAttributeValue().AddAttributeValue(m_targetIndex, m_transformValue);
            if (m_isSubSource)
            {
                m_role.buffAgent.BufAttributeValue().AddAttributeValue(m_sourceIndex, -m_transformValue);
            }
        }
    }
}
