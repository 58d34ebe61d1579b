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
        /// The row of a table whose cell 1 is the key (a hero, a talent type) and whose cell at
        /// levelCell is the level, or null.
        /// </summary>
        static string[] Row(string table, string key, int levelCell, int level)
        {
            foreach (string[] row in PlayerState.Table(table))
            {
                string[] cells = Roster.Cells(row);
                if (cells.Length > levelCell && cells[1] == key && cells[levelCell] == level.ToString())
                    return cells;
            }
            return null;
        }

        static string Cell(string[] row, int i) { return row.Length > i ? row[i] : ""; }

        /// <summary>
        /// Stage-up of an owned hero ({heroId, equipIds}): the next stage's row of
        /// heroUp/HeroUpGrade.csv gives the summoner level it needs and its cost, whose materials the
        /// bag pays and whose gear the equipIds give up; the answer is {heroId, gradeLv}. A hero not
        /// owned, at the top stage, below the level, or short of the cost is refused.
        /// </summary>
        [Reply(50, 2)]
        static void StageUp(GameTcpServer.Connection con, Packet request)
        {
            string heroId = request.jsonObj.getString("heroId");
            JSONArray equipIds = request.jsonObj.getJSONArray("equipIds");
            int stage = -1;
            lock (con.State)
            {
                string[] hero = Hero(con, heroId);
                int now;
                int.TryParse(hero == null ? "" : hero[4], out now);
                string[] next = hero == null ? null : Row("Data/Config/heroUp/HeroUpGrade.csv", heroId, 2, now + 1);
                JSONObject materials = new JSONObject(), gear = new JSONObject();
                foreach (string item in JSONObject.getNames(Materials(next == null ? null : Cell(next, 5))))
                    (Forge.IsEquip(item) ? gear : materials).put(item, Materials(Cell(next, 5)).getInt(item));
                if (next != null && int.Parse(next[4]) <= con.State.Json.getJSONObject("summoner").getInt("level")
                    && Forge.CanTake(con, equipIds, gear) && Items.Pay(con, materials))
                {
                    Forge.Take(con, equipIds);
                    stage = now + 1;
                    hero[4] = stage.ToString();
                    SetHero(con, hero);
                }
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

        /// <summary>
        /// Talent level-up ({heroId, gradeskillType}): a talent of the hero (heroUp/HeroGradeskillMap.csv)
        /// that its stage has opened and whose next level the stage's talent limit allows; the next
        /// level's row of heroUp/HeroUpGradeskill.csv gives the cost. The answer is {heroId,
        /// gradeskillType, gradeskillLv}; anything else, or a cost the bag cannot pay, is refused.
        /// </summary>
        [Reply(51, 2)]
        static void StageSkillUp(GameTcpServer.Connection con, Packet request)
        {
            string heroId = request.jsonObj.getString("heroId");
            int type = request.jsonObj.getInt("gradeskillType"), level = -1;
            lock (con.State)
            {
                string[] hero = Hero(con, heroId);
                int stage, opens = -1;
                int.TryParse(hero == null ? "" : hero[4], out stage);
                foreach (string[] row in PlayerState.Table("Data/Config/heroUp/HeroGradeskillMap.csv"))
                {
                    string[] cells = Roster.Cells(row);
                    if (cells.Length > 3 && cells[1] == heroId && System.Array.IndexOf(cells[2].Split(','), type.ToString()) >= 0)
                        opens = int.Parse(cells[3]);
                }
                Dictionary<string, int> talents = Levels(hero == null ? null : hero[5]);
                int now = talents.ContainsKey(type.ToString()) ? talents[type.ToString()] : 0;
                string[] stageRow = hero == null ? null : Row("Data/Config/heroUp/HeroUpGrade.csv", heroId, 2, stage);
                string[] next = Row("Data/Config/heroUp/HeroUpGradeskill.csv", type.ToString(), 4, now + 1);
                if (opens >= 0 && stage >= opens && stageRow != null && now + 1 <= int.Parse(stageRow[7]) && next != null
                    && Items.Pay(con, Materials(Cell(next, 6))))
                {
                    level = talents[type.ToString()] = now + 1;
                    hero[5] = Join(talents);
                    SetHero(con, hero);
                }
            }
            if (level < 0)
            {
                con.Refuse(request, GameTcpServer.Refused);
                return;
            }
            JSONObject content = new JSONObject();
            content.put("heroId", heroId);
            content.put("gradeskillType", type);
            content.put("gradeskillLv", level);
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// Talent reset ({heroId}): the reset costs of the talents' levels are paid and every talent
        /// goes back to level 0; the answer is {success, heroId, gradeSkillList}. A hero not owned, or
        /// a reset the bag cannot pay for, is refused.
        /// </summary>
        [Reply(54, 2)]
        static void StageSkillReset(GameTcpServer.Connection con, Packet request)
        {
            string heroId = request.jsonObj.getString("heroId");
            JSONObject content = null;
            lock (con.State)
            {
                string[] hero = Hero(con, heroId);
                Dictionary<string, int> talents = Levels(hero == null ? null : hero[5]);
                JSONObject cost = new JSONObject(), list = new JSONObject();
                foreach (var talent in talents)
                {
                    string[] row = talent.Value > 0 ? Row("Data/Config/heroUp/HeroUpGradeskill.csv", talent.Key, 4, talent.Value) : null;
                    Materials(row == null ? null : Cell(row, 9), cost);
                    list.put(talent.Key, 0);
                }
                if (hero != null && Items.Pay(con, cost))
                {
                    foreach (string type in new List<string>(talents.Keys))
                        talents[type] = 0;
                    hero[5] = Join(talents);
                    SetHero(con, hero);
                    content = new JSONObject();
                    content.put("success", true);
                    content.put("heroId", heroId);
                    content.put("gradeSkillList", list);
                }
            }
            if (content == null)
                con.Refuse(request, GameTcpServer.Refused);
            else
                con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// Module of the costume commands (the client's PacketActionID.REQUEST).
        /// </summary>
        const byte Costumes = 51;

        /// <summary>
        /// The costume's row of fashionNew.csv (hero, getting ways "firstHero|way,...", price id), or
        /// null.
        /// </summary>
        static string[] Costume(string fashionId)
        {
            foreach (string[] row in PlayerState.Table("Data/Config/fashionNew.csv"))
                if (row[0] == fashionId)
                    return Roster.Cells(row);
            return null;
        }

        /// <summary>
        /// Costume change ({fashionMapOnHero: {heroId: fashionId}}): an owned hero wears a costume
        /// of its own that the player bought (heroClothesMap), or its own clothes ("-1"); the answer
        /// carries the map. Anything else is refused.
        /// </summary>
        [Reply(1, Costumes)]
        static void CostumeChange(GameTcpServer.Connection con, Packet request)
        {
            JSONObject map = request.jsonObj.getJSONObject("fashionMapOnHero");
            bool done = false;
            lock (con.State)
            {
                JSONObject clothes = con.State.Json.getJSONObject("summoner").getJSONObject("heroClothesMap");
                foreach (string heroId in JSONObject.getNames(map))
                {
                    string fashionId = map.getString(heroId);
                    string[] hero = Hero(con, heroId);
                    bool bought = false;
                    JSONArray owned = clothes.has(heroId) ? clothes.getJSONArray(heroId) : new JSONArray();
                    for (int i = 0; i < owned.Count(); i++)
                        bought |= owned.getJSONObject(i).getString("id") == fashionId;
                    done = hero != null && (fashionId == "-1" || bought);
                    if (!done)
                        break;
                    hero[2] = fashionId;
                    SetHero(con, hero);
                }
            }
            if (!done)
            {
                con.Refuse(request, GameTcpServer.Refused);
                return;
            }
            JSONObject content = new JSONObject();
            content.put("fashionMapOnHero", map);
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// Costume buy ({fashionId}): a costume sold for money (getting way 3 for the player's first
        /// hero, as the client reads it) that the player does not own is paid at its price and joins
        /// its hero's costumes (pushed as -1 of the module); the answer is true. One owned already,
        /// not for sale, or too dear is refused.
        /// </summary>
        [Reply(2, Costumes)]
        static void CostumeBuy(GameTcpServer.Connection con, Packet request)
        {
            string fashionId = request.jsonObj.getString("fashionId");
            string[] costume = Costume(fashionId);
            JSONObject push = null;
            lock (con.State)
            {
                JSONObject summoner = con.State.Json.getJSONObject("summoner"), clothes = summoner.getJSONObject("heroClothesMap");
                string heroId = costume == null ? null : costume[1];
                string[] hero = heroId == null ? null : Hero(con, heroId);
                JSONArray owned = heroId != null && clothes.has(heroId) ? clothes.getJSONArray(heroId) : new JSONArray();
                bool bought = false;
                for (int i = 0; i < owned.Count(); i++)
                    bought |= owned.getJSONObject(i).getString("id") == fashionId;
                if (hero != null && !bought && ("," + costume[5] + ",").Contains("," + summoner.getString("initHeroId") + "|3,") && Pay(con, costume[8], new JSONObject()))
                {
                    JSONObject vo = new JSONObject();
                    vo.put("id", fashionId);
                    vo.put("endDate", 0);
                    vo.put("haveTimeLimit", false);
                    owned.put(vo);
                    clothes.put(heroId, owned);
                    push = new JSONObject();
                    push.put("heroId", heroId);
                    push.put("fashionIdOnHero", string.IsNullOrEmpty(hero[2]) ? "-1" : hero[2]);
                    push.put("fashionVOs", owned);
                }
            }
            if (push == null)
            {
                con.Refuse(request, GameTcpServer.Refused);
                return;
            }
            con.Send(-1, Costumes, push);
            con.Send(request.cmdid, request.module, true);
        }
    }
}
