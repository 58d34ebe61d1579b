/*
 * Holds the hero-to-position maps for the arena lineup and the cross lineup, each rebuilt
 * wholesale from a JSON object that maps hero id to position.
 */
using System.Collections.Generic;
using System;

public class SummonerArenaData
{

    Dictionary<string, int> m_summonerArenaDic = new Dictionary<string, int>();
    Dictionary<string, int> m_summonerCrossDic = new Dictionary<string, int>();
    public void Init(JSONObject jsonObject)
    {
        // A null or empty object still clears the map, so stale positions never survive a reload.
        if (jsonObject == null || jsonObject.Count() == 0)
        {
            m_summonerArenaDic.Clear();
            return;
        }
        m_summonerArenaDic.Clear();
        foreach (var item in jsonObject)
        {
            string heroId = string.Empty;
            int pos = 0;
            heroId = item.Key;
            // Convert.ToInt32 turns the JSON value into the position; a value it cannot convert
            // throws mid-loop and leaves the map partly filled.
            pos = System.Convert.ToInt32(item.Value);
            m_summonerArenaDic.Add(heroId, pos);
        }
    }

    /// <summary>
    /// Returns 0 when the role has no entry, which callers cannot tell apart from a stored position
    /// 0; the cross lookup below behaves the same way.
    /// </summary>
    public int getRolePos(string roleId)
    {
        int temp = 0;
        if (m_summonerArenaDic.TryGetValue(roleId, out temp))
        {
            return temp;
        }
        return temp;
    }


    public void InitCross(JSONObject jsonObject)
    {
        if (jsonObject == null || jsonObject.Count() == 0)
        {
            m_summonerCrossDic.Clear();
            return;
        }
        m_summonerCrossDic.Clear();
        foreach (var item in jsonObject)
        {
            string heroId = string.Empty;
            int pos = 0;
            heroId = item.Key;
            pos = System.Convert.ToInt32(item.Value);
            m_summonerCrossDic.Add(heroId, pos);
        }
    }

    public int getCrossRolePos(string roleId)
    {
        int temp = 0;
        if (m_summonerCrossDic.TryGetValue(roleId, out temp))
        {
            return temp;
        }
        return temp;
    }
}
