// Stand-in for the game's servers: the spring festival (module 46: 30 its stages, 31 a task finished
// for diamonds, 32 a task's reward, 33 a stage's reward, -5 its times) and its word exchange (21 the
// exchange's times, 22 an exchange, -6 pushed), from the spring part of the player state. Stage
// states as the client's: 0 not open, 1 open, 2 claimable, 3 claimed; task states 0 in progress,
// 1 finished, 2 claimed.
using System.Collections.Generic;

namespace GameServer
{
    static class Spring
    {
        const byte Module = (byte)NetCore.OperateIdx.ACTIVE;

        /// <summary>
        /// Pushed at login: the festival's times and whether a reward waits, and the exchange's.
        /// </summary>
        public static void PushTimes(GameTcpServer.Connection con)
        {
            JSONObject spring = (JSONObject)con.State.Part("spring");
            JSONObject times = new JSONObject();
            foreach (string key in new[] { "startTime", "time", "red" })
                times.put(key, spring.get(key));
            con.Send(MODULES_OPERATINGACTIVITIES.PUSH_SPRING_RED, Module, times);
            con.Send(MODULES_OPERATINGACTIVITIES.PUSH_COMMAND_SPRING_WORD_INFO, Module, spring.getJSONObject("words"));
        }

        [Reply(MODULES_OPERATINGACTIVITIES.COMMAND_SPRING_TASK_INFO, Module)]
        static void Stages(GameTcpServer.Connection con, Packet request)
        {
            con.Send(request.cmdid, request.module, ((JSONObject)con.State.Part("spring")).getJSONArray("stages"));
        }

        /// <summary>
        /// The stage (of an open one) and its task ({springId, taskId}) in the state, or nulls.
        /// </summary>
        static JSONObject Task(GameTcpServer.Connection con, Packet request, out JSONObject stage)
        {
            JSONArray stages = con.State.Json.getJSONObject("spring").getJSONArray("stages");
            for (int i = 0; i < stages.Count(); i++)
            {
                stage = stages.getJSONObject(i);
                JSONArray tasks = stage.getJSONArray("sigleTaskInfos");
                for (int j = 0; j < tasks.Count() && stage.getString("taskId") == request.jsonObj.getString("springId") && stage.getInt("springTaskState") == 1; j++)
                    if (tasks.getJSONObject(j).getString("sigleTaskId") == request.jsonObj.getString("taskId"))
                        return tasks.getJSONObject(j);
            }
            stage = null;
            return null;
        }

        /// <summary>
        /// The table's row of that id, its quoted cells (lists) read whole as the game reads them.
        /// </summary>
        static string[] Row(string file, string id)
        {
            var cells = new List<string>();
            foreach (string[] row in PlayerState.Table(file))
                if (row[0] == id && Csv.Util.Split(string.Join(",", row), cells, ','))
                    return cells.ToArray();
            return null;
        }

        /// <summary>
        /// Finish a task in progress for diamonds, where its config allows it (SpringTaskConfig.csv:
        /// id, -, canCost, costNum): each time still to do costs costNum. A task that can't be paid
        /// for, or diamonds that can't pay, are refused.
        /// </summary>
        [Reply(MODULES_OPERATINGACTIVITIES.COMMAND_SPRING_STONE, Module)]
        static void Pay(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
            {
                JSONObject stage, task = Task(con, request, out stage);
                string[] row = task == null ? null : Row("Data/Config/SpringTaskConfig.csv", task.getString("sigleTaskId"));
                if (row == null || task.getInt("state") != 0 || row[2] != "1")
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                string[] progress = task.getString("schedule").Split('/');
                if (!con.AddMoney(0, -(int.Parse(progress[1]) - int.Parse(progress[0])) * int.Parse(row[3])))
                {
                    con.Refuse(request, GameTcpServer.NotEnoughMoney);
                    return;
                }
                task.put("schedule", progress[1] + "/" + progress[1]);
                task.put("state", 1);
            }
            con.Send(request.cmdid, request.module, request.jsonObj);
        }

