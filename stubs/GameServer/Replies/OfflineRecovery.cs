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
        /// Claim one type (id) or all (-1): the times left of each claimed type come back as the
        /// times received, and none are left.
        /// </summary>
        [Reply(9, 40)]
        static void Claim(GameTcpServer.Connection con, Packet request)
        {
            int id = request.jsonObj.getInt("id");
            JSONObject got = new JSONObject();
            lock (con.State)
            {
                JSONObject left = con.State.Json.getJSONObject("offlineRecovery").getJSONObject("returnMap");
                foreach (string type in JSONObject.getNames(left))
                {
                    int times = left.getInt(type);
                    if ((id == -1 || type == id.ToString()) && times > 0)
                    {
                        got.put(type, times);
                        left.put(type, 0);
                    }
                }
            }
            JSONObject content = new JSONObject();
            content.put("returnMap", got);
            con.Send(request.cmdid, request.module, content);
        }
    }
}
