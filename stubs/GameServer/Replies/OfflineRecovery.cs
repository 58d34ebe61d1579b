// Stand-in for the game's servers: the offline-recovery replies (module 40, activity: 8 list,
// 9 claim), from the offlineRecovery part of the player state (times left to buy back, by type).
namespace GameServer
{
    static class OfflineRecovery
    {
        [Reply(8, 40)]
        static void List(GameTcpServer.Connection con, Packet request)
        {
            con.Send(request.cmdid, request.module, con.State.Part("offlineRecovery"));
        }

        /// <summary>
        /// Claim one type (id) or all (-1), paid in gold (type 2) or diamonds (type 1): the times
        /// left of each claimed type come back as the times received, and none are left; each time
        /// costs the type's price and gives its reward (OutReturnProcess.csv: typeId, -, title, -,
        /// showReward, -, rmbBack and goldBack as "id|price"). Money that cannot pay is refused.
        /// </summary>
        [Reply(9, 40)]
        static void Claim(GameTcpServer.Connection con, Packet request)
        {
            int id = request.jsonObj.getInt("id");
            bool gold = request.jsonObj.getInt("type") == 2;
            JSONObject got = new JSONObject();
            lock (con.State)
            {
                JSONObject left = con.State.Json.getJSONObject("offlineRecovery").getJSONObject("returnMap");
                long price = 0;
                var rewards = new System.Collections.Generic.List<string[]>();
                foreach (string[] row in PlayerState.Table("Data/Config/OutReturnProcess.csv"))
                {
                    string type = row[0];
                    int times = left.has(type) ? left.getInt(type) : 0;
                    if ((id == -1 || type == id.ToString()) && times > 0)
                    {
                        got.put(type, times);
                        price += long.Parse((gold ? row[7] : row[6]).Split('|')[1]) * times;
                        rewards.Add(new[] { row[4], times.ToString() });
                    }
                }
                if (!con.AddMoney(gold ? -price : 0, gold ? 0 : -price))
                {
                    con.Refuse(request, GameTcpServer.NotEnoughMoney);
                    return;
                }
                foreach (string type in JSONObject.getNames(got))
                    left.put(type, 0);
                foreach (string[] reward in rewards)
                    Rewards.Give(con, reward[0], int.Parse(reward[1]));
            }
            JSONObject content = new JSONObject();
            content.put("returnMap", got);
            con.Send(request.cmdid, request.module, content);
        }
    }
}
