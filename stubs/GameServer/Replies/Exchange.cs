// Stand-in for the game's servers: the exchange shops (module 53, MODULE_BM_SHOP), from
// player.json's "exchange" (by shop: the exchanges made today, the shop's daily limit (-1: none),
// its refreshes and each goods' "left:limit"), the goods' prices of the game's Shop/ShopItem.csv,
// the refresh prices of Shop/Shop.csv and the shops' refresh time of xunbao/Config_qita.csv.
using System;

namespace GameServer
{
    static class Exchange
    {
        const byte Module = 53;

        /// <summary>
        /// A shop's goods ({shopId}): {type, convertTimes, convertLimit, endDate (the shops' next
        /// refresh, Store:refTime's "sec min hour * * *"), refTime, convertGoods:
        /// ["goodsId:left:limit"]}. A shop the stand-in does not keep is refused.
        /// </summary>
        [Reply(7, Module)]
        static void ShopGoods(GameTcpServer.Connection con, Packet request)
        {
            string shopId = request.jsonObj.getInt("shopId").ToString();
            JSONObject shop = ((JSONObject)con.State.Part("exchange")).optJSONObject(shopId);
            if (shop == null)
            {
                con.Refuse(request, GameTcpServer.Refused);
                return;
            }
            con.Send(request.cmdid, request.module, Goods(shopId, shop));
        }

        static JSONObject Goods(string shopId, JSONObject shop)
        {
            var goods = new JSONArray();
            foreach (string id in JSONObject.getNames(shop.getJSONObject("goods")))
                goods.put(id + ":" + shop.getJSONObject("goods").getString(id));
            string[] cron = PlayerState.Table("Data/Config/xunbao/Config_qita.csv").Find(row => row[2] == "Store:refTime")[3].Split(' ');
            DateTime refresh = Clock.Now.Date.Add(new TimeSpan(int.Parse(cron[2]), int.Parse(cron[1]), int.Parse(cron[0])));
            var content = new JSONObject();
            content.put("type", int.Parse(shopId));
            content.put("convertTimes", shop.getInt("convertTimes"));
            content.put("convertLimit", shop.getInt("convertLimit"));
            content.put("endDate", new DateTimeOffset(refresh > Clock.Now ? refresh : refresh.AddDays(1)).ToUnixTimeMilliseconds());
            content.put("refTime", shop.optInt("refTime"));
            content.put("convertGoods", goods);
            return content;
        }

        /// <summary>
        /// A paid refresh ({shopId}): the shop's first refresh price (Shop.csv) while the player
        /// holds its item, else its second, brings each goods' exchanges back to their limit; the
        /// answer is the shop's goods. A shop without a refresh price, or a price the player
        /// cannot pay, is refused.
        /// </summary>
        [Reply(8, Module)]
        static void Refresh(GameTcpServer.Connection con, Packet request)
        {
            string shopId = request.jsonObj.getInt("shopId").ToString();
            string[] row = PlayerState.Table("Data/Config/Shop/Shop.csv").Find(r => r[0] == shopId);
            lock (con.State)
            {
                JSONObject shop = con.State.Json.getJSONObject("exchange").optJSONObject(shopId);
                string[] price = row == null || row[7].Length == 0 ? null : row[7].Split('|');
                if (price != null && Items.Count(con, price[0]) == 0 && row[8].Length > 0)
                    price = row[8].Split('|');
                if (shop == null || price == null || !Pay(con, price, 1))
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                JSONObject goods = shop.getJSONObject("goods");
                foreach (string id in JSONObject.getNames(goods))
                    goods.put(id, goods.getString(id).Split(':')[1] + ":" + goods.getString(id).Split(':')[1]);
                shop.put("refTime", shop.optInt("refTime") + 1);
                con.Send(request.cmdid, request.module, Goods(shopId, shop));
            }
        }

        /// <summary>
        /// An exchange ({id, num}): num times the goods' price (ShopItem.csv: id, shop, type, item,
        /// count, price "item|num"), gold and diamonds from the money, other items from the bag, for
        /// num times its items. The answer is {goodId, canConvertTimesForGoods,
        /// convertLimitForGoods, convertTimesForShop, convertLimitForShop}. Goods no shop keeps,
        /// more exchanges than are left, or a price the player cannot pay are refused.
        /// </summary>
        [Reply(6, Module)]
        static void Convert(GameTcpServer.Connection con, Packet request)
        {
            string id = request.jsonObj.getInt("id").ToString();
            int num = request.jsonObj.getInt("num");
            string[] row = null;
            foreach (string[] r in PlayerState.Table("Data/Config/Shop/ShopItem.csv"))
                if (r[0] == id)
                    row = r;
            var content = new JSONObject();
            lock (con.State)
            {
                JSONObject shop = row == null ? null : con.State.Json.getJSONObject("exchange").optJSONObject(row[1]);
                string[] left = shop == null || !shop.getJSONObject("goods").has(id) ? null : shop.getJSONObject("goods").getString(id).Split(':');
                int shopLimit = shop == null ? 0 : shop.getInt("convertLimit");
                if (left == null || num < 1 || (left[1] != "-1" && int.Parse(left[0]) < num)
                    || (shopLimit != -1 && shop.getInt("convertTimes") + num > shopLimit) || !Pay(con, row[5].Split('|'), num))
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                Items.Give(con, row[3], int.Parse(row[4]) * num);
                int goodsLeft = left[1] == "-1" ? -1 : int.Parse(left[0]) - num;
                shop.getJSONObject("goods").put(id, goodsLeft + ":" + left[1]);
                shop.put("convertTimes", shop.getInt("convertTimes") + num);
                content.put("goodId", int.Parse(id));
                content.put("canConvertTimesForGoods", goodsLeft);
                content.put("convertLimitForGoods", int.Parse(left[1]));
                content.put("convertTimesForShop", shop.getInt("convertTimes"));
                content.put("convertLimitForShop", shopLimit);
            }
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// Pays num times a price ({item, count}): gold (30001) and diamonds (30002) from the money,
        /// honour from the honour, other items from the bag; false, and no change, when it cannot
        /// be paid.
        /// </summary>
        static bool Pay(GameTcpServer.Connection con, string[] price, int num)
        {
            long total = long.Parse(price[1]) * num;
            if (price[0] == "30001" || price[0] == "30002")
                return con.AddMoney(price[0] == "30001" ? -total : 0, price[0] == "30002" ? -total : 0);
            if (price[0] == Items.Honour)
                return Items.AddHonour(con, -(int)total);
            return Items.Pay(con, new JSONObject().put(price[0], (int)total));
        }
    }
}
