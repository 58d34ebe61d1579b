/// <summary>
/// Holds the role's single lifesteal shield: the owning buff, its cap and its current HP.
/// AddProtectHP fills the shield up to the cap and starts the owner's effects when filling from
/// empty. SubProtectHP absorbs damage first and stops the effects once the shield is drained. Clear
/// resets all three fields.
/// </summary>
public class BuffVampireProtectHP
{
    public BuffVampireProtectHP()
    {
    }

    public void Clear()
    {
        if (m_curBuff != null && !m_curBuff.IsDestroy() && m_curProtectHP > 0)
        {
            m_curBuff.StopBuffEffects();
        }

        m_curBuff = null;
        m_maxProtectHP = 0;
        m_curProtectHP = 0;
    }

    public void SetMaxProtectHP(Buff buff, int maxHp)
    {
        // Current shield HP is reset only when there was no owner; replacing an existing owner
        // keeps the stored shield HP.
        if (m_curBuff == null)
        {
            m_curProtectHP = 0;
        }

        m_curBuff = buff;
        m_maxProtectHP = maxHp;
    }

    public bool HasProtectHP()
    {
        return m_curProtectHP > 0;
    }

    public int SubProtectHP(int subHP)
    {
        if (m_curProtectHP <= 0)
        {
            return subHP;
        }

        if (m_curBuff != null && !m_curBuff.IsDestroy())
        {
            // With a shield of 50, a hit of 80 drains it to 0, stops the effects and returns 30 to
            // pass through.
            if (m_curProtectHP >= subHP)
            {
                m_curProtectHP -= subHP;
                return 0;
            }
            else
            {
                int leftHP = subHP - m_curProtectHP;
                m_curProtectHP = 0;
                m_curBuff.StopBuffEffects();
                return leftHP;
            }
        }
        return subHP;
    }

    public void AddProtectHP(int addHP)
    {
        if (m_curBuff != null && !m_curBuff.IsDestroy() && addHP > 0)
        {
            if (m_curProtectHP == 0)
            {
                m_curBuff.PlayBuffEffects();
            }

            // With a cap of 100 and a current value of 90, adding 30 clamps the shield to 100;
            // adding to a full shield does nothing.
            if (m_curProtectHP < m_maxProtectHP)
            {
                m_curProtectHP += addHP;
                if (m_curProtectHP > m_maxProtectHP)
                {
                    m_curProtectHP = m_maxProtectHP;
                }
            }
        }
    }

    private Buff m_curBuff;
    private int m_maxProtectHP;
    private int m_curProtectHP;
}
