// Stand-in for the game's servers: the gear replies (module 6), from the summoner's heroEquipList
// ({equipId, id, level, star, forwardType, forwardLevel, wakeCurr, wakeMap} a piece), the equips field
// of listHero ("equipId|..." by slot) and the game's item tables (item.csv, itemType.csv,
// itemEquipSlot.csv). Gear given is pushed as -5 of module 6, gear taken as -6.
using System;
using System.Collections.Generic;

namespace GameServer
{
    static class Forge
    {
        const byte Module = 6;

        /// <summary>
        /// The cells of the item's row in item.csv, or null.
        /// </summary>
        static string[] Item(string itemId)
        {
            foreach (string[] row in PlayerState.Table("Data/Config/item.csv"))
                if (row[0] == itemId)
                    return row;
            return null;
        }

        /// <summary>
        /// Whether the item is gear (its type's big type in itemType.csv is 0).
        /// </summary>
        public static bool IsEquip(string itemId)
        {
            string[] item = Item(itemId);
            foreach (string[] type in PlayerState.Table("Data/Config/itemType.csv"))
                if (item != null && type[0] == item[2])
                    return type[1] == "0";
            return false;
        }

        /// <summary>
        /// The piece of gear the player owns (the caller holds the lock), or null.
        /// </summary>
        public static JSONObject Equip(GameTcpServer.Connection con, int equipId)
        {
            JSONArray equips = con.State.Json.getJSONObject("summoner").getJSONArray("heroEquipList");
            for (int i = 0; i < equips.Count(); i++)
                if (equips.getJSONObject(i).getInt("equipId") == equipId)
                    return equips.getJSONObject(i);
            return null;
        }

        /// <summary>
        /// Whether the equipIds are distinct pieces the player owns that pay exactly the gear cost
        /// ({itemId: count}).
        /// </summary>
        public static bool CanTake(GameTcpServer.Connection con, JSONArray equipIds, JSONObject cost)
        {
            var counts = new Dictionary<string, int>();
            var seen = new List<int>();
            for (int i = 0; i < equipIds.Count(); i++)
            {
                JSONObject equip = Equip(con, equipIds.getInt(i));
                if (equip == null || seen.Contains(equipIds.getInt(i)))
                    return false;
                seen.Add(equipIds.getInt(i));
                string item = equip.getString("id");
                counts[item] = (counts.ContainsKey(item) ? counts[item] : 0) + 1;
            }
            foreach (string item in JSONObject.getNames(cost))
                if (!counts.ContainsKey(item) || counts[item] != cost.getInt(item))
                    return false;
            return counts.Count == cost.Count();
        }

        /// <summary>
        /// Takes the pieces from the player (off any hero wearing them) and pushes -6.
        /// </summary>
        public static void Take(GameTcpServer.Connection con, JSONArray equipIds)
        {
            lock (con.State)
            {
                JSONObject summoner = con.State.Json.getJSONObject("summoner");
                JSONArray equips = summoner.getJSONArray("heroEquipList"), kept = new JSONArray();
                var taken = new List<int>();
                for (int i = 0; i < equipIds.Count(); i++)
                    taken.Add(equipIds.getInt(i));
                for (int i = 0; i < equips.Count(); i++)
                    if (!taken.Contains(equips.getJSONObject(i).getInt("equipId")))
                        kept.put(equips.getJSONObject(i));
                summoner.put("heroEquipList", kept);
                foreach (int id in taken)
                    Wear(con, id, null, 0);
                con.Send(-6, Module, equipIds);
            }
        }

