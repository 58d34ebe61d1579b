// Stand-in for the game's servers: the events hub's login rewards (module 24: 1 the online time's
// gift, 2 a level's gift, 3 the stamina meal, 5 a day of the seven-day logins), from the
// activityInit part of the player state and the game's tables (Activlevel.csv, ActivOnLine.csv,
// SevenReward.csv, StaminaConfig.csv); each gift is a reward of reward.csv.
namespace GameServer
{
    static class LoginActivities
    {
        /// <summary>
        /// The online time's gift of the period now running (onlineActiVO.configId, ActivOnLine.csv:
        /// id, onlineTime in seconds, rewardId, title) once its end is past: its reward is given and
        /// the next period starts, to end its onlineTime from now (configId -1 after the last). The
        /// answer is the next period and its end. A period not yet ended, or none left, is refused.
        /// </summary>
        [Reply((int)NetCore.CmdServerID.Online, (int)SObject.Module.ActivityModule)]
        static void Online(GameTcpServer.Connection con, Packet request)
        {
            var content = new JSONObject();
            lock (con.State)
            {
                JSONObject online = con.State.Json.getJSONObject("activityInit").getJSONObject("onlineActiVO");
                int period = online.getInt("configId");
                System.Collections.Generic.List<string[]> periods = PlayerState.Table("Data/Config/ActivOnLine.csv");
                string[] row = periods.Find(r => r[0] == period.ToString()), next = periods.Find(r => r[0] == (period + 1).ToString());
                if (row == null || Clock.Millis(Clock.Now) < online.getLong("endDate"))
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                Rewards.Give(con, row[2]);
                online.put("configId", next == null ? -1 : period + 1);
                online.put("endDate", next == null ? 0 : Clock.Millis(Clock.Now.AddSeconds(int.Parse(next[1]))));
                content.put("configId", online.getInt("configId"));
                content.put("endDate", online.getLong("endDate"));
            }
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// A level's gift ({level}, Activlevel.csv: level, rewardId, title, yearCardId) once the
        /// summoner has reached that level and not had it yet: its reward is given and the answer
        /// lists the levels had. Any other is refused.
        /// </summary>
        [Reply((int)NetCore.CmdServerID.Level, (int)SObject.Module.ActivityModule)]
        static void Level(GameTcpServer.Connection con, Packet request)
        {
            var content = new JSONObject();
            lock (con.State)
            {
                string level = request.jsonObj.getInt("level").ToString();
                JSONArray had = con.State.Json.getJSONObject("activityInit").getJSONObject("levelActiVO").getJSONArray("haveRewardLevel");
                string[] row = PlayerState.Table("Data/Config/Activlevel.csv").Find(r => r[0] == level);
                bool hadIt = false;
                for (int i = 0; i < had.Count(); i++)
                    hadIt |= had.getInt(i).ToString() == level;
                if (row == null || hadIt || con.State.Json.getJSONObject("summoner").getInt("level") < int.Parse(level))
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                had.put(int.Parse(level));
                Rewards.Give(con, row[1]);
                content.put("haveRewardLevel", had);
            }
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// At login and at a re-login: the online time's first period, not started yet (endDate
        /// 0), starts, to end its onlineTime from now; while the connection lasts, the stamina
        /// meal's state (Meal) is pushed (-3 of module 24, the state alone) when it is not the one
        /// last sent: a frame opened or ended (after a drop, maybe while no connection was).
        /// </summary>
        internal static void AtLogin(GameTcpServer.Connection con)
        {
            lock (con.State)
            {
                JSONObject online = con.State.Json.getJSONObject("activityInit").getJSONObject("onlineActiVO");
                if (online.getInt("configId") == 1 && online.getLong("endDate") == 0)
                    online.put("endDate", Clock.Millis(Clock.Now.AddSeconds(int.Parse(PlayerState.Table("Data/Config/ActivOnLine.csv").Find(r => r[0] == "1")[1]))));
            }
            System.Threading.Timer timer = null;
            timer = new System.Threading.Timer(delegate
            {
                lock (con.State)
                {
                    JSONObject meal = con.State.Json.getJSONObject("activityInit").getJSONObject("staminActiVO");
                    int was = meal.getInt("drawStatus");
                    if (!con.stream.CanWrite)
                        timer.Dispose();
                    else if (Meal(meal) != was)
                        con.Send((int)NetCore.CmdServerID.PushMessageTan, (byte)SObject.Module.ActivityModule, meal.getInt("drawStatus"));
                }
            }, null, 1000, 1000);
        }

        /// <summary>
        /// The activity part (activityInit) as sent: the meal's state is worked out from the clock
        /// (Meal), and its count is the summoner's stamina, which the meal's panel shows.
        /// </summary>
        internal static object Init(GameTcpServer.Connection con)
        {
            lock (con.State)
                Meal(con.State.Json.getJSONObject("activityInit").getJSONObject("staminActiVO"));
            JSONObject init = (JSONObject)con.State.Part("activityInit");
            init.getJSONObject("staminActiVO").put("count", GameServer.Stamina.Current(con));
            return init;
        }

        /// <summary>
        /// The stamina meal's state on the servers' clock, set as staminActiVO.drawStatus and
        /// returned: inside a claim time frame it is to be had (1), or had (2) once taken in it
        /// (staminActiVO.frame); outside the frames 0.
        /// </summary>
        static int Meal(JSONObject meal)
        {
            string frame = Frame();
            meal.put("drawStatus", frame == null ? 0 : frame == meal.optString("frame") ? 2 : 1);
            return meal.getInt("drawStatus");
        }

        /// <summary>
        /// The claim time frame now running with its day ("2026-12-14 12:00-14:00"), or null: the
        /// frames of StaminaConfig.csv's eighth row, each from its begin to before its end.
        /// </summary>
        static string Frame()
        {
            string[] row = PlayerState.Table("Data/Config/StaminaConfig.csv")[7];
            System.DateTime now = Clock.Now;
            foreach (string frame in string.Join(",", row, 3, row.Length - 3).Trim('"').Split(','))
            {
                string[] ends = frame.Split('-');
                if (now.TimeOfDay >= System.TimeSpan.Parse(ends[0]) && now.TimeOfDay < System.TimeSpan.Parse(ends[1]))
                    return now.ToString("yyyy-MM-dd ") + frame;
            }
            return null;
        }

        /// <summary>
        /// The stamina meal while it is to be had (Meal 1): the summoner's stamina grows by the
        /// meal (StaminaConfig.csv's tenth row) and the meal is had (2) in this frame; the answer
        /// is the stamina and that state. Any other time is refused, the state kept as last sent, so
        /// that the watcher (AtLogin) pushes the new one.
        /// </summary>
        [Reply((int)NetCore.CmdServerID.Stamina, (int)SObject.Module.ActivityModule)]
        static void Stamina(GameTcpServer.Connection con, Packet request)
        {
            var content = new JSONObject();
            lock (con.State)
            {
                JSONObject meal = con.State.Json.getJSONObject("activityInit").getJSONObject("staminActiVO");
                JSONObject summoner = con.State.Json.getJSONObject("summoner");
                int sent = meal.getInt("drawStatus");
                if (Meal(meal) != 1)
                {
                    meal.put("drawStatus", sent);
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                summoner.put("staminaNums", GameServer.Stamina.Current(con) + int.Parse(PlayerState.Table("Data/Config/StaminaConfig.csv")[9][3]));
                meal.put("frame", Frame());
                meal.put("drawStatus", 2);
                content.put("count", summoner.getInt("staminaNums"));
                content.put("drawStatus", 2);
            }
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// A day of the seven-day logins ({day, type}: 1 the login's gift, 2 the recharge's),
        /// SevenReward.csv: dayIndex, the first round's and the later rounds' login rewards, then
        /// the same two for a recharge. The login's gift is today's (onDayActiVO.onlineDayCount)
        /// while not had yet; the recharge's is a day's whose recharge is done (chargeDayMap 1).
        /// Its reward is given and the answer is the days had and the recharges' states. Any other
        /// is refused.
        /// </summary>
        [Reply((int)NetCore.CmdServerID.Day7, (int)SObject.Module.ActivityModule)]
        static void Day(GameTcpServer.Connection con, Packet request)
        {
            var content = new JSONObject();
            lock (con.State)
            {
                JSONObject days = con.State.Json.getJSONObject("activityInit").getJSONObject("onDayActiVO");
                int day = request.jsonObj.getInt("day");
                bool charge = request.jsonObj.getInt("type") == 2;
                JSONArray had = days.getJSONArray("haveRewardDay");
                JSONObject charges = days.getJSONObject("chargeDayMap");
                bool hadIt = false;
                for (int i = 0; i < had.Count(); i++)
                    hadIt |= had.getInt(i) == day;
                string[] row = PlayerState.Table("Data/Config/SevenReward.csv").Find(r => r[0] == day.ToString());
                if (row == null || (charge ? charges.optInt(day.ToString()) != 1 : hadIt || day != days.getInt("onlineDayCount")))
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                if (charge)
                    charges.put(day.ToString(), 2);
                else
                    had.put(day);
                Rewards.Give(con, row[(charge ? 3 : 1) + (days.getBoolean("firstRound") ? 0 : 1)]);
                content.put("onlineDayCount", days.getInt("onlineDayCount"));
                content.put("haveRewardDay", had);
                content.put("chargeDayMap", charges);
            }
            con.Send(request.cmdid, request.module, content);
        }
    }
}
