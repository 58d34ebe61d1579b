/// <summary>
/// Keeps five per-role battle totals in an int array indexed by Record: AddValue accumulates,
/// GetValue reads and Reset zeroes every slot. Cnt equals the array length, so indexing with it
/// throws.
/// </summary>
public class RoleBattlerRecord
{
    public enum Record
    {

        DamageCnt,

        DamageValue,

        AttackCnt,

        AttackValue,

        HpRecoverValue,

        Cnt
    }

    private int[] m_value = new int[5];

    public int GetValue(RoleBattlerRecord.Record type)
    {
        return this.m_value[(int)type];
    }

    public void AddValue(RoleBattlerRecord.Record type, int value)
    {
        this.m_value[(int)type] += value;
    }

    public void Reset()
    {
        int index = 0;
        while (index < 5)
        {
            this.m_value[index] = 0;
            index++;
        }
    }
}
