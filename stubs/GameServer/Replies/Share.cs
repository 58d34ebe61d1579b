// Stand-in for the game's servers: the share tasks of the events hub (module 46: 18 a share done,
// 19 its reward), from the shareTasks of the activities part of the player state ({id, state,
// progress}; states as the client's ShareTask: 0 not reached, 1 to share, 2 reward waiting, 3 had).
namespace GameServer
{
    static class Share
    {
        /// <summary>
        /// A share done ({id}) moves a task waiting for it to its reward; a reward claimed ({id})
        /// gives the task's reward (ShareTask.csv: id, text, reward id) and marks it had. Either
        /// answer is the task list; a task in any other state is refused.
        /// </summary>
        [Reply(MODULES_OPERATINGACTIVITIES.COMMAND_SHARE_SUCCESS, (int)NetCore.OperateIdx.ACTIVE)]
        [Reply(MODULES_OPERATINGACTIVITIES.COMMAND_SHARE_REWARD, (int)NetCore.OperateIdx.ACTIVE)]
        static void Task(GameTcpServer.Connection con, Packet request)
        {
            bool reward = request.cmdid == MODULES_OPERATINGACTIVITIES.COMMAND_SHARE_REWARD;
            int from = (int)(reward ? ShareTask.enState.getReward : ShareTask.enState.share);
            JSONObject content = new JSONObject();
            lock (con.State)
            {
                JSONArray tasks = con.State.Json.getJSONObject("activities").getJSONArray("shareTasks");
                JSONObject task = null;
                for (int i = 0; i < tasks.Count(); i++)
                    if (tasks.getJSONObject(i).getInt("id") == request.jsonObj.getInt("id") && tasks.getJSONObject(i).getInt("state") == from)
                        task = tasks.getJSONObject(i);
                if (task == null)
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                task.put("state", from + 1);
                if (reward)
                    foreach (string[] row in PlayerState.Table("Data/Config/ShareTask.csv"))
                        if (row[0] == task.getInt("id").ToString())
                            Rewards.Give(con, row[2]);
                content.put("shareTasks", tasks);
            }
            con.Send(request.cmdid, request.module, content);
        }
    }
}
