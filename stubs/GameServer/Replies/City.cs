// Stand-in for the game's servers: the main city's replies. The shop's goods (module 44) come from
// player.json's "shop"; the other players in the city are player.json's "cityPlayers", and the
// city's registration for near players is answered with them and followed by the server's
// notices of module 22 (the marquee): the server notice that runs ("serverNotice") and the game
// notices of the table GameNoticeItems.csv by type ("gameNotices").
namespace GameServer
{
    static class City
    {
        /// <summary>
        /// The shop's items: {storeItems: [{id, type, position, name, itemId, itemContent, price,
        /// priceType, limitNum, num, prices}]}.
        /// </summary>
        [Reply(1, 44)]
        static void ShopItems(GameTcpServer.Connection con, Packet request)
        {
            var content = new JSONObject();
            content.put("storeItems", ((JSONObject)con.State.Part("shop")).getJSONArray("storeItems"));
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// The recharge goods: [{id (of pay.csv), isRecharge, days}].
        /// </summary>
        [Reply(4, 44)]
        static void RechargeGoods(GameTcpServer.Connection con, Packet request)
        {
            con.Send(request.cmdid, request.module, ((JSONObject)con.State.Part("shop")).getJSONArray("recharge"));
        }

        /// <summary>
        /// The city's near players ({playermax}): at most that many of the other players in the
        /// city; then the notices running on the server.
        /// </summary>
        [Reply((int)SocketCmd.NEAR_PLAYER, (int)AuthType.VALIDATED)]
        static void NearPlayers(GameTcpServer.Connection con, Packet request)
        {
            var players = (JSONArray)con.State.Part("cityPlayers");
            var list = new JSONArray();
            for (int i = 0; i < players.Count() && i < request.jsonObj.getInt("playermax"); i++)
                list.put(players.getJSONObject(i));
            var content = new JSONObject();
            content.put("playerList", list);
            con.Send(request.cmdid, request.module, content);

            con.Send(-2, 22, con.State.Part("serverNotice"));
            var notices = (JSONArray)con.State.Part("gameNotices");
            for (int i = 0; i < notices.Count(); i++)
                con.Send(-1, 22, notices.getJSONObject(i));
        }

        /// <summary>
        /// The settings' team-members toggle ({playermax}): 0 removes the city's other players,
        /// more adds that many of them again ({removeList, addList}).
        /// </summary>
        [Reply((int)SocketCmd.NEAR_PLAYER_CHANGE_SHOW, (int)AuthType.VALIDATED)]
        static void ShowNearPlayers(GameTcpServer.Connection con, Packet request)
        {
            var players = (JSONArray)con.State.Part("cityPlayers");
            var removed = new JSONArray();
            var added = new JSONArray();
            for (int i = 0; i < players.Count(); i++)
            {
                if (request.jsonObj.getInt("playermax") == 0)
                    removed.put(players.getJSONObject(i).getLong("id"));
                else if (i < request.jsonObj.getInt("playermax"))
                    added.put(players.getJSONObject(i));
            }
            var content = new JSONObject();
            content.put("removeList", removed);
            content.put("addList", added);
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// The registration for near players cancelled on leaving the city: it gets no answer, and
        /// protocolFilter.csv lists it so the client waits for none.
        /// </summary>
        [Reply((int)SocketCmd.NEAR_PLAYER_CANCEL, (int)AuthType.VALIDATED)]
        static void CancelNearPlayers(GameTcpServer.Connection con, Packet request)
        {
        }
    }
}
