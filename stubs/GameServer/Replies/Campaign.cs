// Stand-in for the game's servers: the campaign replies (module 7, MODULE_BARRIER), from the
// barriers, sweep, bag and summoner parts of the player state.
namespace GameServer
{
    static class Campaign
    {
        /// <summary>
        /// Sweep: a three-star level, once a ticket (sweep.ticket) is paid for each run; every run
        /// gives the level's gold (pushed as the new currency, -3 of module 2) and drops, and is
        /// counted in barrierTimes, and the encounters met at its end are told (qiyu). A level not
        /// cleared with three stars, or too few tickets, gets no answer.
        /// </summary>
        [Reply(MODULE_BARRIER.COMMAND_REQUEST_WIPEOUT, GameTcpServer.BarrierModule)]
        static void Sweep(GameTcpServer.Connection con, Packet request)
        {
            string level = request.jsonObj.getString("barrierId");
            int time = request.jsonObj.getInt("time");
            JSONArray rewards = new JSONArray();
            lock (con.State)
            {
                JSONObject barriers = con.State.Json.getJSONObject("barriers");
                JSONObject sweep = con.State.Json.getJSONObject("sweep");
                JSONObject stars = barriers.getJSONObject("barriers");
                if (time < 1 || !stars.has(level) || stars.getInt(level) < 3 || !sweep.getJSONObject("levels").has(level))
                    return;
                JSONObject tickets = new JSONObject();
                tickets.put(sweep.getString("ticket"), time);
                if (!Items.Pay(con, tickets))
                    return;
                JSONObject reward = sweep.getJSONObject("levels").getJSONObject(level);
                JSONObject summoner = con.State.Json.getJSONObject("summoner");
                string[] money = summoner.getString("goldNums").Split(',');
                money[0] = (long.Parse(money[0]) + (long)reward.getInt("gold") * time).ToString();
                summoner.put("goldNums", string.Join(",", money));
                con.Send(-3, 2, summoner.getString("goldNums"));
                JSONArray drops = reward.getJSONArray("dropItems");
                for (int i = 0; i < time; i++)
                {
                    for (int j = 0; j < drops.Count(); j++)
                        Items.Give(con, drops.getJSONObject(j).getString("id"), drops.getJSONObject(j).getInt("nums"));
                    rewards.put(new JSONObject(reward.ToString()));
                }
                JSONObject times = barriers.getJSONObject("barrierTimes");
                times.put(level, (times.has(level) ? times.getInt(level) : 0) + time);
            }
            JSONObject content = new JSONObject();
            content.put("time", time);
            content.put("rewards", rewards);
            content.put("qiyu", Encounters.Meet(con));
            con.Send(request.cmdid, request.module, content);
        }
    }
}