        /// <summary>
        /// A new piece of the item, at level 1, joins the player's gear; pushed as -5.
        /// </summary>
        public static void Give(GameTcpServer.Connection con, string itemId)
        {
            lock (con.State)
            {
                JSONArray equips = con.State.Json.getJSONObject("summoner").getJSONArray("heroEquipList");
                int next = 1;
                for (int i = 0; i < equips.Count(); i++)
                    next = System.Math.Max(next, equips.getJSONObject(i).getInt("equipId") + 1);
                JSONObject equip = new JSONObject("{\"wakeCurr\":{},\"wakeMap\":{}}");
                equip.put("equipId", next);
                equip.put("id", itemId);
                equip.put("level", 1);
                equip.put("star", 0);
                equip.put("forwardType", -1);
                equip.put("forwardLevel", 0);
                equips.put(equip);
                JSONArray pushed = new JSONArray();
                pushed.put(equip);
                con.Send(-5, Module, pushed);
            }
        }

        /// <summary>
        /// Takes the piece off whichever hero wears it and, with a hero, puts it on that hero's slot
        /// (1 up) in listHero's equips field (the caller holds the lock).
        /// </summary>
        static void Wear(GameTcpServer.Connection con, int equipId, string heroId, int slot)
        {
            JSONObject summoner = con.State.Json.getJSONObject("summoner");
            JSONArray heroes = summoner.getJSONArray("listHero"), after = new JSONArray();
            for (int i = 0; i < heroes.Count(); i++)
            {
                string[] fields = heroes.getString(i).Split(',');
                System.Array.Resize(ref fields, System.Math.Max(fields.Length, 6));
                string[] slots = (fields[3] ?? "").Split('|');
                System.Array.Resize(ref slots, System.Math.Max(slots.Length, 4));
                for (int s = 0; s < slots.Length; s++)
                    if (slots[s] == equipId.ToString() || string.IsNullOrEmpty(slots[s]))
                        slots[s] = "-1";
                if (fields[0] == heroId)
                    slots[slot - 1] = equipId.ToString();
                fields[3] = string.Join("|", slots);
                after.put(string.Join(",", fields));
            }
            summoner.put("listHero", after);
        }

        /// <summary>
        /// Puts a piece on ({equipId, posIndex, heroId}): an owned hero, an owned piece whose item
        /// type the slot takes (itemEquipSlot.csv); it leaves any hero that wore it. Anything else is
        /// refused.
        /// </summary>
        [Reply(8, Module)]
        static void PutOn(GameTcpServer.Connection con, Packet request)
        {
            int equipId = request.jsonObj.getInt("equipId"), slot = request.jsonObj.getInt("posIndex");
            string heroId = request.jsonObj.getString("heroId");
            bool done = false;
            lock (con.State)
            {
                JSONObject equip = Equip(con, equipId);
                string[] item = equip == null ? null : Item(equip.getString("id"));
                bool owned = false;
                JSONArray heroes = con.State.Json.getJSONObject("summoner").getJSONArray("listHero");
                for (int i = 0; i < heroes.Count(); i++)
                    owned |= heroes.getString(i).Split(',')[0] == heroId;
                foreach (string[] row in PlayerState.Table("Data/Config/itemEquipSlot.csv"))
                {
                    string[] cells = Roster.Cells(row);
                    if (owned && item != null && cells[0] == slot.ToString() && cells.Length > 3
                        && System.Array.IndexOf(cells[3].Split(','), item[2]) >= 0)
                    {
                        Wear(con, equipId, heroId, slot);
                        done = true;
                    }
                }
            }
            if (done)
                con.Send(request.cmdid, request.module, new JSONObject());
            else
                con.Refuse(request, GameTcpServer.Refused);
        }

        /// <summary>
        /// Takes a piece off ({equipId}) the hero that wears it; a piece the player does not own is
        /// refused.
        /// </summary>
        [Reply(9, Module)]
        static void PutOff(GameTcpServer.Connection con, Packet request)
        {
            int equipId = request.jsonObj.getInt("equipId");
            bool owned;
            lock (con.State)
            {
                owned = Equip(con, equipId) != null;
                if (owned)
                    Wear(con, equipId, null, 0);
            }
            if (owned)
                con.Send(request.cmdid, request.module, new JSONObject());
            else
                con.Refuse(request, GameTcpServer.Refused);
        }

