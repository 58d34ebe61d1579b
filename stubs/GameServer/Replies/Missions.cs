// Stand-in for the game's servers: the mission replies (module MsgFaction.MISSION_OP), from the
// mission part of the player state.
namespace GameServer
{
    static class Missions
    {
        /// <summary>
        /// Daily refresh: the task lists of the player state, as the panel asks for them on opening.
        /// </summary>
        [Reply((int)MissionCmd.MISSION_DAILY_REFRESH, (int)MsgFaction.MISSION_OP)]
        static void Refresh(GameTcpServer.Connection con, Packet request)
        {
            var content = new JSONObject();
            content.put("isRef", true);
            content.put("tasksResult", con.State.Part("mission"));
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// One more of an event (mission.csv eventType) done: each daily task of that event still
        /// to go moves on by one, and is ready to claim once it reaches its count (the value
        /// "id|count"); each task moved is pushed as the task push (-2) the client reads.
        /// </summary>
        public static void Advance(GameTcpServer.Connection con, int eventType)
        {
            lock (con.State)
            {
                JSONArray tasks = con.State.Json.getJSONObject("mission").getJSONArray("dailyTaskList");
                for (int i = 0; i < tasks.Count(); i++)
                {
                    JSONObject task = tasks.getJSONObject(i);
                    string[] row = PlayerState.Table("Data/Config/mission.csv").Find(r => r[0] == task.getString("taskId"));
                    if (row == null || row[4] != eventType.ToString() || task.getInt("status") != MissionConfig.Status.Open)
                        continue;
                    task.put("progress", task.getInt("progress") + 1);
                    if (task.getInt("progress") >= int.Parse(row[5].Split('|')[1]))
                        task.put("status", MissionConfig.Status.Finish);
                    var content = new JSONObject();
                    content.put("taskId", task.getString("taskId"));
                    content.put("status", task.getInt("status"));
                    content.put("new", false);
                    content.put("progress", task.getInt("progress"));
                    con.Send((int)MissionCmd.MISSION_TASK_OP, (byte)MsgFaction.MISSION_OP, content);
                }
            }
        }

        /// <summary>
        /// Claim a task ready to claim (MissionConfig.Status.Finish): it becomes claimed (Done), a
        /// daily task leaves the list and adds its liveliness; its reward goes to the bag, and the
        /// reply names the task, its reward and the liveliness gained. Any other task is refused.
        /// </summary>
        [Reply((int)MissionCmd.MISSION_GET_REWARD_OP, (int)MsgFaction.MISSION_OP)]
        static void GetReward(GameTcpServer.Connection con, Packet request)
        {
            string taskId = request.jsonObj.getString("taskId");
            var content = new JSONObject();
            lock (con.State)
            {
                JSONObject mission = con.State.Json.getJSONObject("mission");
                foreach (string list in new[] { "mainTaskList", "dailyTaskList", "achieTaskList" })
                {
                    JSONArray tasks = mission.getJSONArray(list);
                    var kept = new JSONArray();
                    for (int i = 0; i < tasks.Count(); i++)
                    {
                        JSONObject task = tasks.getJSONObject(i);
                        if (task.getString("taskId") == taskId && task.getInt("status") == MissionConfig.Status.Finish)
                        {
                            int lively = task.optInt("lively");
                            content.put("livelyNum", lively);
                            content.put("taskId", taskId);
                            content.put("rewardId", task.getString("rewardId"));
                            if (list == "dailyTaskList")
                            {
                                mission.put("livelyNum", mission.getInt("livelyNum") + lively);
                                continue;
                            }
                            task.put("status", MissionConfig.Status.Done);
                        }
                        kept.put(task);
                    }
                    mission.put(list, kept);
                }
            }
            if (!content.has("taskId"))
            {
                con.Refuse(request, GameTcpServer.Refused);
                return;
            }
            Rewards.Give(con, content.getString("rewardId"));
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// A liveness chest (liveness.csv: the points, the reward), while the day's liveliness
        /// reaches its points and it is not yet had: it joins the chests had and its reward goes to
        /// the bag; the reply lists the chests had and names the reward. Any other is refused.
        /// </summary>
        [Reply((int)MissionCmd.MISSION_LIVELY_REWARD, (int)MsgFaction.MISSION_OP)]
        static void LivelyReward(GameTcpServer.Connection con, Packet request)
        {
            int points = (int)request.jsonObj.getDouble("livelyNum");
            var content = new JSONObject();
            lock (con.State)
            {
                JSONObject mission = con.State.Json.getJSONObject("mission");
                JSONArray had = mission.getJSONArray("livelyRewList");
                for (int i = 0; i < had.Count(); i++)
                    if (had.getInt(i) == points)
                        points = int.MaxValue;
                foreach (string[] chest in PlayerState.Table("Data/Config/liveness.csv"))
                    if (chest[0] == points.ToString() && points <= mission.getInt("livelyNum"))
                    {
                        var list = new JSONArray();
                        for (int i = 0; i < had.Count(); i++)
                            list.put(had.getInt(i));
                        had.put(points);
                        content.put("rewList", list.put(points));
                        content.put("rewardId", chest[1]);
                    }
            }
            if (!content.has("rewardId"))
            {
                con.Refuse(request, GameTcpServer.Refused);
                return;
            }
            Rewards.Give(con, content.getString("rewardId"));
            con.Send(request.cmdid, request.module, content);
        }
    }
}
