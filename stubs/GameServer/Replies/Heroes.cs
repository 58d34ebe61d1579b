// Stand-in for the game's servers: the hero replies (module 2), from the summoner part of the
// player state (its listHero: "id,skills,fashion,equips,stage,stageSkills" a hero, skills as
// "skillId:level|..." and stage skills as "type:level|...") and the game's tables of skill levels
// (skill/skillLevelEventDataNew.csv), stages (heroUp/HeroUpGrade*.csv, HeroGradeskillMap.csv) and
// prices (itemPrice.csv: gold, diamonds).
using System.Collections.Generic;

namespace GameServer
{
    static class Heroes
    {
        /// <summary>
        /// The fields of the owned hero in listHero, six at least (the caller holds the lock), or
        /// null.
        /// </summary>
        static string[] Hero(GameTcpServer.Connection con, string heroId)
        {
            JSONArray heroes = con.State.Json.getJSONObject("summoner").getJSONArray("listHero");
            for (int i = 0; i < heroes.Count(); i++)
            {
                string[] fields = heroes.getString(i).Split(',');
                if (fields[0] != heroId)
                    continue;
                System.Array.Resize(ref fields, System.Math.Max(fields.Length, 6));
                return fields;
            }
            return null;
        }

        /// <summary>
        /// Puts the hero's fields back into listHero (the caller holds the lock).
        /// </summary>
        static void SetHero(GameTcpServer.Connection con, string[] fields)
        {
            JSONObject summoner = con.State.Json.getJSONObject("summoner");
            JSONArray heroes = summoner.getJSONArray("listHero"), after = new JSONArray();
            for (int i = 0; i < heroes.Count(); i++)
                after.put(heroes.getString(i).Split(',')[0] == fields[0] ? string.Join(",", fields) : heroes.getString(i));
            summoner.put("listHero", after);
        }

        /// <summary>
        /// The "key:level|..." field as a map.
        /// </summary>
        static Dictionary<string, int> Levels(string field)
        {
            var levels = new Dictionary<string, int>();
            foreach (string pair in (field ?? "").Split('|'))
                if (pair.Split(':').Length == 2)
                    levels[pair.Split(':')[0]] = int.Parse(pair.Split(':')[1]);
            return levels;
        }

        static string Join(Dictionary<string, int> levels)
        {
            var pairs = new List<string>();
            foreach (var pair in levels)
                pairs.Add(pair.Key + ":" + pair.Value);
            return string.Join("|", pairs);
        }

        /// <summary>
        /// "itemId|count,..." as {itemId: count}, counts of one item added up.
        /// </summary>
        public static JSONObject Materials(string cost, JSONObject into = null)
        {
            into = into ?? new JSONObject();
            foreach (string material in (cost ?? "").Split(','))
            {
                string[] parts = material.Split('|');
                if (parts.Length == 2 && parts[0].Length > 0)
                    into.put(parts[0], (into.has(parts[0]) ? into.getInt(parts[0]) : 0) + int.Parse(parts[1]));
            }
            return into;
        }

        /// <summary>
        /// Pays the price (an itemPrice.csv id: its gold and diamonds, none for an empty id) and the
        /// materials, all or nothing; false when the player cannot pay.
        /// </summary>
        public static bool Pay(GameTcpServer.Connection con, string priceId, JSONObject materials)
        {
            long gold = 0, diamonds = 0;
            foreach (string[] row in PlayerState.Table("Data/Config/itemPrice.csv"))
                if (row[0] == priceId && priceId.Length > 0)
                {
                    long.TryParse(row.Length > 2 ? row[2] : "", out gold);
                    long.TryParse(row.Length > 3 ? row[3] : "", out diamonds);
                }
            lock (con.State)
            {
                string[] money = con.State.Json.getJSONObject("summoner").getString("goldNums").Split(',');
                if (long.Parse(money[0]) < gold || long.Parse(money[1]) < diamonds || !Items.Pay(con, materials))
                    return false;
                if (gold > 0 || diamonds > 0)
                    con.AddMoney(-gold, -diamonds);
                return true;
            }
        }

        /// <summary>
        /// The row of a skill's level in skill/skillLevelEventDataNew.csv, or null.
        /// </summary>
        static string[] SkillLevel(string skillId, int level)
        {
            foreach (string[] row in PlayerState.Table("Data/Config/skill/skillLevelEventDataNew.csv"))
                if (row.Length > 14 && row[1] == skillId && row[2] == level.ToString())
                    return Roster.Cells(row);
            return null;
        }

