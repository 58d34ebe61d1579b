using UnityEngine;
using System.Collections.Generic;
using System;


internal class IntComparer : IComparer<int>
{
    public int Compare(int x, int y)
    {
        return (x == y) ? 0 : (x > y ? -1 : 1);
    }
}

public class SummonerDataParse
{
    public enum RobotType
    {
        Moba = 1,
        Arena = 2,
    }
    private static JSONObject _summonerMeJson;

    public SummonerDataParse() { }

    private static SummonerData m_enemy = null;
    // 敌人召唤师数据
    public static SummonerData GetEnemy()
    {
        SummonerData data = m_enemy;
        return data;
    }

    public static void Clear()
    {
        m_enemy = null;
    }

    public static SummonerData ParseSummonerBattle(JSONObject json)
    {
        byte robot = (byte)json.getInt("enemyType");
        string name = json.getString("name");
        long id = json.getLong("id");
        SummonerData data = new SummonerData(id, IObject.Team.Enemy);
        data.name = name;
        data.m_isRobot = robot == (byte)RobotType.Moba ? true : false;
        data.iconId = json.getString("icon");

        JSONObject sfight = json.getJSONObject("fightUnit");
        data.level = sfight.getInt("level");
        string lastHero = sfight.getString("currentHeroId");

        data.equip.Init(sfight.getJSONArray("equipList"));
        data.soulChain.parse(sfight.getJSONObject("soulInfo"));
        if (json.has("heroPos"))
        {
            data.arenaData.Init(json.getJSONObject("heroPos"));
        }
        else
        {
            data.arenaData.Init(null);
        }
        if (json.has("crossHeroPos"))
        {
            data.arenaData.InitCross(json.getJSONObject("crossHeroPos"));
        }
        else
        {
            data.arenaData.InitCross(null);
        }
        if (json.has("dan"))
        {
            data.arenaLevel = json.getInt("dan");
        }
        else
        {
            data.arenaLevel = 1;
        }

        data.maxLevelId = MapLevelInfo.GetMapLevelByLv(data.level);
        if (string.IsNullOrEmpty(data.maxLevelId) && GameData.instance.summoner != null)
        {
            data.maxLevelId = GameData.instance.summoner.maxLevelId;
        }

        // 解析角色信息
        JSONArray ja_rolelist = sfight.getJSONArray("heroList");
        RoleData temp_data = null;
        string[] fields = null;
        for (int i = 0; i < ja_rolelist.length(); i++)
        {
            fields = ja_rolelist.getString(i).Split(',');
            temp_data = RoleData.ParseRoleData(data, fields);
            data.roleDataList.Add(fields[0], temp_data);
        }
        Dictionary<string, JSONArray> rolefashion = new Dictionary<string, JSONArray>();
        var hcmap = sfight.getJSONObject("heroClothesMap");
        var e1 = hcmap.GetEnumerator();
        while (e1.MoveNext())
        {
            JSONArray jo = (JSONArray)e1.Current.Value;
            string key = e1.Current.Key;
            if (key != null && !rolefashion.ContainsKey(key))
            {
                rolefashion.Add(key, jo);
            }
        }
        foreach (RoleData data_i in data.roleDataList.Values)
        {
            if (rolefashion != null)
            {
                JSONArray rfashion;
                if (rolefashion.TryGetValue(data_i.roleid, out rfashion))
                {
                    data_i.fashionData.InitHave(rfashion, false);
                }
            }
        }

        JSONArray jaRune = sfight.getJSONArray("runeList");
        data.runeNewData.Init(data, jaRune);
        data.SelectRole(lastHero);
        //上阵英雄
        List<string> bl = new List<string>();
        bl.Add(lastHero);
        JSONArray ja_bl = sfight.getJSONArray("secondHeroIds");
        for (int i = 0; i < ja_bl.length(); i++)
        {
            bl.Add(ja_bl.getString(i));
        }
        data.SetBattleList(bl);

        int titleId = sfight.optInt("titleId", 0);
        data.titleData.InitStart(data, titleId);

        data.runeChainData.Init(data, sfight.optJSONArray("runeChain"));
        data.InitRoleAttribute();
        return data;
    }

    public static SummonerData ParseBattle(JSONObject json)
    {
        SummonerData data = ParseSummonerBattle(json);
        if (m_enemy != null)
        {
            Debuger.LogError("接受多次敌人召唤师数据");
        }
        m_enemy = data;
        return data;
    }

