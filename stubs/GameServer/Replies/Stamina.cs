// Stand-in for the game's servers: the stamina pack of the shop (module 44: one goods, buy one
// item), which the main city's energy "+" opens, from the stamina part of the player state; using
// a stamina item (module 55) and the energy-cutting game (module 4), which bring energy (the
// summoner's staminaNums), and the energy that comes back over time.
namespace GameServer
{
    static class Stamina
    {
        /// <summary>
        /// The stamina pack as it stands today: its id, the buys left (under the name the reply's
        /// reader takes) and the price of the next buy.
        /// </summary>
        static JSONObject Pack(GameTcpServer.Connection con, string leftKey)
        {
            lock (con.State)
            {
                JSONObject stamina = con.State.Json.getJSONObject("stamina");
                JSONArray prices = stamina.getJSONArray("packPrices");
                int bought = stamina.getInt("packBought");
                JSONObject pack = new JSONObject();
                pack.put("id", stamina.getInt("packId"));
                pack.put(leftKey, prices.Count() - bought);
                pack.put("price", prices.getInt(System.Math.Min(bought, prices.Count() - 1)));
                pack.put("type", stamina.getInt("packPriceType"));
                return pack;
            }
        }

        [Reply(3, 44)]
        static void OneGoods(GameTcpServer.Connection con, Packet request)
        {
            con.Send(request.cmdid, request.module, Pack(con, "num"));
        }

        /// <summary>
        /// Buy the stamina pack: each buy pays the day's next price, in gold or diamonds by the
        /// pack's price type (StoreItemTempletConfig.PriceType), and gives the pack's item; the buys
        /// of the day go down by the number bought. More buys than are left are refused, and a price
        /// the money cannot pay is refused as the shop refuses it; other goods are the shop's
        /// (Shop.BuyGoods).
        /// </summary>
        [Reply(2, 44)]
        static void BuyItem(GameTcpServer.Connection con, Packet request)
        {
            int num = request.jsonObj.getInt("num");
            lock (con.State)
            {
                JSONObject stamina = con.State.Json.getJSONObject("stamina");
                JSONArray prices = stamina.getJSONArray("packPrices");
                int bought = stamina.getInt("packBought");
                if (request.jsonObj.getInt("id") != stamina.getInt("packId"))
                {
                    Shop.BuyGoods(con, request);
                    return;
                }
                if (num < 1 || bought + num > prices.Count())
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                long price = 0;
                for (int i = bought; i < bought + num; i++)
                    price += prices.getInt(i);
                bool gold = stamina.getInt("packPriceType") == (int)StoreItemTempletConfig.PriceType.JinBi;
                if (!con.AddMoney(gold ? -price : 0, gold ? 0 : -price))
                {
                    con.Refuse(request, GameTcpServer.NotEnoughMoney);
                    return;
                }
                stamina.put("packBought", bought + num);
                Items.Give(con, stamina.getString("packItem"), num);
            }
            con.Send(request.cmdid, request.module, Pack(con, "nums"));
        }

        /// <summary>
        /// The item that stands for energy in the game's tables (the cut-energy reward counts it
        /// so).
        /// </summary>
        const string Energy = "30017";

        /// <summary>
        /// The summoner's stamina brought up to the servers' clock, as the client counts it
        /// (RoleEnergyAgent.UpdateEnergy): below the VIP level's maxEnergy (VipConfig.csv) each
        /// whole interval (StaminaConfig.csv's seventh row, seconds) since energy.lastValueTime
        /// gives the points of its second row, up to that max, and lastValueTime moves on by those
        /// intervals; at the max, or with no lastValueTime yet (0), the interval starts now.
        /// </summary>
        internal static int Current(GameTcpServer.Connection con)
        {
            lock (con.State)
            {
                JSONObject summoner = con.State.Json.getJSONObject("summoner");
                JSONObject energy = con.State.Json.getJSONObject("energy");
                var config = PlayerState.Table("Data/Config/StaminaConfig.csv");
                int max = 0;
                foreach (string[] row in PlayerState.Table("Data/Config/VipConfig.csv"))
                    if (row[0] == summoner.getInt("vip").ToString())
                        max = int.Parse(row[3]);
                long interval = int.Parse(config[6][3]) * 1000L, last = energy.getLong("lastValueTime"), now = Clock.Millis(Clock.Now);
                long intervals = last == 0 ? 0 : (now - last) / interval;
                int value = summoner.getInt("staminaNums");
                if (value < max)
                    summoner.put("staminaNums", (int)System.Math.Min(max, value + intervals * int.Parse(config[1][3])));
                energy.put("lastValueTime", last == 0 || summoner.getInt("staminaNums") >= max ? now : last + intervals * interval);
                return summoner.getInt("staminaNums");
            }
        }

