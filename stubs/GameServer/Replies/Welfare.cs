// Stand-in for the game's servers: the events hub (module 46: 1 the activities' data, 2 and 3 the
// recharge milestones' rewards, 4 the consume milestones' rewards, 9 a daily discount pack, 5 feeding
// LL; the mystery gift, the fight-power race, the limited sale and the investment) and the monthly sign-in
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
        /// A recharge or consume milestone's reward (2: days recharged, {day}; 3: total recharged,
        /// {moneyTotal}; 4: diamonds spent, {consumeTotal}), while the player's count reaches it and
        /// it is not yet had: its items (rewardMap, item id to count) go to the bag and the
        /// milestones had come back. Any other is refused.
        /// </summary>
        [Reply(2, (int)NetCore.OperateIdx.ACTIVE)]
        [Reply(3, (int)NetCore.OperateIdx.ACTIVE)]
        [Reply(4, (int)NetCore.OperateIdx.ACTIVE)]
        static void Milestone(GameTcpServer.Connection con, Packet request)
        {
            string count = request.cmdid == 2 ? "waveNum" : request.cmdid == 3 ? "moneyTotal" : "consumeTotal", had = count == "waveNum" ? "waveHaveReward" : count + "HaveReward";
            int milestone = request.jsonObj.getInt(request.cmdid == 2 ? "day" : count);
            JSONArray got = null;
            lock (con.State)
            {
                JSONObject activities = con.State.Json.getJSONObject("activities");
                JSONObject reward = activities.getJSONObject(count == "waveNum" ? "waveRewardConfig" : count + "RewardConfig").optJSONObject(milestone.ToString());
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
        /// The limited sale (BussinessTimeLimitOrder.csv: id, name, -, limit, old price, price,
        /// items "itemId|count,..."): 11 its end and the buys of each pack; 12 buys the pack {id}
        /// while its buys are under its limit: the price in diamonds is paid and one of its items,
        /// at random, goes to the bag. A pack sold out is refused, one the diamonds cannot pay
        /// refused as the shop does.
        /// </summary>
        [Reply(11, (int)NetCore.OperateIdx.ACTIVE)]
        [Reply(12, (int)NetCore.OperateIdx.ACTIVE)]
        static void LimitedSale(GameTcpServer.Connection con, Packet request)
        {
            var content = new JSONObject();
            lock (con.State)
            {
                JSONObject activities = con.State.Json.getJSONObject("activities");
                JSONObject bought = activities.getJSONObject("timeLimitBought");
                if (request.cmdid == 12)
                {
                    string id = request.jsonObj.getInt("id").ToString();
                    string[] pack = PlayerState.Table("Data/Config/BussinessTimeLimitOrder.csv").Find(row => row[0] == id);
                    if (pack == null || bought.optInt(id) >= int.Parse(pack[3]))
                    {
                        con.Refuse(request, GameTcpServer.Refused);
                        return;
                    }
                    if (!con.AddMoney(0, -int.Parse(pack[5])))
                    {
                        con.Refuse(request, GameTcpServer.NotEnoughMoney);
                        return;
                    }
                    bought.put(id, bought.optInt(id) + 1);
                    string[] items = string.Join(",", pack, 6, pack.Length - 6).Trim('"').Split(',');
                    string[] item = items[new System.Random().Next(items.Length)].Split('|');
                    Items.Give(con, item[0], int.Parse(item[1]));
                    var got = new JSONObject();
                    got.put("id", int.Parse(item[0]));
                    got.put("nums", int.Parse(item[1]));
                    content.put("rewItems", new JSONArray().put(got));
                }
                else
                    content.put("endDate", activities.getLong("timeLimitEndDate"));
                content.put("getRewTimeMap", new JSONObject(bought.ToString()));
            }
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// The fight-power race (BussinessFightRankReward.csv: id, desc, reachType, rank from, rank
        /// to, fight, reward id): 13 the player's rank, fight, end and rewards had (fightRankVO); 14
        /// claims the reward {id}: the fight reward (reachType 2) once the fight reaches its
        /// fight, a rank's once the race has ended with the player's rank in its range, each once.
        /// Its reward goes to the bag and the answer names it. Any other claim is refused.
        /// </summary>
        [Reply(13, (int)NetCore.OperateIdx.ACTIVE)]
        [Reply(14, (int)NetCore.OperateIdx.ACTIVE)]
        static void FightRace(GameTcpServer.Connection con, Packet request)
        {
            JSONObject race;
            lock (con.State)
            {
                race = con.State.Json.getJSONObject("activities").getJSONObject("fightRankVO");
                if (request.cmdid == 14)
                {
                    string[] row = PlayerState.Table("Data/Config/BussinessFightRankReward.csv").Find(one => one[0] == request.jsonObj.getInt("id").ToString());
                    string status = row != null && row[2] == "2" ? "statusFightRankForFight" : "statusFightRankForRank";
                    bool reached = row != null && (row[2] == "2" ? race.getInt("fight") >= int.Parse(row[5])
                        : Clock.Millis(Clock.Now) > race.getLong("endDate") && race.getInt("rank") >= int.Parse(row[3]) && race.getInt("rank") <= int.Parse(row[4]));
                    if (!reached || race.getInt(status) == 1)
                    {
                        con.Refuse(request, GameTcpServer.Refused);
                        return;
                    }
                    race.put(status, 1);
                    Rewards.Give(con, row[6]);
                    race = new JSONObject(race.ToString());
                    race.put("rewId", row[6]);
                }
                else
                    race = new JSONObject(race.ToString());
            }
            con.Send(request.cmdid, request.module, race);
        }

        /// <summary>
        /// The investment plan (ConfigBussness.csv: bussiness:investVIP, bussiness:investBuyNeedStone):
        /// 7 buys it once, from that VIP level, for its diamonds, and answers the buyers now; 8
        /// claims a level's diamonds (BussinessInvestReward.csv: level, diamonds) once bought and
        /// reached, answering the diamonds; 10 claims the all-people gift of a buyers' count
        /// (BussinessInvestCount.csv: buyers, reward id) once the buyers reach it, its reward to
        /// the bag, answering the counts had. Each once; any other is refused, a buy the diamonds
        /// cannot pay refused as the shop does.
        /// </summary>
        [Reply(7, (int)NetCore.OperateIdx.ACTIVE)]
        [Reply(8, (int)NetCore.OperateIdx.ACTIVE)]
        [Reply(10, (int)NetCore.OperateIdx.ACTIVE)]
        static void Investment(GameTcpServer.Connection con, Packet request)
        {
            object content;
            lock (con.State)
            {
                JSONObject activities = con.State.Json.getJSONObject("activities");
                System.Func<string, int> setting = key => int.Parse(BussinessValue(key));
                string table = request.cmdid == 8 ? "BussinessInvestReward" : "BussinessInvestCount", had = request.cmdid == 8 ? "investReward" : "inverstCount";
                int milestone = request.cmdid == 7 ? 0 : request.jsonObj.getInt(request.cmdid == 8 ? "level" : "count");
                string[] row = PlayerState.Table("Data/Config/" + table + ".csv").Find(one => one[0] == milestone.ToString());
                JSONArray list = activities.getJSONArray(had);
                bool claimed = false;
                for (int i = 0; i < list.Count(); i++)
                    claimed |= list.getInt(i) == milestone;
                bool allowed = request.cmdid == 7 ? !activities.getBoolean("buyInverst") && con.State.Json.getJSONObject("summoner").getInt("vip") >= setting("bussiness:investVIP")
                    : request.cmdid == 8 ? row != null && !claimed && activities.getBoolean("buyInverst") && con.State.Json.getJSONObject("summoner").getInt("level") >= milestone
                    : row != null && !claimed && activities.getInt("buyInverstNum") >= milestone;
                if (!allowed)
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                if (request.cmdid == 7)
                {
                    if (!con.AddMoney(0, -setting("bussiness:investBuyNeedStone")))
                    {
                        con.Refuse(request, GameTcpServer.NotEnoughMoney);
                        return;
                    }
                    activities.put("buyInverst", true);
                    activities.put("buyInverstNum", activities.getInt("buyInverstNum") + 1);
                    content = activities.getInt("buyInverstNum");
                }
                else
                {
                    list.put(milestone);
                    if (request.cmdid == 8)
                        con.AddMoney(0, int.Parse(row[1]));
                    else
                        Rewards.Give(con, row[1]);
                    content = request.cmdid == 8 ? (object)int.Parse(row[1]) : ((JSONObject)con.State.Part("activities")).getJSONArray(had);
                }
            }
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// The mystery gift (MysteryTemplate.csv: id, colour, reward id, -, broadcast): 34 spends a
        /// mystery stone (mysteryNum) on a gift at random, whose reward goes to the bag, and answers
        /// its id; none left is refused. 35 tells the gift drawn last, where its row broadcasts,
        /// as the winners' notice (-7: the player's name and the gift's id).
        /// </summary>
        [Reply(34, (int)NetCore.OperateIdx.ACTIVE)]
        [Reply(35, (int)NetCore.OperateIdx.ACTIVE)]
        static void MysteryGift(GameTcpServer.Connection con, Packet request)
        {
            var content = new JSONObject();
            lock (con.State)
            {
                JSONObject activities = con.State.Json.getJSONObject("activities");
                System.Collections.Generic.List<string[]> gifts = PlayerState.Table("Data/Config/MysteryTemplate.csv");
                if (request.cmdid == 35)
                {
                    string[] last = gifts.Find(row => row[0] == activities.getInt("mysteryId").ToString());
                    if (last != null && last[4] == "1")
                    {
                        content.put("name", con.State.Json.getJSONObject("summoner").getString("name"));
                        content.put("id", int.Parse(last[0]));
                        con.Send(-7, request.module, content);
                    }
                    return;
                }
                if (activities.getInt("mysteryNum") <= 0)
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                string[] gift = gifts[new System.Random().Next(gifts.Count)];
                activities.put("mysteryNum", activities.getInt("mysteryNum") - 1);
                activities.put("mysteryId", int.Parse(gift[0]));
                Rewards.Give(con, gift[2]);
                content.put("id", int.Parse(gift[0]));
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