        /// <summary>
        /// The gold that raises gear from the level to the next (itemLevel.csv's price of the
        /// level, itemPrice.csv's gold), or -1 past the table.
        /// </summary>
        static long LevelGold(int level)
        {
            foreach (string[] row in PlayerState.Table("Data/Config/itemLevel.csv"))
                if (row[0] == level.ToString())
                    foreach (string[] price in PlayerState.Table("Data/Config/itemPrice.csv"))
                        if (price[0] == row[1])
                            return long.Parse(price[2]);
            return -1;
        }

        /// <summary>
        /// Raises the piece a level at a time, at most to the summoner's level and to count levels,
        /// while the gold pays (pushed as -3 of module 2); the levels gained.
        /// </summary>
        static int Upgrade(GameTcpServer.Connection con, JSONObject equip, int count)
        {
            int gained = 0, top = con.State.Json.getJSONObject("summoner").getInt("level");
            while (gained < count && equip.getInt("level") < top)
            {
                long gold = LevelGold(equip.getInt("level"));
                if (gold < 0 || !con.AddMoney(-gold, 0))
                    break;
                equip.put("level", equip.getInt("level") + 1);
                gained++;
            }
            return gained;
        }

        static JSONObject Levelled(JSONObject equip)
        {
            JSONObject content = new JSONObject();
            content.put("equipId", equip.getInt("equipId"));
            content.put("level", equip.getInt("level"));
            content.put("id", equip.getString("id"));
            content.put("star", equip.getInt("star"));
            return content;
        }

