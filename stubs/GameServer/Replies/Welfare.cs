// Stand-in for the game's servers: the events hub (module 46: 1 the activities' data, 2 and 3 the
// recharge milestones' rewards, 9 a daily discount pack, 5 feeding LL) and the monthly sign-in
// (module 39: 3 the month's sign-ins, 2 sign today), from the activities and signIn parts of the
// player state.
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

        /// <summary>
        /// A recharge milestone's reward (2: days recharged, {day}; 3: total recharged,
        /// {moneyTotal}), while the player's count reaches it and it is not yet had: its items
        /// (rewardMap, item id to count) go to the bag and the milestones had come back. Any other
        /// is refused.
        /// </summary>
        [Reply(2, (int)NetCore.OperateIdx.ACTIVE)]
        [Reply(3, (int)NetCore.OperateIdx.ACTIVE)]
        static void Milestone(GameTcpServer.Connection con, Packet request)
        {
            string count = request.cmdid == 2 ? "waveNum" : "moneyTotal", had = request.cmdid == 2 ? "waveHaveReward" : "moneyTotalHaveReward";
            int milestone = request.jsonObj.getInt(request.cmdid == 2 ? "day" : "moneyTotal");
            JSONArray got = null;
            lock (con.State)
            {
                JSONObject activities = con.State.Json.getJSONObject("activities");
                JSONObject reward = activities.getJSONObject(request.cmdid == 2 ? "waveRewardConfig" : "moneyTotalRewardConfig").optJSONObject(milestone.ToString());
                JSONArray list = activities.getJSONArray(had);
                for (int i = 0; i < list.Count(); i++)
                    if (list.getInt(i) == milestone)
                        reward = null;
                if (reward != null && activities.getInt(count) >= milestone)
                {
                    got = new JSONArray();
                    for (int i = 0; i < list.Count(); i++)
                        got.put(list.getInt(i));
                    list.put(milestone);
                    got.put(milestone);
                    JSONObject items = reward.getJSONObject("rewardMap");
                    foreach (string id in JSONObject.getNames(items))
                        Items.Give(con, id, items.getInt(id));
                }
            }
            if (got == null)
                con.Refuse(request, GameTcpServer.Refused);
            else
                con.Send(request.cmdid, request.module, got);
        }

        /// <summary>
        /// Buy a daily discount pack ({presentId}) while today's buys of it are under its limit:
        /// its price in diamonds is paid and its items go to the bag; the answer lists the packs
        /// bought. A pack sold out is refused, one the diamonds cannot pay refused as the shop does.
        /// </summary>
        [Reply(9, (int)NetCore.OperateIdx.ACTIVE)]
        static void DiscountPack(GameTcpServer.Connection con, Packet request)
        {
            string id = request.jsonObj.getInt("presentId").ToString();
            JSONObject pack, bought;
            lock (con.State)
            {
                JSONObject activities = con.State.Json.getJSONObject("activities");
                pack = activities.getJSONObject("dayPresentRewardConfig").optJSONObject(id);
                bought = activities.getJSONObject("dayPresentHaveRewardMap");
                if (pack == null || bought.optInt(id) >= pack.getInt("buyLimit"))
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                if (!con.AddMoney(0, -pack.getInt("price")))
                {
                    con.Refuse(request, GameTcpServer.NotEnoughMoney);
                    return;
                }
                bought.put(id, bought.optInt(id) + 1);
                JSONObject items = pack.getJSONObject("rewardMap");
                foreach (string item in JSONObject.getNames(items))
                    Items.Give(con, item, items.getInt(item));
            }
            con.Send(request.cmdid, request.module, new JSONArray().put(int.Parse(id)));
        }

        /// <summary>
        /// Feed LL while feeds are left (BussinessFeedLLReward.csv: the feed's number, hours, the
        /// diamonds it costs, the diamonds it may give): the cost is paid, one of its rewards
        /// given, and the answer names the reward, the next feed's number (-1 after the last) and
        /// the end. No feed left, or diamonds that cannot pay, is refused.
        /// </summary>
        [Reply(NetCmd.ACTIVITY_FEED, (int)NetType.BUSI_SERVER)]
        static void Feed(GameTcpServer.Connection con, Packet request)
        {
            var content = new JSONObject();
            lock (con.State)
            {
                JSONObject activities = con.State.Json.getJSONObject("activities");
                int feed = activities.getInt("feedCount"), last = 0;
                string[] row = null;
                foreach (string[] one in PlayerState.Table("Data/Config/BussinessFeedLLReward.csv"))
                {
                    last = System.Math.Max(last, int.Parse(one[0]));
                    if (one[0] == feed.ToString())
                        row = one;
                }
                if (row == null || !con.AddMoney(0, -int.Parse(row[2])))
                {
                    con.Refuse(request, row == null ? GameTcpServer.Refused : GameTcpServer.NotEnoughMoney);
                    return;
                }
                int stone = int.Parse(row[3 + new System.Random().Next(row.Length - 3)].Trim('"'));
                con.AddMoney(0, stone);
                activities.put("feedCount", feed < last ? feed + 1 : -1);
                activities.put("feedReturn", activities.getInt("feedReturn") + stone);
                content.put("getStone", stone);
                content.put("count", activities.getInt("feedCount"));
                content.put("endDate", activities.getLong("feedLLEndTime"));
            }
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// The sprite task (the activities' fairyTask: 0 to do, 1 done, 2 its reward had): 16, sent
        /// when the task's guide is played through, marks it done; 17 gives its reward
        /// (ConfigBussness.csv's fairyTaskReward, a reward of reward.csv) once it is done. The
        /// answer is the task's state; a claim before the task is done, or after, is refused.
        /// </summary>
        [Reply(16, (int)NetCore.OperateIdx.ACTIVE)]
        [Reply(17, (int)NetCore.OperateIdx.ACTIVE)]
        static void SpriteTask(GameTcpServer.Connection con, Packet request)
        {
            var content = new JSONObject();
            lock (con.State)
            {
                JSONObject activities = con.State.Json.getJSONObject("activities");
                int state = activities.getInt("fairyTask");
                if (request.cmdid == 17 && state != 1)
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                if (request.cmdid == 17)
                    Rewards.Give(con, BussinessValue("bussiness:fairyTaskReward"));
                activities.put("fairyTask", request.cmdid == 17 ? 2 : System.Math.Max(state, 1));
                content.put("state", activities.getInt("fairyTask"));
            }
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// The five-star review (the activities' state: 0 not rated, 1 rated, 2 its reward had):
        /// 36, sent when the player comes back from the store's page, marks it rated; 37 gives its
        /// reward (ConfigBussness.csv's fiveStarReward) once rated. The answer is true; a rating
        /// made before, or a claim before the rating or after the reward, is refused.
        /// </summary>
        [Reply(36, (int)NetCore.OperateIdx.ACTIVE)]
        [Reply(37, (int)NetCore.OperateIdx.ACTIVE)]
        static void FiveStar(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
            {
                JSONObject activities = con.State.Json.getJSONObject("activities");
                if (activities.getInt("state") != request.cmdid - 36)
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                if (request.cmdid == 37)
                    Rewards.Give(con, BussinessValue("bussiness:fiveStarReward"));
                activities.put("state", request.cmdid - 35);
            }
            con.Send(request.cmdid, request.module, true);
        }

        /// <summary>
        /// The value of a key of ConfigBussness.csv (id, desc, key, value).
        /// </summary>
        static string BussinessValue(string key)
        {
            string[] row = PlayerState.Table("Data/Config/ConfigBussness.csv").Find(r => r.Length > 3 && r[2] == key);
            return row == null ? null : row[3];
        }
    }
}
