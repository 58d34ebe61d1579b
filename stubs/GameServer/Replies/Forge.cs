// Stand-in for the game's servers: the gear replies (module 6), from the summoner's heroEquipList
// ({equipId, id, level, star, forwardType, forwardLevel, wakeCurr, wakeMap} a piece), the equips field
// of listHero ("equipId|..." by slot) and the game's item tables (item.csv, itemType.csv,
// itemEquipSlot.csv). Gear given is pushed as -5 of module 6, gear taken as -6.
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
    }
}
