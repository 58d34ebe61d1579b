/*
 * Extends the ring player data with the defender's hero lineup, filled from a server JSON object
 * or from local role data. ParseJsonAll runs the base ring parse first and then overwrites the
 * player id. When a "chooseEnemy" object is present, it also overwrites the name, fight and icon,
 * so this parse must stay after ParseRingJson.
 */
using System.Collections.Generic;

public class RingNewPlayerDetail : RingNewPlayerData
{
    public List<HeroInfo> m_heroList;
    public RingNewPlayerDetail()
    {
    }

    public void ParseJsonAll(JSONObject jObj)
    {
        this.ParseRingJson(jObj);
        this.m_playerId = jObj.getLong("owner");
        JSONObject jsonObject = jObj.getJSONObject("chooseEnemy");
        this.m_heroList = new List<HeroInfo>();
        // With a missing or empty "chooseEnemy", the hero list stays empty and the name, fight and
        // icon keep whatever ParseRingJson or an earlier call left.
        if (jsonObject != null && jsonObject.length() > 0)
        {
            this.m_playerName = jsonObject.getString("name");
            this.m_playerFight = jsonObject.getInt("fight");
            this.m_playerIcon = jsonObject.getString("iconId");
            JSONArray jsonArray = jsonObject.getJSONArray("heroInfos");
            for (int i = 0; i < jsonArray.length(); i++)
            {
                HeroInfo heroInfo = new HeroInfo(jsonArray.getJSONObject(i));
                this.m_heroList.Add(heroInfo);
            }
        }
    }

    public void SetHeroList(List<RoleData> roles)
    {
        this.m_heroList = new List<HeroInfo>();
        for (int i = 0; i < roles.Count; i++)
        {
            HeroInfo heroInfo = new HeroInfo();
            heroInfo.m_heroId = roles[i].m_rolePrototype.id;
            heroInfo.m_heroFight = roles[i].m_attriAgent.GetRoleCapacity();
            this.m_heroList.Add(heroInfo);
        }
    }

    public class HeroInfo
    {
        public string m_heroId;
        public int m_heroFight;
        public HeroInfo()
        {
        }

        public HeroInfo(JSONObject jObj)
        {
            this.m_heroId = jObj.getString("heroId");
            this.m_heroFight = jObj.getInt("fight");
        }
    }
}