        /// <summary>
        /// Gear upgrade ({equipId}) by one level (6) or as far as the gold goes (7), each level for
        /// the gold itemLevel.csv asks and no higher than the summoner's level; the answer is
        /// {equipId, level, id, star}. A piece not owned, at the summoner's level, or whose next
        /// level the gold cannot pay is refused.
        /// </summary>
        [Reply(6, Module)]
        [Reply(7, Module)]
        static void Upgrade(GameTcpServer.Connection con, Packet request)
        {
            JSONObject content = null;
            lock (con.State)
            {
                JSONObject equip = Equip(con, request.jsonObj.getInt("equipId"));
                if (equip != null && Upgrade(con, equip, request.cmdid == 6 ? 1 : int.MaxValue) > 0)
                    content = Levelled(equip);
            }
            if (content == null)
                con.Refuse(request, GameTcpServer.Refused);
            else
                con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// Upgrade of a hero's gear ({equipIds}) each as far as the gold goes; the answer lists
        /// {equipId, level} of each. Pieces not owned, or no level gained at all, are refused.
        /// </summary>
        [Reply(10, Module)]
        static void UpgradeAll(GameTcpServer.Connection con, Packet request)
        {
            JSONArray ids = request.jsonObj.getJSONArray("equipIds"), content = new JSONArray();
            int gained = 0;
            lock (con.State)
            {
                for (int i = 0; i < ids.Count(); i++)
                {
                    JSONObject equip = Equip(con, ids.getInt(i));
                    if (equip == null)
                        continue;
                    gained += Upgrade(con, equip, int.MaxValue);
                    content.put(Levelled(equip));
                }
            }
            if (gained == 0)
                con.Refuse(request, GameTcpServer.Refused);
            else
                con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// Gear strengthening ({equipId, dissEquipIds}) by a star: the row of itemStrong.csv for the
        /// piece's quality and star asks its copies of the piece (the dissEquipIds, taken), its
        /// items and its gold (an itemPrice.csv id), and succeeds at its odd (hundredths of a
        /// percent); the cost is paid either way. The answer is the piece with its star and
        /// success. A piece not owned, at its limit, or a cost not met is refused.
        /// </summary>
        [Reply(11, Module)]
        static void Strengthen(GameTcpServer.Connection con, Packet request)
        {
            JSONArray equipIds = request.jsonObj.getJSONArray("dissEquipIds");
            JSONObject content = null;
            lock (con.State)
            {
                JSONObject equip = Equip(con, request.jsonObj.getInt("equipId"));
                string[] row = null;
                foreach (string[] r in PlayerState.Table("Data/Config/itemStrong.csv"))
                {
                    string[] cells = Roster.Cells(r);
                    if (equip != null && cells.Length > 7 && cells[1] == Item(equip.getString("id"))[3] && cells[2] == equip.getInt("star").ToString())
                        row = cells;
                }
                JSONObject copies = new JSONObject();
                bool itself = false;
                for (int i = 0; i < equipIds.Count(); i++)
                    itself |= equip != null && equipIds.getInt(i) == equip.getInt("equipId");
                if (row != null && int.Parse(row[5].Length > 0 ? row[5] : "0") > 0)
                    copies.put(equip.getString("id"), int.Parse(row[5]));
                if (row != null && equip.getInt("star") < int.Parse(row[3]) && int.Parse(row[4]) > 0
                    && !itself && CanTake(con, equipIds, copies)
                    && Heroes.Pay(con, row[7], Heroes.Materials(row[6])))
                {
                    Take(con, equipIds);
                    bool success = sRandom.Next(10000) < int.Parse(row[4]);
                    if (success)
                        equip.put("star", equip.getInt("star") + 1);
                    content = Forged(equip);
                    content.put("success", success);
                    content.put("wakeCurr", equip.getJSONObject("wakeCurr"));
                    content.put("wakeMap", equip.getJSONObject("wakeMap"));
                }
            }
            if (content == null)
                con.Refuse(request, GameTcpServer.Refused);
            else
                con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// Gear compose ({configId, equipIds}): the recipe of itemEvolve.csv for that gear; its item
        /// materials come out of the bag, its gear materials are the equipIds given, and the new
        /// piece joins the player's gear. An unknown recipe, or materials the player lacks, is
        /// refused.
        /// </summary>
        [Reply(5, Module)]
        static void Compose(GameTcpServer.Connection con, Packet request)
        {
            string target = request.jsonObj.getString("configId");
            JSONArray equipIds = request.jsonObj.getJSONArray("equipIds");
            bool done = false;
            lock (con.State)
            {
                foreach (string[] row in PlayerState.Table("Data/Config/itemEvolve.csv"))
                {
                    if (row.Length < 2 || row[1] != target || done)
                        continue;
                    JSONObject materials = new JSONObject(), gear = new JSONObject();
                    for (int m = 2; m + 1 < row.Length; m += 2)
                        if (row[m].Length > 0)
                            (IsEquip(row[m]) ? gear : materials).put(row[m], int.Parse(row[m + 1]));
                    if (CanTake(con, equipIds, gear) && Items.Pay(con, materials))
                    {
                        Take(con, equipIds);
                        Give(con, target);
                        done = true;
                    }
                }
            }
            if (done)
                con.Send(request.cmdid, request.module, new JSONObject());
            else
                con.Refuse(request, GameTcpServer.Refused);
        }

        /// <summary>
        /// Gear decompose ({equipIds}) of pieces no hero wears: each gives back what itemStrong.csv
        /// pays for its quality and stars, the gold its levels cost (itemLevel.csv), and what
        /// ItemForward.csv gives back for its forging. Pieces not owned or worn are refused.
        /// </summary>
        [Reply(4, Module)]
        static void Decompose(GameTcpServer.Connection con, Packet request)
        {
            JSONArray equipIds = request.jsonObj.getJSONArray("equipIds");
            bool done = equipIds.Count() > 0;
            lock (con.State)
            {
                JSONObject back = new JSONObject();
                long gold = 0;
                for (int i = 0; i < equipIds.Count() && done; i++)
                {
                    JSONObject equip = Equip(con, equipIds.getInt(i));
                    done = equip != null && !Worn(con, equipIds.getInt(i));
                    if (!done)
                        break;
                    string quality = Item(equip.getString("id"))[3];
                    foreach (string[] row in PlayerState.Table("Data/Config/itemStrong.csv"))
                    {
                        string[] cells = Roster.Cells(row);
                        if (cells.Length > 8 && cells[1] == quality && cells[2] == equip.getInt("star").ToString())
                            Heroes.Materials(cells[8], back);
                    }
                    for (int level = 1; level < equip.getInt("level"); level++)
                        gold += System.Math.Max(0, LevelGold(level));
                    foreach (string[] row in PlayerState.Table("Data/Config/ItemForward.csv"))
                    {
                        string[] cells = Roster.Cells(row);
                        if (cells.Length > 9 && cells[2] == equip.getInt("forwardType").ToString() && cells[3] == equip.getInt("forwardLevel").ToString())
                            Heroes.Materials(cells[9], back);
                    }
                }
                if (done)
                {
                    Take(con, equipIds);
                    foreach (string item in JSONObject.getNames(back))
                        Items.Give(con, item, back.getInt(item));
                    if (gold > 0)
                        con.AddMoney(gold, 0);
                }
            }
            if (done)
                con.Send(request.cmdid, request.module, new JSONObject());
            else
                con.Refuse(request, GameTcpServer.Refused);
        }

        /// <summary>
        /// Whether a hero wears the piece (the caller holds the lock).
        /// </summary>
        static bool Worn(GameTcpServer.Connection con, int equipId)
        {
            JSONArray heroes = con.State.Json.getJSONObject("summoner").getJSONArray("listHero");
            for (int i = 0; i < heroes.Count(); i++)
            {
                string[] fields = heroes.getString(i).Split(',');
                if (fields.Length > 3 && System.Array.IndexOf(fields[3].Split('|'), equipId.ToString()) >= 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The row of ItemForward.csv for the forging type and level, or null.
        /// </summary>
        static string[] Forward(int type, int level)
        {
            foreach (string[] row in PlayerState.Table("Data/Config/ItemForward.csv"))
            {
                string[] cells = Roster.Cells(row);
                if (cells.Length > 8 && cells[2] == type.ToString() && cells[3] == level.ToString())
                    return cells;
            }
            return null;
        }

        static JSONObject Forged(JSONObject equip)
        {
            JSONObject content = Levelled(equip);
            content.put("id", int.Parse(equip.getString("id")));
            content.put("success", true);
            content.put("forwardType", equip.getInt("forwardType"));
            content.put("forwardLevel", equip.getInt("forwardLevel"));
            return content;
        }

        /// <summary>
        /// Gear forging ({equipId, type}): an unforged piece takes the type at level 1, a forged one
        /// its next level; the row of ItemForward.csv gives the quality, stars and level it needs and
        /// the cost the bag pays. The answer is the piece with its forging. A piece not owned, a type
        /// other than its own, a top level, or a need or cost not met is refused.
        /// </summary>
        [Reply(14, Module)]
        static void Advance(GameTcpServer.Connection con, Packet request)
        {
            int type = request.jsonObj.getInt("type");
            JSONObject content = null;
            lock (con.State)
            {
                JSONObject equip = Equip(con, request.jsonObj.getInt("equipId"));
                int now = equip == null ? -1 : equip.getInt("forwardType");
                string[] next = equip == null || (now != -1 && now != type) ? null : Forward(type, now == -1 ? 1 : equip.getInt("forwardLevel") + 1);
                if (next != null && int.Parse(Item(equip.getString("id"))[3]) >= int.Parse(next[4]) && equip.getInt("star") >= int.Parse(next[5])
                    && equip.getInt("level") >= int.Parse(next[6]) && Items.Pay(con, Heroes.Materials(next[7])))
                {
                    equip.put("forwardType", type);
                    equip.put("forwardLevel", int.Parse(next[3]));
                    content = Forged(equip);
                }
            }
            if (content == null)
                con.Refuse(request, GameTcpServer.Refused);
            else
                con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// Undoing a forging ({equipId}): the piece is unforged and the bag gets back what
        /// ItemForward.csv returns for its forging; a piece not owned or not forged is refused.
        /// </summary>
        [Reply(21, Module)]
        static void Recast(GameTcpServer.Connection con, Packet request)
        {
            JSONObject content = null;
            lock (con.State)
            {
                JSONObject equip = Equip(con, request.jsonObj.getInt("equipId"));
                string[] now = equip == null ? null : Forward(equip.getInt("forwardType"), equip.getInt("forwardLevel"));
                if (now != null)
                {
                    JSONObject back = Heroes.Materials(now.Length > 9 ? now[9] : null);
                    foreach (string item in JSONObject.getNames(back))
                        Items.Give(con, item, back.getInt(item));
                    equip.put("forwardType", -1);
                    equip.put("forwardLevel", 0);
                    content = Forged(equip);
                }
            }
            if (content == null)
                con.Refuse(request, GameTcpServer.Refused);
            else
                con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// A setting of ConfigWake.csv by its key, or "".
        /// </summary>
        static string Wake(string key)
        {
            foreach (string[] row in PlayerState.Table("Data/Config/ConfigWake.csv"))
                if (row.Length > 3 && row[2] == key)
                    return row[3];
            return "";
        }

        /// <summary>
        /// The row of ItemWakeQuaConfig.csv of the quality (its top level, what a power given up
        /// returns, its level cost ratio), or null.
        /// </summary>
        static string[] WakeQuality(int quality)
        {
            foreach (string[] row in PlayerState.Table("Data/Config/ItemWakeQuaConfig.csv"))
                if (row[0] == quality.ToString())
                    return Roster.Cells(row);
            return null;
        }

        static readonly Random sRandom = new Random();

        static JSONObject AwakenedVO(JSONObject equip)
        {
            JSONObject vo = new JSONObject();
            vo.put("equipId", equip.getInt("equipId"));
            vo.put("wakeCurr", equip.getJSONObject("wakeCurr"));
            vo.put("wakeMap", equip.getJSONObject("wakeMap"));
            return vo;
        }

        /// <summary>
        /// One awakening of the piece (the caller holds the lock): the cost ConfigWake.csv names is
        /// paid, a power given up returns what its quality returns, and a new power (a type of
        /// ItemWakeTypeConfig.csv at a random quality of ItemWakeQuaConfig.csv, level 1) waits to
        /// be placed; false when the cost cannot be paid.
        /// </summary>
        static bool Awaken(GameTcpServer.Connection con, JSONObject equip)
        {
            if (!Items.Pay(con, Heroes.Materials(Wake("equip:wakeCost"))))
                return false;
            JSONObject pending = equip.getJSONObject("wakeCurr");
            string[] quality = pending.has("qua") ? WakeQuality(pending.getInt("qua")) : null;
            JSONObject back = Heroes.Materials(quality == null ? null : quality[5]);
            foreach (string item in JSONObject.getNames(back))
                Items.Give(con, item, back.getInt(item));
            int types = PlayerState.Table("Data/Config/ItemWakeTypeConfig.csv").Count, qualities = PlayerState.Table("Data/Config/ItemWakeQuaConfig.csv").Count;
            JSONObject power = new JSONObject();
            power.put("id", 0);
            power.put("type", sRandom.Next(types) + 1);
            power.put("qua", sRandom.Next(qualities) + 1);
            power.put("level", 1);
            equip.put("wakeCurr", power);
            return true;
        }

        /// <summary>
        /// Awakening ({equipId}) once (15) or, for ten times the cost at most, until a power of the
        /// quality ConfigWake.csv ends a row at (16); the answer is {equipVO, count}. A piece not
        /// owned, below the quality or the first slot's level, or a cost not met is refused.
        /// </summary>
        [Reply(15, Module)]
        [Reply(16, Module)]
        static void Awaken(GameTcpServer.Connection con, Packet request)
        {
            JSONObject content = null;
            lock (con.State)
            {
                JSONObject equip = Equip(con, request.jsonObj.getInt("equipId"));
                int count = 0, times = request.cmdid == 15 ? 1 : int.Parse(Wake("equip:tenTime"));
                if (equip != null && int.Parse(Item(equip.getString("id"))[3]) >= int.Parse(Wake("equip:quaLimitForWake"))
                    && equip.getInt("level") >= int.Parse(Wake("equip:levelLimitForWake").Split(':')[0]))
                    while (count < times && Awaken(con, equip))
                        if (++count > 0 && equip.getJSONObject("wakeCurr").getInt("qua") >= int.Parse(Wake("equip:quaEndForWake")))
                            break;
                if (count > 0)
                {
                    content = new JSONObject();
                    content.put("equipVO", AwakenedVO(equip));
                    content.put("count", count);
                }
            }
            if (content == null)
                con.Refuse(request, GameTcpServer.Refused);
            else
                con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// Placing the waiting power ({equipId, wakeId}) in the slot a level of ConfigWake.csv opens
        /// (which the piece's level must reach); the answer is {equipVO, wakeRepl}. No power
        /// waiting, or a slot not open, is refused.
        /// </summary>
        [Reply(18, Module)]
        static void Replace(GameTcpServer.Connection con, Packet request)
        {
            int wakeId = request.jsonObj.getInt("wakeId");
            JSONObject content = null;
            lock (con.State)
            {
                JSONObject equip = Equip(con, request.jsonObj.getInt("equipId"));
                JSONObject pending = equip == null ? null : equip.getJSONObject("wakeCurr");
                if (pending != null && pending.has("qua") && System.Array.IndexOf(Wake("equip:levelLimitForWake").Split(':'), wakeId.ToString()) >= 0
                    && equip.getInt("level") >= wakeId)
                {
                    pending.put("id", wakeId);
                    equip.getJSONObject("wakeMap").put(wakeId.ToString(), pending);
                    equip.put("wakeCurr", new JSONObject());
                    content = new JSONObject();
                    content.put("equipVO", AwakenedVO(equip));
                    content.put("wakeRepl", pending);
                }
            }
            if (content == null)
                con.Refuse(request, GameTcpServer.Refused);
            else
                con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// Raising a placed power ({equipId, wakeId}) a level (17) or as far as the bag pays (19):
        /// each level costs ItemWakeLevelCost.csv's cost of the level times its quality's ratio, up
        /// to the quality's top level. The answer is {equipVO, wakeId, level}; a power not placed,
        /// at its top, or a level the bag cannot pay is refused.
        /// </summary>
        [Reply(17, Module)]
        [Reply(19, Module)]
        static void AwakenLevel(GameTcpServer.Connection con, Packet request)
        {
            int wakeId = request.jsonObj.getInt("wakeId"), gained = 0;
            JSONObject content = null;
            lock (con.State)
            {
                JSONObject equip = Equip(con, request.jsonObj.getInt("equipId"));
                JSONObject power = equip != null && equip.getJSONObject("wakeMap").has(wakeId.ToString()) ? equip.getJSONObject("wakeMap").getJSONObject(wakeId.ToString()) : null;
                string[] quality = power == null ? null : WakeQuality(power.getInt("qua"));
                while (quality != null && power.getInt("level") < int.Parse(quality[2]) && (request.cmdid == 19 || gained == 0))
                {
                    JSONObject cost = null;
                    foreach (string[] row in PlayerState.Table("Data/Config/ItemWakeLevelCost.csv"))
                        if (row[0] == power.getString("level"))
                        {
                            string[] item = row[2].Split('|');
                            cost = new JSONObject();
                            cost.put(item[0], (int)(int.Parse(item[1]) * float.Parse(quality[7], System.Globalization.CultureInfo.InvariantCulture)));
                        }
                    if (cost == null || !Items.Pay(con, cost))
                        break;
                    power.put("level", power.getInt("level") + 1);
                    gained++;
                }
                if (gained > 0)
                {
                    content = new JSONObject();
                    content.put("equipVO", AwakenedVO(equip));
                    content.put("wakeId", wakeId);
                    content.put("level", power.getInt("level"));
                }
            }
            if (content == null)
                con.Refuse(request, GameTcpServer.Refused);
            else
                con.Send(request.cmdid, request.module, content);
        }
    }
}
