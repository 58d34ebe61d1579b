/*
 * Changes the duration of buffs that carry certain marks. xq is 'mark,mark|rate' with an optional
 * %, so 'a,b|20%' adds 0.2 to the rate of marks a and b. BuffTimeChangeMgr adds the rates of all
 * active buffs together for each mark. OnExit subtracts the same rate, and it does so only when
 * OnInit parsed successfully.
 */
using System.Collections.Generic;

public class BuffChangeBuffTime : Buff
{
    public const string NAME = "修改状态时间";

    private string[] m_markList;
    private float m_changeRate;
    private bool m_isValidate;

    protected override void OnInit()
    {
        m_isValidate = false;
        m_markList = null;
        string[] strArray = xq.Split('|');
        if (strArray.Length != 2)
        {
            Debuger.LogError("修改状态时间状态参数个数出错：" + prototype.id + ",参数：" + xq);
            return;
        }
        m_markList = strArray[0].Split(',');
        if (strArray[1].EndsWith("%"))
        {
            strArray[1] = strArray[1].Substring(0, strArray[1].Length - 1);
        }
        m_changeRate = Csv.Util.FloatParse(strArray[1]) / 100.0f;
        m_isValidate = true;

        m_role.buffAgent.m_buffTimeChangeMgr.AddMarkChangeTimeRate(m_markList, m_changeRate);
    }

    protected override void OnExit()
    {
        if (m_isValidate)
        { 
            m_role.buffAgent.m_buffTimeChangeMgr.SubMarkChangeTimeRate(m_markList, m_changeRate);
        }
    }
}

public class BuffTimeChangeMgr
{
    private Dictionary<string, float> m_markChangeTimeDict = new Dictionary<string, float>();

    /// <summary>
    /// An unknown mark gives false and a rate of 0. A mark whose buffs have all exited stays in the
    /// dictionary with rate 0 and still returns true.
    /// </summary>
    public bool TryGetMarkChangeTimeRate(string buffMark, out float rate)
    {
        if (m_markChangeTimeDict.ContainsKey(buffMark))
        {
            rate = m_markChangeTimeDict[buffMark];
            return true;
        }
        rate = 0;
        return false;
    }

    public void AddMarkChangeTimeRate(string[] markList, float rate)
    {
        foreach (string mark in markList)
        {
            if (m_markChangeTimeDict.ContainsKey(mark))
            {
                m_markChangeTimeDict[mark] += rate;
            }
            else
            {
                m_markChangeTimeDict.Add(mark, rate);
            }
        }
    }

    /// <summary>
    /// Marks that were never added are skipped, so subtracting never creates an entry.
    /// </summary>
    public void SubMarkChangeTimeRate(string[] markList, float rate)
    {
        foreach (string mark in markList)
        {
            if (m_markChangeTimeDict.ContainsKey(mark))
            {
                m_markChangeTimeDict[mark] -= rate;
            }
        }
    }
}
