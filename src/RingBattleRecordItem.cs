/*
 * Holds one ring battle record and fills it from a JSON object. ParseRecordData copies the scalar
 * fields, rebuilds the reward map from "rewardList" and derives m_battleDate from the "lastTime"
 * value. The reward map is a SortedDictionary with the nested comparer, which keeps id 30212 ahead
 * of every other id, so the server's order does not matter.
 */
using System;
using System.Collections.Generic;

public class RingBattleRecordItem
{
    public int m_state;
    public long m_playerId;
    public string m_playerName;
    public string m_playerIcon;
    public int m_playerlevel;
    public int m_playerFight;
    public long m_battleTime;
    public int m_ringNum;
    public long m_occupyTime;
    public int m_rewardId;
    public DateTime m_battleDate;
    /// <summary>
    /// Ordered by SortList; example: keys 20005, 30212, 10001 enumerate as 30212, 10001, 20005.
    /// </summary>
    public SortedDictionary<string, int> m_rewardDic = new SortedDictionary<string, int>(new SortList());
    public RingBattleRecordItem()
    {
    }

    /// <summary>
    /// 奖励排序类
    /// </summary>
    class SortList : IComparer<string>
    {
        public SortList()
        {
        }

        public int Compare(string x, string y)
        {
            if (x == "30212" && y != "30212")
                return -1;
            else if (y == "30212" && x != "30212")
                return 1;
            return x.CompareTo(y);
        }
    }

    public void ParseRecordData(JSONObject jObj)
    {
        this.m_state = jObj.getInt("type");
        this.m_playerId = jObj.getLong("pkUserId");
        this.m_playerName = jObj.getString("name");
        this.m_playerIcon = jObj.getString("iconId");
        this.m_playerFight = jObj.getInt("fight");
        this.m_playerlevel = jObj.getInt("level");
        this.m_battleTime = jObj.getLong("lastTime");
        this.m_ringNum = jObj.getInt("ringNum");
        // Cleared first so parsing the same item twice replaces rewards instead of merging them.
        // Null ids are skipped, and for a repeated id the first entry's count is kept, since Add
        // would throw on a duplicate key.
        this.m_rewardDic.Clear();
        JSONArray jsonArray = jObj.getJSONArray("rewardList");
        for (int i = 0; i < jsonArray.Count(); i++)
        {
            JSONObject rewardObj = jsonArray.getJSONObject(i);
            string rewardId = rewardObj.getString("id");
            int rewardNum = rewardObj.getInt("nums");
            if (rewardId != null && !this.m_rewardDic.ContainsKey(rewardId))
            {
                this.m_rewardDic.Add(rewardId, rewardNum);
            }
        }
        this.m_battleDate = UIHelper.JavaTicks2DateTime(this.m_battleTime);
        this.m_occupyTime = jObj.getLong("occupyTime");
    }
}
