// Stand-in for the game's servers: the encounters (module 29: 3 recruit a hero met, 4 let one go,
// 1 the vault guard's coffer fought; module 32, the goblin merchant: 3 his goods, 4 a purchase),
// from the qiyu part of the player state (times in milliseconds since 1970). Encounters are met at
// the end of a level or sweep (Meet). Types as the client's QIYU_TYPE: 0 hero, 1 shop, 2 coffer.
using System;

namespace GameServer
{
    static class Encounters
    {
        const byte Merchant = 32;

        static long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); } }

        /// <summary>
        /// How long an encounter of the type lasts once met (qiyuEventTrigger.csv: id, type, -,
        /// percent, -, downCount in minutes), in milliseconds.
        /// </summary>
        static long Lasts(int type)
        {
            foreach (string[] row in PlayerState.Table("Data/Config/qiyu/qiyuEventTrigger.csv"))
                if (row[1] == type.ToString())
                    return long.Parse(row[5]) * 60000;
            return 0;
        }

        static bool Live(long met, int type)
        {
            return met + Lasts(type) > Now;
        }

        static string[] Reward(string id)
        {
            foreach (string[] row in PlayerState.Table("Data/Config/qiyu/qiyuReward.csv"))
                if (row[0] == id)
                    return row;
            return null;
        }

        /// <summary>
        /// At a level's or a sweep's end: each kind not already live is met at its chance
        /// (qiyuEventTrigger.csv's percent), a hero with one of the hero rewards, the merchant
        /// with the shop's goods, the guard with the coffer. The answer's flags, by type, say
        /// which were met.
        /// </summary>
        public static JSONArray Meet(GameTcpServer.Connection con)
        {
            JSONArray met = new JSONArray();
            Random random = new Random();
            lock (con.State)
            {
                JSONObject qiyu = con.State.Json.getJSONObject("qiyu");
                JSONArray heroes = qiyu.getJSONArray("heroAdventures"), goods = new JSONArray();
                JSONObject coffers = qiyu.getJSONObject("goldAdventures");
                bool[] live = { heroes.Count() > 0 && Live(heroes.getJSONObject(heroes.Count() - 1).getLong("triggerDate"), 0),
                    Live(qiyu.getLong("earthAventureTime"), 1), false };
                foreach (string id in JSONObject.getNames(coffers))
                    live[2] |= Live(coffers.getLong(id), 2);
                foreach (string[] row in PlayerState.Table("Data/Config/qiyu/qiyuEventTrigger.csv"))
                {
                    int type = int.Parse(row[1]);
                    bool meet = !live[type] && random.Next(100) < int.Parse(row[3]);
                    met.put(meet);
                    if (!meet)
                        continue;
                    foreach (string[] reward in PlayerState.Table("Data/Config/qiyu/qiyuReward.csv"))
                    {
                        if (reward[2] != row[1])
                            continue;
                        if (type == 0 && heroes.Count() == 0)
                            heroes.put(new JSONObject().put("eventDateId", reward[0]).put("triggerDate", Now));
                        else if (type == 1)
                            goods.put(new JSONObject().put("id", reward[0]).put("index", goods.Count()).put("buyTimes", 0));
                        else if (type == 2)
                            coffers.put(reward[0], Now);
                    }
                    if (type == 1)
                    {
                        qiyu.put("earthAventureTime", Now);
                        qiyu.put("rewardShopGoods", goods);
                    }
                }
            }
            return met;
        }

        /// <summary>
        /// Recruit a hero met ({eventDataId}) while the encounter lasts: its price
        /// (itemPrice.csv: id, -, gold, diamonds) is paid and its reward (itemId, count) given.
        /// One gone, or money that can't pay, is refused.
        /// </summary>
        [Reply((int)MessageType.POST, MessageModule.QIYU)]
        static void Recruit(GameTcpServer.Connection con, Packet request)
        {
            string id = request.jsonObj.getString("eventDataId");
            lock (con.State)
            {
                JSONArray heroes = con.State.Json.getJSONObject("qiyu").getJSONArray("heroAdventures");
                int at = Hero(heroes, id);
                string[] reward = Reward(id);
                if (at < 0 || !Pay(con, reward[9]))
                {
                    con.Refuse(request, at < 0 ? GameTcpServer.Refused : GameTcpServer.NotEnoughMoney);
                    return;
                }
                con.State.Json.getJSONObject("qiyu").put("heroAdventures", Without(heroes, at));
                Items.Give(con, reward[4], int.Parse(reward[6]));
            }
            con.Send(request.cmdid, request.module, new JSONObject().put("eventDataId", id).put("success", true));
        }

        static JSONArray Without(JSONArray list, int at)
        {
            JSONArray rest = new JSONArray();
            for (int i = 0; i < list.Count(); i++)
                if (i != at)
                    rest.put(list.get(i));
            return rest;
        }

        static int Hero(JSONArray heroes, string id)
        {
            for (int i = 0; i < heroes.Count(); i++)
                if (heroes.getJSONObject(i).getString("eventDateId") == id && Live(heroes.getJSONObject(i).getLong("triggerDate"), 0))
                    return i;
            return -1;
        }

        /// <summary>
        /// Pays the price of that id (itemPrice.csv); false, and nothing paid, when the money
        /// can't.
        /// </summary>
        static bool Pay(GameTcpServer.Connection con, string priceId)
        {
            foreach (string[] price in PlayerState.Table("Data/Config/itemPrice.csv"))
                if (price[0] == priceId)
                    return con.AddMoney(-(price.Length > 2 && price[2].Length > 0 ? long.Parse(price[2]) : 0), -(price.Length > 3 && price[3].Length > 0 ? long.Parse(price[3]) : 0));
            return false;
        }

        /// <summary>
        /// Let an encounter go ({eventDataId, type}): a hero gives back its backItemId, backCount;
        /// the coffer is just gone. One not met is refused.
        /// </summary>
        [Reply((int)MessageType.DELETE, MessageModule.QIYU)]
        static void Abandon(GameTcpServer.Connection con, Packet request)
        {
            string id = request.jsonObj.getString("eventDataId");
            lock (con.State)
            {
                JSONObject qiyu = con.State.Json.getJSONObject("qiyu");
                int hero = Hero(qiyu.getJSONArray("heroAdventures"), id);
                if (request.jsonObj.getInt("type") == (int)QiyuEnum.hero && hero >= 0)
                {
                    qiyu.put("heroAdventures", Without(qiyu.getJSONArray("heroAdventures"), hero));
                    Items.Give(con, Reward(id)[7], int.Parse(Reward(id)[8]));
                }
                else if (request.jsonObj.getInt("type") != (int)QiyuEnum.coffer || qiyu.getJSONObject("goldAdventures").remove(id) == null)
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
            }
            con.Send(request.cmdid, request.module, new JSONObject().put("eventDataId", id).put("success", true));
        }

        /// <summary>
        /// The coffer fought ({hp: the guard's HP taken, maxProgress: the player's furthest level}):
        /// the gold of the bands the HP taken reaches, as a share of the guard's HP
        /// (qiyu.cofferBossHp), each band (qiyuCofferDrop.csv: bloodRight, percent) paying its
        /// reward's gold (the band's reward of the qiyuCofferMonsterProp.csv row of the player's
        /// level; reward.csv's gold "值:n") for each percent of it; the coffer is then gone.
        /// Without a live coffer it is refused.
        /// </summary>
        [Reply((int)MessageType.CONTROL, MessageModule.QIYU)]
        static void Coffer(GameTcpServer.Connection con, Packet request)
        {
            long gold = 0;
            lock (con.State)
            {
                JSONObject qiyu = con.State.Json.getJSONObject("qiyu"), coffers = qiyu.getJSONObject("goldAdventures");
                string live = null;
                foreach (string id in JSONObject.getNames(coffers))
                    if (Live(coffers.getLong(id), 2))
                        live = id;
                if (live == null)
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                coffers.remove(live);
                long cut = Math.Min(100, request.jsonObj.getLong("hp") * 100 / qiyu.getLong("cofferBossHp"));
                string[] rewards = null;
                foreach (string[] prop in PlayerState.Table("Data/Config/qiyu/qiyuCofferMonsterProp.csv"))
                    if (rewards == null || int.Parse(prop[0]) <= request.jsonObj.getInt("maxProgress"))
                        rewards = prop;
                int left = 0, band = 2;
                foreach (string[] drop in PlayerState.Table("Data/Config/qiyu/qiyuCofferDrop.csv"))
                {
                    int right = int.Parse(drop[0]);
                    foreach (string[] reward in PlayerState.Table("Data/Config/reward.csv"))
                        if (reward[0] == rewards[band] && cut > left)
                            gold += (Math.Min(cut, right) - left) * long.Parse(reward[6].Split(':')[1]) / int.Parse(drop[1]);
                    left = right;
                    band++;
                }
                con.AddMoney(gold, 0);
            }
            con.Send(request.cmdid, request.module, new JSONObject().put("obtainGold", gold));
        }

        /// <summary>
        /// The merchant's goods ({rewardShopGoods: [{id, index, buyTimes}]}).
        /// </summary>
        [Reply((int)MessageType.POST, Merchant)]
        static void Goods(GameTcpServer.Connection con, Packet request)
        {
            JSONObject content = new JSONObject();
            content.put("rewardShopGoods", ((JSONObject)con.State.Part("qiyu")).getJSONArray("rewardShopGoods"));
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// Buy the merchant's goods of that index ({index}) while he stays, once: its price is
        /// paid and its item given. One sold, gone or that the money can't pay is refused.
        /// </summary>
        [Reply((int)MessageType.DELETE, Merchant)]
        static void Buy(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
            {
                JSONObject qiyu = con.State.Json.getJSONObject("qiyu");
                JSONArray goods = qiyu.getJSONArray("rewardShopGoods");
                int index = request.jsonObj.getInt("index");
                JSONObject item = index >= 0 && index < goods.Count() && Live(qiyu.getLong("earthAventureTime"), 1) ? goods.getJSONObject(index) : null;
                string[] reward = item == null || item.getInt("buyTimes") != 0 ? null : Reward(item.getString("id"));
                if (reward == null || !Pay(con, reward[9]))
                {
                    con.Refuse(request, reward == null ? GameTcpServer.Refused : GameTcpServer.NotEnoughMoney);
                    return;
                }
                item.put("buyTimes", 1);
                Items.Give(con, reward[4], int.Parse(reward[6]));
            }
            con.Send(request.cmdid, request.module, new JSONObject().put("success", true));
        }
    }
}
