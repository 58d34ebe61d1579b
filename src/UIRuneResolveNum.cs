/*
 * Pairs a rune id with a count in a plain data holder.
 */
using UnityEngine;

public class UIRuneResolveNum
{
    public string m_rune_id;
    public int m_num;

    public static int ResolveRuneNum(string propid)
    {
        return 0;
    }
}
