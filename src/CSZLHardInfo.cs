/*
 * Holds one difficulty's progress, parsed from a server JSON object: the difficulty, wave, room,
 * an obscured hunZhi counter, the over, win and pass flags, the fighting hero lineup, and one
 * hunZhi buff config per buff type. Derived properties use the shared agent and the config tables
 * to work out lock status and a single enState for the UI. The constructor parses heroes first and
 * then buffs. Each JsonTo method clears its collection before filling it. Heroes fall back to the
 * summoner's battle list when none arrive, and missing buff types get their level-0 config.
 * LevelUpHunZhiBuff spends hunZhi, swaps in the next-level config and asks the agent to refresh
 * the battle player's buffs.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;


public class CSZLHardInfo
{
    public int hard;
    public int wave;
    public int roomId;
    /// <summary>
    /// Stored as ObscuredInt, so arithmetic casts to int and assigns the result back, as
    /// LevelUpHunZhiBuff does.
    /// </summary>
    public ObscuredInt hunZhi;
    public bool over;
    public bool win;
    public bool pass;
    /// <summary>
    /// AddHero keeps idx and heroId unique in this list; SetHeros rebuilds the list without that
    /// check.
    /// </summary>
    public List<CSZLHeroInfo> heros = new List<CSZLHeroInfo>();
    /// <summary>
    /// Keyed by buff type with one config per type; the config's GetLevel tells how far that type
    /// has been raised.
    /// </summary>
    public Dictionary<int, CSZLHunZhiConfig> hunZhiBuffs = new Dictionary<int, CSZLHunZhiConfig>();

    /// <summary>
    /// JSON keys differ from field names: difficulty fills hard, soulVal fills hunZhi, passed fills
    /// pass, and fightHeros and fightStates fill the lineup and buffs.
    /// </summary>
    public CSZLHardInfo(JSONObject content)
    {
        hard = content.getInt("difficulty");
        wave = content.getInt("wave");
        roomId = content.getInt("roomId");
        hunZhi = content.getInt("soulVal");
        over = content.getBoolean("over");
        win = content.getBoolean("win");
        pass = content.getBoolean("passed");

        JsonToHeros(content.getJSONArray("fightHeros"));
        JsonToHuizhiBuffs(content.getJSONArray("fightStates"));
    }

    public CSZLHardInfo Prev
    {
        // Looked up again on every access by asking the shared agent for difficulty hard-1.
        get { return MainThread.instance.nguiManager.cszlAgentNew.GetInfo(hard - 1); }
    }

    public bool IsLock
    {
        // Locked only when a previous difficulty exists and has not been passed; a null Prev
        // leaves the difficulty open.
        get { return Prev == null ? false : !Prev.pass; }
    }

    public bool IsFighting
    {
        // A run counts as fighting once wave reaches 1, roomId resolves to a room config, and the
        // run is not over.
        get { return !over && wave >= 1 && RoomCfg != null; }
    }

    public enum enState
    {
        locked,//未解锁
        unpassAndUnover,//未通关，未结束
        passAndUnover,//已通关，未结束
        fighting,//战斗中
        win,//胜利
        lost,//失败
    }
    public enState State
    {
        // Checks run in priority order: lock beats everything, then a finished run reports win or
        // lost, then fighting, and only then the pass flag. Example: pass=true, over=false, wave=0
        // gives passAndUnover.
        get
        {
            if(IsLock)
                return enState.locked;

            if (over)
                return win ? enState.win : enState.lost;

            if (IsFighting)
                return enState.fighting;

            return pass ? enState.passAndUnover : enState.unpassAndUnover;
        }
    }

    public CSZLHardConfig Cfg
    {
        get { return CSZLConfigNew.GetHardCfg(hard); }
    }

    public CSZLWaveConfig WaveCfg
    {
        get
        {
            // A finished run shows wave 3's config, a started one its current wave, and one with
            // wave 0 shows wave 1.
            if (over)
                return CSZLConfigNew.GetWaveCfg(hard, 3);

            if (wave >= 1)
                return CSZLConfigNew.GetWaveCfg(hard, wave);

            return CSZLConfigNew.GetWaveCfg(hard, 1);
        }
    }

    public CSZLRoomConfig RoomCfg
    {
        get { return CSZLConfigNew.GetRoomCfgsById(roomId); }
    }

    public void JsonToHuizhiBuffs(JSONArray hunZhiJsons)
    {
        hunZhiBuffs.Clear();
        for (int i = 0; i < hunZhiJsons.Count(); i++)
        {
            // The array holds config ids as ints, converted to strings for lookup; a later id of
            // the same type overwrites an earlier one.
            string idx = hunZhiJsons.getInt(i).ToString();
            CSZLHunZhiConfig cfg = CSZLConfigNew.GetHunZhiCfgById(idx);
            if (cfg == null)
            {
                Debuger.LogError("超神之路 错误的魂值状态索引:" + hunZhiJsons.getInt(i));
            }
            else
            {
                hunZhiBuffs[cfg.type] = cfg;
            }
        }

        // Any listed type that got no entry is filled with its level-0 config, so listed types
        // normally resolve through GetHunZhiByType.
        List<int> hunZiTypeList = CSZLConfigNew.GetHunZhiTypeList();
        foreach (var item in hunZiTypeList)
        {
            CSZLHunZhiConfig buff = GetHunZhiByType(item);
            if (buff == null)
            {
                hunZhiBuffs[item] = CSZLConfigNew.GetHunZhiCfgByTypeAndLevel(item, 0);
            }
        }
    }

    /// <summary>
    /// Joins the config ids with commas, in the dictionary's enumeration order.
    /// </summary>
    public string HunZhiBuffsToString()
    {
        List<string> strs = new List<string>();
        foreach (var item in hunZhiBuffs.Values)
        {
            strs.Add(item.id);
        }
        return string.Join(",", strs.ToArray());
    }

    public void JsonToHeros(JSONArray heroJsons)
    {
        heros.Clear();
        for (int i = 0; i < heroJsons.Count(); i++)
        {
            JSONObject hJson = heroJsons.getJSONObject(i);
            int idx = hJson.getInt("index");
            string id = hJson.getString("heroId");
            int blood = hJson.getInt("blood");
            AddHero(idx, id, blood);
        }

        // With no heroes from the server, the summoner's battle list is used: list position
        // becomes idx and blood stays at the -1 default.
        if (heros.Count == 0)
        {
            List<string> roles = GameData.instance.summoner.GetBattleList();
            for (int i = 0; i < roles.Count; i++)
            {
                AddHero(i, roles[i]);
            }
        }
    }

    /// <summary>
    /// Each hero is written as idx,heroId,blood and heroes are joined by '|', e.g. two heroes give
    /// "0,h1,100|1,h2,-1".
    /// </summary>
    public string HerosToString()
    {
        List<string> strs = new List<string>();
        foreach (var item in heros)
        {
            strs.Add(string.Format("{0},{1},{2}", item.idx, item.heroId, item.blood));
        }
        return string.Join("|", strs.ToArray());
    }

    public CSZLHeroInfo FindHeroByIdx(int idx)
    {
        foreach (var item in heros)
        {
            if(item.idx == idx)
                return item;
        }
        return null;
    }

    public CSZLHeroInfo FindHeroByRoleId(string roleId)
    {
        foreach (var item in heros)
        {
            if (item.heroId == roleId)
                return item;
        }
        return null;
    }

    /// <summary>
    /// Rebuilds the lineup with idx taken from list position.
    /// </summary>
    public void SetHeros(List<string> l)
    {
        heros.Clear();
        for (int i = 0; i < l.Count; i++)
        {
            heros.Add(new CSZLHeroInfo(i, l[i]));
        }
    }

    public int GetHerosCount()
    {
        return heros.Count;
    }

    public List<string> GetHeros()
    {
        List<string> l = new List<string>();
        foreach (var item in heros)
        {
            l.Add(item.heroId);
        }
        return l;
    }

    /// <summary>
    /// Rejects the hero with an error log if either its role id or its slot index is already taken;
    /// blood defaults to -1.
    /// </summary>
    public void AddHero(int idx, string roleId, int blood = -1)
    {
        foreach (var item in heros)
        {
            if (item.heroId == roleId || item.idx == idx)
            {
                Debuger.LogError("超神之路 重复上阵英雄");
                return;
            }
        }

        heros.Add(new CSZLHeroInfo(idx, roleId, blood));
    }

    /// <summary>
    /// Only updates a hero already in the lineup; an unknown role id is logged and ignored.
    /// </summary>
    public void SetHero(string roleId, int blood)
    {
        CSZLHeroInfo hero = FindHeroByRoleId(roleId);
        if (hero == null)
        {
            Debuger.LogError("超神之路 记录英雄血量失败 找不到上阵英雄：" + roleId);
            return;
        }
        hero.blood = blood;
    }

    /// <summary>
    /// Swaps idx between the given hero and whichever hero holds idx 0, which moves the given hero
    /// into slot 0.
    /// </summary>
    public void SetMainHero(string roleId)
    {
        CSZLHeroInfo hero = FindHeroByRoleId(roleId);
        CSZLHeroInfo firstHero = FindHeroByIdx(0);
        int tempIdx = firstHero.idx;
        firstHero.idx = hero.idx;
        hero.idx = tempIdx;
    }

    public CSZLHunZhiConfig GetHunZhiByType(int type)
    {
        CSZLHunZhiConfig item;
        if (!hunZhiBuffs.TryGetValue(type, out item))
            return null;
        return item;
    }

    /// <summary>
    /// The next config is looked up by type and current level+1, and a null result means max level.
    /// The cost checked and deducted is the current config's spendHunZhi.
    /// </summary>
    public void LevelUpHunZhiBuff(int type)
    {
        CSZLHunZhiConfig cfg = GetHunZhiByType(type);
        CSZLHunZhiConfig newCfg = CSZLConfigNew.GetHunZhiCfgByTypeAndLevel(type, cfg.GetLevel() + 1);
        if (newCfg == null)
        {
            Debuger.LogError("已经满级不能再升级 type:" + type);
            return;
        }

        if (hunZhi < cfg.spendHunZhi)
        {
            Debuger.LogError("魂值不足 type:" + type);
            return;
        }

        // Example: hunZhi 50 and a cost of 30 leave 20.
        hunZhi = (int)hunZhi - cfg.spendHunZhi;
        hunZhiBuffs[type] = newCfg;

        BuffPrototype buffPro = MainThread.instance.buffManager.GetBuffPrototype(newCfg.buffId);
        if (buffPro != null)
        {
            // Only prototypes typed 增减血 are applied to the battle player at once, as a temporary
            // buff.
            if (buffPro.type == "增减血")
            {
                MainThread.instance.roleManager.battlePlayer.buffAgent.CreateAndBuffTemp(newCfg.buffId, null);
            }
        }

        // Runs after the dictionary has changed, so the agent sees the new level.
        NGUIManager.instance.cszlAgentNew.UpdateHunZhiBuff(MainThread.instance.roleManager.battlePlayer);
    }

}
