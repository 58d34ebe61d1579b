// Stand-in for the game's servers: the events hub (module 46: 1 the activities' data) and the monthly
// sign-in (module 39: 3 the month's sign-ins, 2 sign today), from the activities and signIn parts of
// the player state.
namespace GameServer
{
    static class Welfare
    {
        [Reply(1, 46)]
        static void Activities(GameTcpServer.Connection con, Packet request)
        {
            con.Send(request.cmdid, request.module, con.State.Part("activities"));
        }

        [Reply(3, 39)]
        static void Month(GameTcpServer.Connection con, Packet request)
        {
            con.Send(request.cmdid, request.module, con.State.Part("signIn"));
        }

        /// <summary>
        /// Sign today, while today's prize is still to be had: one more sign-in this month, and none
        /// more today, and that sign-in's prize of the month (SignInConfig.csv: month, signInNum,
        /// itemType, itemId, itemNum; an item is itemType 1) goes to the bag; the result is the day
        /// signed, or -1.
        /// </summary>
        [Reply(2, 39)]
        static void Sign(GameTcpServer.Connection con, Packet request)
        {
            JSONObject content = new JSONObject();
            lock (con.State)
            {
                JSONObject signIn = con.State.Json.getJSONObject("signIn");
                int result = -1;
                if (signIn.getBoolean("ableGetUnSeqPrize"))
                {
                    result = signIn.getInt("unSeqLoginCount") + 1;
                    signIn.put("unSeqLoginCount", result);
                    signIn.put("ableGetUnSeqPrize", false);
                    string month = UIHelper.JavaTicks2DateTime(signIn.getLong("lastLoginTime")).Month.ToString();
                    foreach (string[] prize in PlayerState.Table("Data/Config/SignInConfig.csv"))
                        if (prize[1] == month && prize[2] == result.ToString() && prize[3] == "1")
                            Items.Give(con, prize[4], int.Parse(prize[5]));
                }
                content.put("result", result);
                content.put("vipdouble", false);
            }
            con.Send(request.cmdid, request.module, content);
        }
    }
}
