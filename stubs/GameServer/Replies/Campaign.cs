// Stand-in for the game's servers: the campaign replies (module 7, MODULE_BARRIER), from the
// barriers, sweep, bag and summoner parts of the player state.
namespace GameServer
{
    static class Campaign
    {
        /// <summary>
        /// Refusal codes, which the handlers show as the text of that id (clientmessage.csv).
        /// </summary>
        const int NoEnergyToEnter = -7021, NoCards = -7061, NotSweepable = -7091, NoTicket = -7092,
            NoEnergyToSweep = -7093, ChestClaimed = -7131, ChestNeedsStars = -7132;

        /// <summary>
        /// The stamina a level costs (Room.csv's energyNeed, read as the client reads it: empty is
        /// 0), 0 for a level not in the table.
        /// </summary>
        static int Energy(string level)
        {
            int energy = 0;
            foreach (string[] row in PlayerState.Table("Data/Config/Room.csv"))
                if (row[0] == level)
                    int.TryParse(row[17], out energy);
            return energy;
        }

        /// <summary>
        /// Entering a level (every level change, the city's included): its stamina is paid (the
        /// new stamina pushed, -1 of module 4); too little stamina is refused. A treasure hunt's
        /// level (isSeek 1) is kept as the hunt under way.
        /// </summary>
        [Reply(MODULE_BARRIER.COMMAND_ENTER_BARRIER, GameTcpServer.BarrierModule)]
        static void Enter(GameTcpServer.Connection con, Packet request)
        {
            int energy = Energy(request.jsonObj.getString("barrierId"));
            lock (con.State)
            {
                if (Stamina.Current(con) < energy)
                {
                    con.Refuse(request, NoEnergyToEnter);
                    return;
                }
                if (energy > 0)
                    Stamina.AddEnergy(con, -energy);
            }
            if (request.jsonObj.has("isSeek") && request.jsonObj.getInt("isSeek") == 1)
                TreasureHunt.Enter(con, request.jsonObj.getString("barrierId"));
            con.Send(request.cmdid, request.module, request.jsonObj);
        }

        /// <summary>
        /// Adds the level's exp to the summoner and pushes it (-4 of module 2); the caller holds
        /// the lock.
        /// </summary>
        static void AddExp(GameTcpServer.Connection con, int exp)
        {
            JSONObject summoner = con.State.Json.getJSONObject("summoner");
            summoner.put("exp", summoner.getInt("exp") + exp);
            JSONObject push = new JSONObject();
            push.put("exp", summoner.getInt("exp"));
            push.put("level", summoner.getInt("level"));
            con.Send(-4, 2, push);
        }

        /// <summary>
        /// A lost battle's details, sent before the next level is entered: it gets no answer, and
        /// protocolFilter.csv lists it so the client waits for none.
        /// </summary>
        [Reply(MODULE_BARRIER.COMMAND_BATTLE_LOST, GameTcpServer.BarrierModule)]
        static void BattleLost(GameTcpServer.Connection con, Packet request)
        {
        }

        /// <summary>
        /// Sweep: a three-star level, once a ticket (sweep.ticket) and the level's stamina are paid
        /// for each run; every run gives the level's gold (pushed as the new currency, -3 of module
        /// 2), exp (pushed, -4 of module 2) and drops, and is counted in barrierTimes, and the
        /// encounters met at its end are told (qiyu). A level not cleared with three stars, too few
        /// tickets or too little stamina is refused, each with its code.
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
                int energy = Energy(level) * time;
                int code = time < 1 || !stars.has(level) || stars.getInt(level) < 3 || !sweep.getJSONObject("levels").has(level) ? NotSweepable
                    : Stamina.Current(con) < energy ? NoEnergyToSweep
                    : !Items.Pay(con, new JSONObject().put(sweep.getString("ticket"), time)) ? NoTicket : 0;
                if (code != 0)
                {
                    con.Refuse(request, code);
                    return;
                }
                if (energy > 0)
                    Stamina.AddEnergy(con, -energy);
                JSONObject reward = sweep.getJSONObject("levels").getJSONObject(level);
                con.AddMoney((long)reward.getInt("gold") * time, 0);
                AddExp(con, reward.getInt("exp") * time);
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

