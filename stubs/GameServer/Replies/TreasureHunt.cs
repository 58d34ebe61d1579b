// Stand-in for the game's servers: the treasure hunt (module 52, MegType.AdvertureDataEx), from the
// seek part of the player state (hunts made today, refreshes, the tasks shown, the pool new tasks
// come from and the hunt under way) and the game's hunt tables (xunbao/Config_xunbao.csv,
// SeekRefreshCost.csv, SeekTreasureReward.csv, itemPrice.csv).
using System;

namespace GameServer
{
    static class TreasureHunt
    {
        const byte Module = 52;

        /// <summary>
        /// The hunt: hunts made today, refreshes made, the tasks (nums 0 to do, 1 done, -1 rewarded)
        /// and when the tasks refresh themselves.
        /// </summary>
        [Reply(9, Module)]
        static void Info(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
                con.Send(request.cmdid, request.module, State(con));
        }

        /// <summary>
        /// New tasks, from the pool, in the places of those not waiting for their reward to be
        /// claimed; a refresh past the free ones costs the diamonds of its price (SeekRefreshCost.csv's
        /// consumeId in itemPrice.csv), and is refused without them.
        /// </summary>
        [Reply(10, Module)]
        static void Refresh(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
            {
                JSONObject seek = con.State.Json.getJSONObject("seek");
                int times = seek.getInt("refreshNums") + 1;
                string[] cost = PlayerState.Table("Data/Config/xunbao/SeekRefreshCost.csv").FindLast(row => int.Parse(row[0]) <= times);
                string[] price = cost == null || cost.Length < 2 ? null : PlayerState.Table("Data/Config/itemPrice.csv").Find(row => row[0] == cost[1]);
                if (price != null && !con.AddMoney(0, -int.Parse(price[3])))
                {
                    con.Refuse(request, GameTcpServer.NotEnoughMoney);
                    return;
                }
                JSONArray tasks = seek.getJSONArray("tasks");
                JSONArray pool = seek.getJSONArray("pool");
                for (int i = 0; i < tasks.Count(); i++)
                {
                    if (tasks.getJSONObject(i).getInt("nums") == 1)
                        continue;
                    JSONObject task = new JSONObject(pool.getJSONObject((times * tasks.Count() + i) % pool.Count()).ToString());
                    tasks.getJSONObject(i).put("nums", 0);
                    tasks.getJSONObject(i).put("id", task.getInt("id"));
                    tasks.getJSONObject(i).put("barrierId", task.getString("barrierId"));
                    tasks.getJSONObject(i).put("items", task.getJSONArray("items"));
                }
                seek.put("refreshNums", times);
                con.Send(request.cmdid, request.module, State(con));
            }
        }

        /// <summary>
        /// The reward of a task done: its SeekTreasureReward.csv reward and its drops go into the
        /// bag, and the task is marked rewarded. A task not done, or rewarded already, is refused.
        /// </summary>
        [Reply(11, Module)]
        static void Claim(GameTcpServer.Connection con, Packet request)
        {
            string level = request.jsonObj.getString("barrierId");
            lock (con.State)
            {
                JSONArray tasks = con.State.Json.getJSONObject("seek").getJSONArray("tasks");
                JSONObject task = null;
                for (int i = 0; i < tasks.Count(); i++)
                    if (tasks.getJSONObject(i).getString("barrierId") == level && tasks.getJSONObject(i).getInt("nums") == 1)
                        task = tasks.getJSONObject(i);
                if (task == null)
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                string[] reward = PlayerState.Table("Data/Config/xunbao/SeekTreasureReward.csv").Find(row => row[0] == task.getInt("id").ToString());
                Rewards.Give(con, reward[1]);
                JSONArray drops = task.getJSONArray("items");
                for (int i = 0; i < drops.Count(); i++)
                    Items.Give(con, drops.getJSONObject(i).getString("id"), drops.getJSONObject(i).getInt("nums"));
                task.put("nums", -1);
                JSONObject content = State(con);
                content.put("barrierId", level);
                con.Send(request.cmdid, request.module, content);
            }
        }

        static int Runs(GameTcpServer.Connection con, string level)
        {
            JSONObject times = con.State.Json.getJSONObject("barriers").getJSONObject("barrierTimes");
            return times.has(level) ? times.getInt(level) : 0;
        }

        /// <summary>
        /// A hunt's level entered (its entry asks with isSeek 1, Campaign.Enter): while hunts are
        /// left and the level is a task to do, the hunt is kept with the level's runs so far, so
        /// that the level won (one run more) makes the task done.
        /// </summary>
        public static void Enter(GameTcpServer.Connection con, string level)
        {
            lock (con.State)
            {
                JSONObject seek = con.State.Json.getJSONObject("seek");
                JSONArray tasks = seek.getJSONArray("tasks");
                bool task = false;
                for (int i = 0; i < tasks.Count(); i++)
                    task |= tasks.getJSONObject(i).getString("barrierId") == level && tasks.getJSONObject(i).getInt("nums") == 0;
                if (!task || seek.getInt("seekNums") >= int.Parse(PlayerState.Table("Data/Config/xunbao/Config_xunbao.csv").Find(row => row[2] == "Seek:seekMax")[3]))
                    return;
                JSONObject hunt = new JSONObject();
                hunt.put("barrierId", level);
                hunt.put("runs", Runs(con, level));
                seek.put("hunt", hunt);
            }
        }

        /// <summary>
        /// A level won (Campaign.Win, the caller holds the lock): when it is the hunt's level, its
        /// task is done and the client is told (-2 of the module, the level's id).
        /// </summary>
        public static void Won(GameTcpServer.Connection con, string level)
        {
            JSONObject seek = con.State.Json.getJSONObject("seek");
            if (!seek.has("hunt") || seek.getJSONObject("hunt").getString("barrierId") != level)
                return;
            State(con);
            if (!seek.has("hunt"))
                con.Send(-2, Module, level);
        }

        /// <summary>
        /// The hunts and tasks as they stand (the caller holds the lock): the hunt's level won since
        /// it was entered makes its task done (nums 1) and counts a hunt made today.
        /// </summary>
        static JSONObject State(GameTcpServer.Connection con)
        {
            JSONObject seek = con.State.Json.getJSONObject("seek");
            JSONObject hunt = seek.has("hunt") ? seek.getJSONObject("hunt") : null;
            JSONArray tasks = seek.getJSONArray("tasks");
            for (int i = 0; hunt != null && Runs(con, hunt.getString("barrierId")) > hunt.getInt("runs") && i < tasks.Count(); i++)
                if (tasks.getJSONObject(i).getString("barrierId") == hunt.getString("barrierId") && tasks.getJSONObject(i).getInt("nums") == 0)
                {
                    tasks.getJSONObject(i).put("nums", 1);
                    seek.put("seekNums", seek.getInt("seekNums") + 1);
                    seek.remove("hunt");
                    break;
                }
            string minutes = PlayerState.Table("Data/Config/xunbao/Config_xunbao.csv").Find(row => row[2] == "Seek:cron")[3];
            JSONObject state = new JSONObject();
            state.put("refreshDate", DateTimeOffset.UtcNow.AddMinutes(int.Parse(minutes)).ToUnixTimeMilliseconds());
            state.put("refreshNums", seek.getInt("refreshNums"));
            state.put("seekNums", seek.getInt("seekNums"));
            state.put("tasks", seek.getJSONArray("tasks"));
            return state;
        }
    }
}
