/*
 * Tracks a hit streak against logic time: each CountCombo call extends the streak if it comes
 * within COMBO_BREAK_TIME of the previous call, otherwise restarts it at 1, and keeps the peak.
 */
using UnityEngine;

public class BattleCombo
{
    public static float COMBO_BREAK_TIME = 2.5f;
    private float m_lastComboTime;
    public int m_comboCnt = 1;
    public int m_maxComboCnt = 1;

    public BattleCombo()
    {
        m_lastComboTime = MainTime.instance.logicTimePass;
        m_comboCnt = m_maxComboCnt = 0;
        //combo断掉的时间
        COMBO_BREAK_TIME = float.Parse(MainThread.instance.config.GetValue("ComboBreakTime")) / 1000f;
    }

    public void CountCombo()
    {
        // The boundary restarts the streak: with a 2.5 s window, a hit at 3.0 after one at 0.5
        // resets to 1.
        if (m_lastComboTime + COMBO_BREAK_TIME <= MainTime.instance.logicTimePass)
        {   
            m_comboCnt = 1; 
        }
        else
        {
            m_comboCnt++;
        }
        
        m_lastComboTime = MainTime.instance.logicTimePass;
        if (m_maxComboCnt < m_comboCnt) m_maxComboCnt = m_comboCnt;
    }
}