        /// <summary>
        /// Skill level-up ({heroId, skillId}): the next level's row of the skill table gives the
        /// summoner level it needs, its materials and its price, which are paid; the answer is
        /// {success, skillPoint, skillId, skillLevel}. A hero not owned, a skill at its top level,
        /// one the summoner's level does not allow, or one the player cannot pay for is refused.
        /// </summary>
        [Reply(7, 2)]
        static void SkillUp(GameTcpServer.Connection con, Packet request)
        {
            string heroId = request.jsonObj.getString("heroId"), skillId = request.jsonObj.getString("skillId");
            JSONObject content = null;
            lock (con.State)
            {
                string[] hero = Hero(con, heroId);
                Dictionary<string, int> skills = Levels(hero == null ? null : hero[1]);
                int level = skills.ContainsKey(skillId) ? skills[skillId] : 1;
                string[] next = SkillLevel(skillId, level + 1);
                if (hero != null && next != null && int.Parse(next[12]) <= con.State.Json.getJSONObject("summoner").getInt("level")
                    && Pay(con, next[11], Materials(next[10])))
                {
                    skills[skillId] = level + 1;
                    hero[1] = Join(skills);
                    SetHero(con, hero);
                    content = new JSONObject();
                    content.put("success", true);
                    content.put("skillPoint", 0);
                    content.put("skillId", skillId);
                    content.put("skillLevel", level + 1);
                }
            }
            if (content == null)
                con.Refuse(request, GameTcpServer.Refused);
            else
                con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// Skill reset ({heroId}): the reset costs of the skills' levels are paid and every skill goes
        /// back to level 1; the answer is {success, heroId, skillList}. A hero not owned, or one
        /// whose reset the player cannot pay for, is refused.
        /// </summary>
        [Reply(53, 2)]
        static void SkillReset(GameTcpServer.Connection con, Packet request)
        {
            string heroId = request.jsonObj.getString("heroId");
            JSONObject content = null;
            lock (con.State)
            {
                string[] hero = Hero(con, heroId);
                Dictionary<string, int> skills = Levels(hero == null ? null : hero[1]);
                JSONObject cost = new JSONObject();
                foreach (var skill in skills)
                {
                    string[] row = SkillLevel(skill.Key, skill.Value);
                    Materials(row != null && row.Length > 14 ? row[14] : null, cost);
                }
                if (hero != null && Pay(con, "", cost))
                {
                    JSONObject list = new JSONObject();
                    foreach (string skillId in new List<string>(skills.Keys))
                    {
                        skills[skillId] = 1;
                        list.put(skillId, 1);
                    }
                    hero[1] = Join(skills);
                    SetHero(con, hero);
                    content = new JSONObject();
                    content.put("success", true);
                    content.put("heroId", heroId);
                    content.put("skillList", list);
                }
            }
            if (content == null)
                con.Refuse(request, GameTcpServer.Refused);
            else
                con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// Stage-up of an owned hero ({heroId, equipIds}): its stage in listHero goes one up; the
        /// answer is {heroId, gradeLv}. A hero the player does not own is refused.
        /// </summary>
        [Reply(50, 2)]
        static void StageUp(GameTcpServer.Connection con, Packet request)
        {
            string heroId = request.jsonObj.getString("heroId");
            int stage = -1;
            lock (con.State)
            {
                JSONObject summoner = con.State.Json.getJSONObject("summoner");
                JSONArray heroes = summoner.getJSONArray("listHero"), after = new JSONArray();
                for (int i = 0; i < heroes.Count(); i++)
                {
                    string[] fields = heroes.getString(i).Split(',');
                    if (fields[0] == heroId)
                    {
                        if (fields.Length < 5)
                            System.Array.Resize(ref fields, 5);
                        int.TryParse(fields[4], out stage);
                        fields[4] = (++stage).ToString();
                    }
                    after.put(string.Join(",", fields));
                }
                summoner.put("listHero", after);
            }
            if (stage < 0)
            {
                con.Refuse(request, GameTcpServer.Refused);
                return;
            }
            JSONObject content = new JSONObject();
            content.put("heroId", heroId);
            content.put("gradeLv", stage);
            con.Send(request.cmdid, request.module, content);
        }
    }
}