    public static void ParseSummonerNormal(JSONObject json, SummonerData data, bool isme = false)
    {
#if true
        try
        {
#endif
            data.Init(json.getLong("owner"), IObject.Team.Friend, isme);
            data.level = json.getInt("level");
            data.name = json.getString("name");
            data.iconId = json.getString("icon");
            data.m_isRobot = false;
            data.VipLevel = json.getInt("vip");
            data.arenaLevel = json.getInt("sportsLevel");
            data.guildName = json.getString("unionName");
            data.maxLevelId = json.optString("maxProgressId", "0");

            data.isMyFriend = json.optBoolean("beFriend", false);

            JSONArray jar = json.getJSONArray("runeList");

            data.runeNewData.Init(data, jar);
            int titleId = json.optInt("titleId", 0);
            data.titleData.InitStart(data, titleId);
            data.equip.Init(json.getJSONArray("heroEquipList"));

            data.soulChain.parse(json.getJSONObject("soulInfo"));
            data.runeChainData.Init(data, json.optJSONArray("runeChain"));


            data.arenaData.Init(json.getJSONObject("heroPos"));
            data.arenaData.InitCross(json.getJSONObject("crossHeroPos"));

            JSONArray jsa_roleAllName = json.getJSONArray("listHero");
            for (int i = 0; i < jsa_roleAllName.length(); i++)
            {
                var fields = jsa_roleAllName.getString(i).Split(',');
                RoleData roleData = RoleData.ParseRoleData(data, fields);
                data.AddActiveRole(roleData);
            }

            Dictionary<string, JSONArray> rolefashion = new Dictionary<string, JSONArray>();
            var hcmap = json.getJSONObject("heroClothesMap");
            var e1 = hcmap.GetEnumerator();
            while (e1.MoveNext())
            {
                JSONArray jo = (JSONArray)e1.Current.Value;
                string key = e1.Current.Key;
                if (key != null && !rolefashion.ContainsKey(key))
                {
                    rolefashion.Add(key, jo);
                }
            }
            foreach (RoleData data_i in data.roleDataList.Values)
            {
                if (rolefashion != null)
                {
                    JSONArray rfashion;
                    if (rolefashion.TryGetValue(data_i.roleid, out rfashion))
                    {
                        data_i.fashionData.InitHave(rfashion, false);
                    }
                }
            }


            string curRole = json.getString("currentHero");
            List<string> bl = new List<string>();
            bl.Add(curRole);
            JSONArray jsa_bl = json.getJSONArray("secondHeroId");
            if (jsa_bl != null)
            {
                for (int i = 0; i < jsa_bl.length(); i++)
                {
                    bl.Add(jsa_bl.getString(i));
                }
            }
            data.SetBattleList(bl);
            if (string.IsNullOrEmpty(curRole) == false)
            {
                data.SelectRole(curRole);
            }
#if true
        }
        catch (Exception e)
        {
            Debuger.LogException(e);
        }
#endif
    }

    private static void ImplParseSummonerMe(JSONObject json, SummonerDataMe data)
    {
        data.s2cTokenUUID = json.getString("uuid");
        data.exp = json.getLong("exp");
        int staminaNums = json.getInt("staminaNums");
        data.energy.SetValue(staminaNums);
        string[] goldNums = json.getString("goldNums").Split(',');
        if (goldNums.Length >= 2)
        {
            data.money = new Money(new int[] { int.Parse(goldNums[0]), int.Parse(goldNums[1]), 0 });
        }
        data.rmb = json.getInt("rmb");
        data.arenaHonour = json.getInt("arenaHonour");
        data.arenaHonourStrValue = data.arenaHonour.ToString();
        data.firstHeroId = json.getString("initHeroId");
    }

    public static SummonerDataMe ParseSummonerMe(JSONObject json)
    {
        _summonerMeJson = json;
        SummonerDataMe data = new SummonerDataMe();
        GameData.instance.SetGlobalSummoner(data);
        ParseSummonerNormal(json, data, true);



#if true
        try
        {
#endif
            ImplParseSummonerMe(json, data);
            if (string.IsNullOrEmpty(data.firstHeroId))
            {
                List<string> bl = new List<string>();
                if (string.IsNullOrEmpty(data.name) == false)
                {
                    Debuger.LogError("当前号已经选英雄了");
                }
                bl.Add("xs_hero");
                data.SetBattleList(bl);
                data.SelectTeachHero();
            }

            LocalDataGlobal.Init(string.IsNullOrEmpty(data.firstHeroId));
#if true
        }
        catch (Exception e)
        {
            Debuger.LogException(e);
        }
#endif

        return data;
    }

    public static SummonerData GetSummonerMeCopy()
    {
        SummonerData data = new SummonerData();
        ParseSummonerNormal(_summonerMeJson, data);
        return data;
    }
}
