// Stand-in for the game's servers: buying in the shop (module 44) with the player's gold or
// diamonds: the goods of player.json's "shop" and the VIP gifts of "vipGifts" (their prices and
// rewards from the game's VipGiftConfig.csv and reward.csv) and the VIP week gifts of
// "vipWeekGifts" (VipWeekGiftConfig.csv).
namespace GameServer
{
    static class Shop
    {
        /// <summary>
        /// The shop's answer to a gift above the player's VIP level (StoreItemTempletNetMessage
        /// reads it).
        /// </summary>
        const int VipTooLow = -2702;

        /// <summary>
        /// Buys num of the goods ({id, type, num}): type 1 costs its price each, type 2 the next
        /// prices of its list (the last one again past its end), in gold (priceType 0) or diamonds;
        /// the goods' items come num times. The answer is the goods as they stand now: {id, type,
        /// nums (the buys left), price (the next price)}. Unknown goods, or more than the buys left,
        /// are refused; a price the money cannot pay is refused as the shop refuses it.
        /// </summary>
        public static void BuyGoods(GameTcpServer.Connection con, Packet request)
        {
            int num = request.jsonObj.getInt("num");
            var content = new JSONObject();
            lock (con.State)
            {
                JSONArray goods = con.State.Json.getJSONObject("shop").getJSONArray("storeItems");
                JSONObject item = null;
                for (int i = 0; i < goods.Count(); i++)
                    if (goods.getJSONObject(i).getInt("id") == request.jsonObj.getInt("id") && goods.getJSONObject(i).getInt("type") == request.jsonObj.getInt("type"))
                        item = goods.getJSONObject(i);
                int left = item == null ? 0 : item.getInt("limitNum");
                if (item == null || num < 1 || (left != -1 && num > left))
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                string[] prices = item.getString("prices").Split(',');
                int bought = item.getInt("num");
                long price = 0;
                for (int i = bought; i < bought + num; i++)
                    price += item.getInt("type") == 2 ? long.Parse(prices[System.Math.Min(i, prices.Length - 1)]) : item.getInt("price");
                bool gold = item.getInt("priceType") == 0;
                if (!con.AddMoney(gold ? -price : 0, gold ? 0 : -price))
                {
                    con.Refuse(request, GameTcpServer.NotEnoughMoney);
                    return;
                }
                foreach (string part in item.getString("itemContent").Split('|'))
                    Items.Give(con, part.Split('*')[0], int.Parse(part.Split('*')[1]) * num);
                item.put("num", bought + num);
                if (left != -1)
                    item.put("limitNum", left - num);
                if (item.getInt("type") == 2)
                    item.put("price", int.Parse(prices[System.Math.Min(bought + num, prices.Length - 1)]));
                content.put("id", item.getInt("id"));
                content.put("type", item.getInt("type"));
                content.put("nums", item.getInt("limitNum"));
                content.put("price", item.getInt("price"));
            }
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// The VIP week gifts ([{lv, state}]).
        /// </summary>
        [Reply(8, 44)]
        static void VipWeekGifts(GameTcpServer.Connection con, Packet request)
        {
            con.Send(request.cmdid, request.module, con.State.Part("vipWeekGifts"));
        }

        /// <summary>
        /// Buys the VIP gift of a level ({lv}) for its price in diamonds (VipGiftConfig.csv: level,
        /// name, icon, text, old price, price, reward id) and gives its reward; the answer is
        /// {vipLv, success}.
        /// </summary>
        [Reply(6, 44)]
        static void BuyVipGift(GameTcpServer.Connection con, Packet request)
        {
            if (BuyGift(con, request, "Data/Config/VipGiftConfig.csv", "vipGifts") == null)
                return;
            var content = new JSONObject();
            content.put("vipLv", request.jsonObj.getInt("lv"));
            content.put("success", true);
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// Buys the VIP week gift of a level ({lv}) as a VIP gift is bought (VipWeekGiftConfig.csv:
        /// level, name, shown items, text, old price, price, reward id); the answer is {vipLv,
        /// success, items: [{id, nums}]}.
        /// </summary>
        [Reply(9, 44)]
        static void BuyVipWeekGift(GameTcpServer.Connection con, Packet request)
        {
            string[] reward = BuyGift(con, request, "Data/Config/VipWeekGiftConfig.csv", "vipWeekGifts");
            if (reward == null)
                return;
            var items = new JSONArray();
            items.put(new JSONObject().put("id", reward[0]).put("nums", int.Parse(reward[1])));
            var content = new JSONObject();
            content.put("vipLv", request.jsonObj.getInt("lv"));
            content.put("success", true);
            content.put("items", items);
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// Pays the gift of the level ({lv}) of the table (price in diamonds in column 5, reward id
        /// in column 6) from the player state's gifts ([{lv, state}]), marks it bought and gives
        /// its reward; the reward's item ("id", "count"). A gift above the player's VIP level is
        /// refused as the shop refuses it, one already bought or unknown is refused, and a price
        /// the diamonds cannot pay is refused as the shop refuses it (null).
        /// </summary>
        static string[] BuyGift(GameTcpServer.Connection con, Packet request, string table, string part)
        {
            int lv = request.jsonObj.getInt("lv");
            string[] config = null;
            foreach (string[] row in PlayerState.Table(table))
                if (row[0] == lv.ToString())
                    config = row;
            string[] reward = null;
            foreach (string[] row in PlayerState.Table("Data/Config/reward.csv"))
                if (config != null && row[0] == config[6])
                    reward = row[2].Split('|');
            lock (con.State)
            {
                JSONArray gifts = con.State.Json.getJSONArray(part);
                JSONObject gift = null;
                for (int i = 0; i < gifts.Count(); i++)
                    if (gifts.getJSONObject(i).getInt("lv") == lv)
                        gift = gifts.getJSONObject(i);
                int code = gift == null || reward == null || gift.getInt("state") != 0 ? GameTcpServer.Refused
                    : con.State.Json.getJSONObject("summoner").getInt("vip") < lv ? VipTooLow
                    : !con.AddMoney(0, -long.Parse(config[5])) ? GameTcpServer.NotEnoughMoney : 0;
                if (code != 0)
                {
                    con.Refuse(request, code);
                    return null;
                }
                gift.put("state", 1);
                Rewards.Give(con, config[6]);
            }
            return reward;
        }
    }
}
