// Stand-in for the game's servers: the seven-day event (module 49: 1 the jobs of the event, 2 a job's
// reward), from the sevenDays part of the player state (the day reached, the end date and each job's
// progress and status: 1 to do, 2 done, 3 rewarded) and the game's sevenJob.csv.
namespace GameServer
{
    static class SevenDays
    {
        [Reply(1, 49)]
        static void Jobs(GameTcpServer.Connection con, Packet request)
        {
            con.Send(request.cmdid, request.module, con.State.Part("sevenDays"));
        }

        /// <summary>
        /// A done job ({jobId}) of a day reached is rewarded: its reward (sevenJob.csv: id, name,
        /// des, eventId, jobsId, jobsDay, eventSonId, activateCondition, rewardsId) goes to the bag
        /// and the answer names the job and the reward. Any other job is refused.
        /// </summary>
        [Reply(2, 49)]
        static void Reward(GameTcpServer.Connection con, Packet request)
        {
            string jobId = request.jsonObj.getString("jobId"), rewardId = null;
            lock (con.State)
            {
                JSONObject sevenDays = con.State.Json.getJSONObject("sevenDays");
                JSONArray jobs = sevenDays.getJSONArray("jobList");
                foreach (string[] row in PlayerState.Table("Data/Config/sevenJob.csv"))
                    for (int i = 0; i < jobs.Count(); i++)
                    {
                        JSONObject job = jobs.getJSONObject(i);
                        if (row[0] == jobId && job.getString("jobId") == jobId && job.getInt("status") == 2 && int.Parse(row[5]) <= sevenDays.getInt("day"))
                        {
                            job.put("status", 3);
                            rewardId = row[8];
                        }
                    }
            }
            if (rewardId == null)
            {
                con.Refuse(request, GameTcpServer.Refused);
                return;
            }
            Rewards.Give(con, rewardId);
            var content = new JSONObject();
            content.put("jobId", jobId);
            content.put("rewardId", rewardId);
            con.Send(request.cmdid, request.module, content);
        }
    }
}