        /// <summary>
        /// A finished task's reward (SpringTaskConfig.csv's rewardId); when the stage's tasks are
        /// all claimed, the stage's own reward can be claimed. Any other task is refused.
        /// </summary>
        [Reply(MODULES_OPERATINGACTIVITIES.COMMAND_SPRING_GET_TASK_REWARD, Module)]
        static void TaskReward(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
            {
                JSONObject stage, task = Task(con, request, out stage);
                if (task == null || task.getInt("state") != 1)
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                task.put("state", 2);
                Rewards.Give(con, Row("Data/Config/SpringTaskConfig.csv", task.getString("sigleTaskId"))[4]);
                bool all = true;
                JSONArray tasks = stage.getJSONArray("sigleTaskInfos");
                for (int i = 0; i < tasks.Count(); i++)
                    all &= tasks.getJSONObject(i).getInt("state") == 2;
                if (all)
                    stage.put("springTaskState", 2);
            }
            con.Send(request.cmdid, request.module, request.jsonObj);
        }

        /// <summary>
        /// A claimable stage's reward (SpringTask.csv: id, -, tasks, rewardId); the next stage
        /// opens, and the answer carries its tasks ({id, schedule, state}), or, after the last,
        /// the same stage as current. Any other stage is refused.
        /// </summary>
        [Reply(MODULES_OPERATINGACTIVITIES.COMMAND_SPRING_REWARD, Module)]
        static void StageReward(GameTcpServer.Connection con, Packet request)
        {
            JSONObject content = new JSONObject();
            lock (con.State)
            {
                JSONArray stages = con.State.Json.getJSONObject("spring").getJSONArray("stages");
                int at = -1;
                for (int i = 0; i < stages.Count(); i++)
                    if (stages.getJSONObject(i).getString("taskId") == request.jsonObj.getString("springId") && stages.getJSONObject(i).getInt("springTaskState") == 2)
                        at = i;
                if (at < 0)
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                stages.getJSONObject(at).put("springTaskState", 3);
                Rewards.Give(con, Row("Data/Config/SpringTask.csv", request.jsonObj.getString("springId"))[3]);
                JSONObject current = stages.getJSONObject(System.Math.Min(at + 1, stages.Count() - 1));
                JSONArray list = new JSONArray();
                if (at + 1 < stages.Count())
                {
                    current.put("springTaskState", 1);
                    JSONArray tasks = current.getJSONArray("sigleTaskInfos");
                    for (int i = 0; i < tasks.Count(); i++)
                    {
                        JSONObject task = new JSONObject();
                        task.put("id", tasks.getJSONObject(i).getString("sigleTaskId"));
                        task.put("schedule", tasks.getJSONObject(i).getString("schedule"));
                        task.put("state", tasks.getJSONObject(i).getInt("state"));
                        list.put(task);
                    }
                }
                content.put("springId", request.jsonObj.getString("springId"));
                content.put("currentSpringId", current.getString("taskId"));
                content.put("list", list);
            }
            con.Send(request.cmdid, request.module, content);
        }

        [Reply(MODULES_OPERATINGACTIVITIES.COMMAND_GET_SPRING_WORD_INFO, Module)]
        static void Words(GameTcpServer.Connection con, Packet request)
        {
            con.Send(request.cmdid, request.module, ((JSONObject)con.State.Part("spring")).getJSONObject("words"));
        }

        /// <summary>
        /// An exchange ({convertId}) under its limit (SpringWordConvertConfig.csv: id, -, limit,
        /// rewardId, the words it costs as "itemId|count,..."): the words leave the bag and the
        /// reward comes. One used up, or words the bag lacks, are refused.
        /// </summary>
        [Reply(MODULES_OPERATINGACTIVITIES.COMMAND_CONVERT_WITH_WORD, Module)]
        static void Exchange(GameTcpServer.Connection con, Packet request)
        {
            string id = request.jsonObj.getInt("convertId").ToString();
            lock (con.State)
            {
                JSONObject used = con.State.Json.getJSONObject("spring").getJSONObject("words").getJSONObject("convertTimeMap");
                string[] row = Row("Data/Config/SpringWordConvertConfig.csv", id);
                JSONObject cost = new JSONObject();
                if (row != null)
                    foreach (string item in row[4].Split(','))
                        cost.put(item.Split('|')[0], int.Parse(item.Split('|')[1]));
                if (row == null || used.optInt(id) >= int.Parse(row[2]) || !Items.Pay(con, cost))
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                used.put(id, used.optInt(id) + 1);
                Rewards.Give(con, row[3]);
            }
            JSONObject content = new JSONObject();
            content.put("convertId", int.Parse(id));
            con.Send(request.cmdid, request.module, content);
        }
    }
}