        /// <summary>
        /// A level won (the chest of its end): its record keeps the best stars and counts the run;
        /// the level's gold (pushed as the new currency, -3 of module 2), exp (pushed, -4 of module
        /// 2) and drops (pushed into the bag) are given; the answer names the level, the stars and
        /// the rewards and the encounters met (qiyu). A level the state has no rewards for is answered
        /// with its stars and encounters. A treasure hunt's level won makes its task done.
        /// </summary>
        [Reply(MODULE_BARRIER.COMMAND_OPEN_CHEST, GameTcpServer.BarrierModule)]
        static void Win(GameTcpServer.Connection con, Packet request)
        {
            string level = request.jsonObj.getString("barrierId");
            int star = request.jsonObj.getInt("star");
            JSONObject content = new JSONObject();
            lock (con.State)
            {
                JSONObject barriers = con.State.Json.getJSONObject("barriers");
                JSONObject stars = barriers.getJSONObject("barriers");
                JSONObject times = barriers.getJSONObject("barrierTimes");
                stars.put(level, stars.has(level) ? System.Math.Max(star, stars.getInt(level)) : star);
                times.put(level, (times.has(level) ? times.getInt(level) : 0) + 1);
                content.put("barrierId", level);
                content.put("star", star);
                JSONObject levels = con.State.Json.getJSONObject("sweep").getJSONObject("levels");
                if (levels.has(level))
                {
                    JSONObject reward = levels.getJSONObject(level);
                    con.AddMoney(reward.getInt("gold"), 0);
                    AddExp(con, reward.getInt("exp"));
                    JSONArray drops = reward.getJSONArray("dropItems");
                    JSONArray given = new JSONArray();
                    for (int i = 0; i < drops.Count(); i++)
                    {
                        Items.Give(con, drops.getJSONObject(i).getString("id"), drops.getJSONObject(i).getInt("nums"));
                        given.put(new JSONObject(drops.getJSONObject(i).ToString()));
                    }
                    content.put("gold", reward.getInt("gold"));
                    content.put("exp", reward.getInt("exp"));
                    content.put("dropItems", given);
                }
                content.put("qiyu", Encounters.Meet(con));
                TreasureHunt.Won(con, level);
            }
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// The card flip after a won level: of the level's four cards (sweep.levels.cards) the one
        /// under the chosen place is won (pushed into the bag), the other three are shown as missed.
        /// A level without cards is refused.
        /// </summary>
        [Reply(MODULE_BARRIER.COMMAND_OPENRANDOMREWARD, GameTcpServer.BarrierModule)]
        static void FlipCard(GameTcpServer.Connection con, Packet request)
        {
            string level = request.jsonObj.getString("barrierId");
            int index = request.jsonObj.getInt("index");
            JSONObject flip = new JSONObject();
            lock (con.State)
            {
                JSONObject levels = con.State.Json.getJSONObject("sweep").getJSONObject("levels");
                if (!levels.has(level) || !levels.getJSONObject(level).has("cards"))
                {
                    con.Refuse(request, NoCards);
                    return;
                }
                JSONArray cards = levels.getJSONObject(level).getJSONArray("cards");
                JSONArray hit = new JSONArray();
                JSONArray miss = new JSONArray();
                for (int i = 0; i < cards.Count(); i++)
                    (i == index % cards.Count() ? hit : miss).put(new JSONObject(cards.getJSONObject(i).ToString()));
                Items.Give(con, hit.getJSONObject(0).getString("id"), hit.getJSONObject(0).getInt("nums"));
                flip.put("hitReward", hit);
                flip.put("missReward", miss);
                flip.put("sn", 1);
            }
            JSONObject content = new JSONObject();
            content.put("randomReward", flip);
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// A star chest of a map node (starChests: the node's levels and, for each chest, the stars
        /// it needs and its items): when the node's levels hold enough stars and the chest is not
        /// yet claimed, it is marked claimed (barriers.fullStar) and its items are pushed into the bag;
        /// else it is refused with the code of the reason.
        /// </summary>
        [Reply(MODULE_BARRIER.COMMAND_OBTAIN_STAR_CHEST, GameTcpServer.BarrierModule)]
        static void StarChest(GameTcpServer.Connection con, Packet request)
        {
            string node = request.jsonObj.getString("nodeId");
            int index = request.jsonObj.getInt("index");
            lock (con.State)
            {
                JSONObject chests = con.State.Json.getJSONObject("starChests");
                JSONObject barriers = con.State.Json.getJSONObject("barriers");
                if (!chests.has(node) || index < 0 || index >= chests.getJSONObject(node).getJSONArray("chests").Count())
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                JSONArray levels = chests.getJSONObject(node).getJSONArray("levels");
                int stars = 0;
                for (int i = 0; i < levels.Count(); i++)
                    if (barriers.getJSONObject("barriers").has(levels.getString(i)))
                        stars += barriers.getJSONObject("barriers").getInt(levels.getString(i));
                JSONObject chest = chests.getJSONObject(node).getJSONArray("chests").getJSONObject(index);
                JSONObject fullStar = barriers.getJSONObject("fullStar");
                if (!fullStar.has(node))
                    fullStar.put(node, new JSONArray());
                JSONArray claimed = fullStar.getJSONArray(node);
                int code = stars < chest.getInt("star") ? ChestNeedsStars : 0;
                for (int i = 0; i < claimed.Count(); i++)
                    if (claimed.getInt(i) == index)
                        code = ChestClaimed;
                if (code != 0)
                {
                    con.Refuse(request, code);
                    return;
                }
                claimed.put(index);
                JSONArray items = chest.getJSONArray("items");
                for (int i = 0; i < items.Count(); i++)
                    Items.Give(con, items.getJSONObject(i).getString("id"), items.getJSONObject(i).getInt("nums"));
            }
            con.Send(request.cmdid, request.module, new JSONObject());
        }
    }
}
