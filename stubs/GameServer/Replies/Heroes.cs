// Stand-in for the game's servers: the hero replies (module 2), from the summoner part of the
// player state (its listHero: "id,skills,fashion,equips,stage,stageSkills" a hero).
namespace GameServer
{
    static class Heroes
    {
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
