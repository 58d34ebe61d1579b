// Stand-in for the game's servers: the hero hall's replies (module 2), from the summoner part of the
// player state (listHero, currentHero, secondHeroId, heroPos) and the game's hero table
// (role/Hero.csv: its unlock type and materials, "itemId|count" each).
using System.Collections.Generic;

namespace GameServer
{
    static class Roster
    {
        /// <summary>
        /// The row's cells as the game's own CSV reader splits them (a quoted cell may hold commas).
        /// </summary>
        public static string[] Cells(string[] row)
        {
            var cells = new List<string>();
            Csv.Util.Split(string.Join(",", row), cells, ',');
            return cells.ToArray();
        }

        /// <summary>
        /// A new hero in listHero's form: his first skill (role/Character.csv's active skills) at
        /// level 1, as the client's own unlock gives him.
        /// </summary>
        public static string NewHero(string heroId)
        {
            string[] row = PlayerState.Table("Data/Config/role/Character.csv").Find(r => r[0] == heroId);
            return heroId + "," + Cells(row)[20].Split(',')[0] + ":1,,,";
        }

        /// <summary>
        /// Unlock a hero ({heroId}) that unlocks with materials (unlock type 2): the bag pays them and
        /// the hero joins listHero; the answer is {success, hero} in listHero's form. A hero the
        /// table does not hold, one already owned, or one the bag cannot pay for is refused.
        /// </summary>
        [Reply(26, 2)]
        static void Unlock(GameTcpServer.Connection con, Packet request)
        {
            string heroId = request.jsonObj.getString("heroId");
            JSONObject materials = null;
            foreach (string[] row in PlayerState.Table("Data/Config/role/Hero.csv"))
            {
                string[] cells = Cells(row);
                if (cells.Length > 8 && cells[1] == heroId && cells[7] == "2")
                {
                    materials = new JSONObject();
                    foreach (string material in cells[8].Split(','))
                        materials.put(material.Split('|')[0], int.Parse(material.Split('|')[1]));
                }
            }
            string hero = null;
            lock (con.State)
            {
                JSONObject summoner = con.State.Json.getJSONObject("summoner");
                JSONArray heroes = summoner.getJSONArray("listHero");
                for (int i = 0; i < heroes.Count() && materials != null; i++)
                    if (heroes.getString(i).Split(',')[0] == heroId)
                        materials = null;
                if (materials == null || !Items.Pay(con, materials))
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                heroes.put(hero = NewHero(heroId));
            }
            JSONObject content = new JSONObject();
            content.put("success", true);
            content.put("hero", hero);
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// The lineup ({currentHeroId, secondHeroIds}) of owned heroes becomes the summoner's
        /// currentHero and secondHeroId; the answer carries the summoner's heroPos. A hero the player
        /// does not own is refused.
        /// </summary>
        [Reply(32, 2)]
        static void Lineup(GameTcpServer.Connection con, Packet request)
        {
            JSONArray second = request.jsonObj.getJSONArray("secondHeroIds");
            var lineup = new List<string> { request.jsonObj.getString("currentHeroId") };
            for (int i = 0; i < second.Count(); i++)
                lineup.Add(second.getString(i));
            JSONObject content = new JSONObject();
            lock (con.State)
            {
                JSONObject summoner = con.State.Json.getJSONObject("summoner");
                var owned = new List<string>();
                JSONArray heroes = summoner.getJSONArray("listHero");
                for (int i = 0; i < heroes.Count(); i++)
                    owned.Add(heroes.getString(i).Split(',')[0]);
                if (!lineup.TrueForAll(owned.Contains))
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                summoner.put("currentHero", lineup[0]);
                summoner.put("secondHeroId", second);
                content.put("heroPos", summoner.getJSONObject("heroPos"));
            }
            con.Send(request.cmdid, request.module, content);
        }
    }
}