        /// <summary>
        /// Adds energy to the summoner, its interval starting anew (the client counts from the
        /// push), and pushes the current stamina ({value, times}, -1 of module 4, as
        /// RoleEnergyAgent reads it); the caller holds the lock.
        /// </summary>
        internal static void AddEnergy(GameTcpServer.Connection con, int energy)
        {
            JSONObject summoner = con.State.Json.getJSONObject("summoner");
            summoner.put("staminaNums", Current(con) + energy);
            con.State.Json.getJSONObject("energy").put("lastValueTime", Clock.Millis(Clock.Now));
            var current = new JSONObject();
            current.put("value", summoner.getInt("staminaNums"));
            current.put("times", con.State.Json.getJSONObject("energy").getInt("times"));
            con.Send(-1, 4, current);
        }

        /// <summary>
        /// Use of a stamina item ({itemId, num}): the items leave the bag and each brings the
        /// energy its row of itemUse.csv gives (itemId, remark, {item:count}). An item whose use
        /// brings no energy, or more than the bag holds, is refused.
        /// </summary>
        [Reply(13, 55)]
        static void UseItem(GameTcpServer.Connection con, Packet request)
        {
            string itemId = request.jsonObj.getString("itemId");
            int num = request.jsonObj.getInt("num");
            int energy = 0;
            foreach (string[] row in PlayerState.Table("Data/Config/itemUse.csv"))
            {
                string[] gives = row[2].Trim('{', '}').Split(':');
                if (row[0] == itemId && gives[0] == Energy)
                    energy = int.Parse(gives[1]);
            }
            lock (con.State)
            {
                if (energy == 0 || num < 1 || !Items.Pay(con, new JSONObject().put(itemId, num)))
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                AddEnergy(con, energy * num);
            }
            con.Send(request.cmdid, request.module, null);
        }

        /// <summary>
        /// The score of an energy-cutting game ({mark}): the reward of the highest mark it reaches
        /// (player.json's cutEnergy.rewards, mark -> a row of reward.csv, whose energy item comes as
        /// energy, any other item to the bag) and the time of this cut, which the cut-energy info
        /// (4 of module 4) answers from then on. The answer is {date, rewardId}.
        /// </summary>
        [Reply(5, 4)]
        static void CutEnergy(GameTcpServer.Connection con, Packet request)
        {
            int mark = request.jsonObj.getInt("mark");
            var content = new JSONObject();
            lock (con.State)
            {
                JSONObject rewards = con.State.Json.getJSONObject("cutEnergy").getJSONObject("rewards");
                int reached = -1;
                foreach (string least in JSONObject.getNames(rewards))
                    if (int.Parse(least) <= mark && int.Parse(least) > reached)
                        reached = int.Parse(least);
                string rewardId = rewards.getString(reached.ToString());
                foreach (string[] row in PlayerState.Table("Data/Config/reward.csv"))
                {
                    string[] item = row[0] == rewardId ? row[2].Split('|') : new string[0];
                    if (item.Length == 2 && item[0] == Energy)
                        AddEnergy(con, int.Parse(item[1]));
                    else if (item.Length == 2)
                        Items.Give(con, item[0], int.Parse(item[1]));
                }
                long now = Clock.Millis(Clock.Now);
                con.State.Json.getJSONObject("energy").put("date", now);
                content.put("date", now);
                content.put("rewardId", rewardId);
            }
            con.Send(request.cmdid, request.module, content);
        }
    }
}
