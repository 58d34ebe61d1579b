// Stand-in for the game's servers: the friends replies (module MSG_TYPE.NET_CLIENT_REQUEST_SERVER),
// from the friends part of the player state, the gifts the friends sent ("friendGifts") and the
// other players the server knows ("players", by id: their summoner data and fight; and the PvP
// opponents, "pvpPlayers"), and the requests other players sent ("friendRequests", pushed at login).
namespace GameServer
{
    static class Friends
    {
        const int Module = (int)MSG_TYPE.NET_CLIENT_REQUEST_SERVER;

        /// <summary>
        /// The value of the game's baseEtc.csv (id, desc, key, value) under the key.
        /// </summary>
        static string Etc(string key)
        {
            return PlayerState.Table("Data/Config/baseEtc.csv").Find(row => row[2] == key)[3];
        }

        /// <summary>
        /// The player's friend list.
        /// </summary>
        [Reply((int)MSG_OPCODE.FRIENDS_GETINFO, Module)]
        static void GetMyFriendList(GameTcpServer.Connection con, Packet request)
        {
            con.Send(request.cmdid, request.module, con.State.Part("friends"));
        }

        /// <summary>
        /// The friend of that id in the player state (the caller holds the lock), or null.
        /// </summary>
        static JSONObject Friend(GameTcpServer.Connection con, long id)
        {
            JSONArray list = con.State.Json.getJSONObject("friends").getJSONArray("frientInfoList");
            for (int i = 0; i < list.Count(); i++)
                if (list.getJSONObject(i).getLong("id") == id)
                    return list.getJSONObject(i);
            return null;
        }

        /// <summary>
        /// Another player's summoner data, found by id or by name among the players and the PvP
        /// opponents, or null.
        /// </summary>
        public static JSONObject Player(GameTcpServer.Connection con, long id, string name)
        {
            JSONObject players = (JSONObject)con.State.Part("players");
            foreach (string key in JSONObject.getNames(players))
            {
                JSONObject player = players.getJSONObject(key);
                if (player.getLong("owner") == id || player.getString("name") == name)
                    return player;
            }
            JSONArray opponents = (JSONArray)con.State.Part("pvpPlayers");
            for (int i = 0; i < opponents.Count(); i++)
                if (opponents.getJSONObject(i).getLong("id") == id || opponents.getJSONObject(i).getString("name") == name)
                    return Opponents.Summoner(opponents.getJSONObject(i));
            return null;
        }

        /// <summary>
        /// A player as a row of the friend lists: {id, name, iconId, level, fight, vipLv}.
        /// </summary>
        static JSONObject Row(JSONObject player)
        {
            var row = new JSONObject();
            row.put("id", player.getLong("owner"));
            row.put("name", player.getString("name"));
            row.put("iconId", player.getString("icon"));
            row.put("level", player.getInt("level"));
            row.put("fight", player.getInt("fight"));
            row.put("vipLv", player.getInt("vip"));
            return row;
        }

        /// <summary>
        /// Gives a friend the day's gift ({friendId}); one already given to, or no friend, is
        /// refused.
        /// </summary>
        [Reply((int)MSG_OPCODE.FRIENDS_GIVEEGIFT, Module)]
        static void GiveGift(GameTcpServer.Connection con, Packet request)
        {
            bool given = false;
            lock (con.State)
            {
                JSONObject friend = Friend(con, request.jsonObj.getLong("friendId"));
                if (friend != null && friend.getInt("giftState") == 0)
                {
                    friend.put("giftState", 1);
                    given = true;
                }
            }
            if (given)
                con.Send(request.cmdid, request.module, null);
            else
                con.Refuse(request, GameTcpServer.Refused);
        }

        /// <summary>
        /// Gives each friend of the list ({friendIds}) who has not had one today the day's gift.
        /// </summary>
        [Reply((int)MSG_OPCODE.FRIENDS_GIVEALLEGIFT, Module)]
        static void GiveAllGifts(GameTcpServer.Connection con, Packet request)
        {
            JSONArray ids = request.jsonObj.getJSONArray("friendIds");
            lock (con.State)
                for (int i = 0; i < ids.Count(); i++)
                {
                    JSONObject friend = Friend(con, ids.getLong(i));
                    if (friend != null && friend.getInt("giftState") == 0)
                        friend.put("giftState", 1);
                }
            var content = new JSONObject();
            content.put("success", true);
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// Another player's summoner data ({friendId}, or {name}), marked as a friend of the
        /// player's or not; an unknown player is refused.
        /// </summary>
        [Reply((int)MSG_OPCODE.PVP_GETINFO, Module)]
        [Reply((int)MSG_OPCODE.PVP_GETINFO_BY_NAME, Module)]
        static void PlayerInfo(GameTcpServer.Connection con, Packet request)
        {
            JSONObject player = Player(con, request.jsonObj.optLong("friendId", 0), request.jsonObj.optString("name", null));
            if (player == null)
            {
                con.Refuse(request, GameTcpServer.Refused);
                return;
            }
            lock (con.State)
                player.put("beFriend", Friend(con, player.getLong("owner")) != null);
            con.Send(request.cmdid, request.module, player);
        }

        /// <summary>
        /// The players recommended: the ones the server knows who are not yet friends.
        /// </summary>
        [Reply((int)MSG_OPCODE.FRIENDS_GETRECOMMEND, Module)]
        static void Recommend(GameTcpServer.Connection con, Packet request)
        {
            JSONObject players = (JSONObject)con.State.Part("players");
            var list = new JSONArray();
            lock (con.State)
                foreach (string key in JSONObject.getNames(players))
                    if (Friend(con, players.getJSONObject(key).getLong("owner")) == null)
                        list.put(Row(players.getJSONObject(key)));
            var content = new JSONObject();
            content.put("frientInfoList", list);
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// Removes a friend ({friendId}); the answer is his id. One who is no friend is refused.
        /// </summary>
        [Reply((int)MSG_OPCODE.FRIENDS_REQUSTDEL, Module)]
        static void Delete(GameTcpServer.Connection con, Packet request)
        {
            long id = request.jsonObj.getLong("friendId");
            bool removed = false;
            lock (con.State)
            {
                JSONObject friends = con.State.Json.getJSONObject("friends");
                JSONArray list = friends.getJSONArray("frientInfoList");
                var kept = new JSONArray();
                for (int i = 0; i < list.Count(); i++)
                    if (list.getJSONObject(i).getLong("id") == id)
                        removed = true;
                    else
                        kept.put(list.get(i));
                friends.put("frientInfoList", kept);
            }
            if (removed)
                con.Send(request.cmdid, request.module, id);
            else
                con.Refuse(request, GameTcpServer.Refused);
        }

        /// <summary>
        /// Finds a player by id ({friendId}) or name ({name}) as a row of the found list; an
        /// unknown one is refused.
        /// </summary>
        [Reply((int)MSG_OPCODE.FRIENDS_FINDFRIENDBYID, Module)]
        [Reply((int)MSG_OPCODE.FRIENDS_FINDFRIENDBYNAME, Module)]
        static void Find(GameTcpServer.Connection con, Packet request)
        {
            JSONObject player = Player(con, request.jsonObj.optLong("friendId", 0), request.jsonObj.optString("name", null));
            if (player == null)
                con.Refuse(request, GameTcpServer.Refused);
            else
                con.Send(request.cmdid, request.module, Row(player));
        }

        /// <summary>
        /// A friend request ({friendIdList}): the other player answers it, not the player; it gets
        /// no answer, and protocolFilter.csv lists it so the client waits for none.
        /// </summary>
        [Reply((int)MSG_OPCODE.FRIENDS_REQUESTADD, Module)]
        static void RequestAdd(GameTcpServer.Connection con, Packet request)
        {
        }

        /// <summary>
        /// Accepts or refuses friend requests ({agree, friendIdList}): each is taken off the
        /// requests, and an accepted one joins the friends, pushed (-1) as a row of the friend
        /// list. The answer is 0.
        /// </summary>
        [Reply((int)MSG_OPCODE.FRIENDS_AGREE_ADD, Module)]
        static void Agree(GameTcpServer.Connection con, Packet request)
        {
            JSONArray ids = request.jsonObj.getJSONArray("friendIdList");
            var added = new JSONArray();
            lock (con.State)
            {
                JSONObject requests = con.State.Json.getJSONObject("friendRequests");
                JSONArray list = requests.getJSONArray("frientInfoList"), kept = new JSONArray();
                for (int i = 0; i < list.Count(); i++)
                {
                    JSONObject from = list.getJSONObject(i);
                    bool answered = false;
                    for (int j = 0; j < ids.Count(); j++)
                        answered |= ids.getLong(j) == from.getLong("id");
                    if (!answered)
                        kept.put(from);
                    else if (request.jsonObj.getBoolean("agree") && Friend(con, from.getLong("id")) == null)
                    {
                        from.remove("reqDate");
                        from.put("onLine", false);
                        from.put("loginTime", 0);
                        from.put("giftState", 0);
                        con.State.Json.getJSONObject("friends").getJSONArray("frientInfoList").put(from);
                        added.put(from);
                    }
                }
                requests.put("frientInfoList", kept);
            }
            if (added.Count() > 0)
            {
                var friends = new JSONObject();
                friends.put("frientInfoList", added);
                con.Send((int)MSG_OPCODE.PUSH_FRIENDS_ADD_SUCCESS, request.module, friends);
            }
            con.Send(request.cmdid, request.module, 0);
        }

        /// <summary>
        /// The gifts the friends sent ({giveGiftNums: taken today, list: [{id, name, iconId,
        /// level, fight, giftTime: [...]}]}).
        /// </summary>
        [Reply((int)MSG_OPCODE.FRIENDS_GETALLGIFT, Module)]
        static void GiftList(GameTcpServer.Connection con, Packet request)
        {
            con.Send(request.cmdid, request.module, con.State.Part("friendGifts"));
        }

        /// <summary>
        /// Takes the gifts of one friend sent at one time ({friendId, time}), or all of them, up to
        /// the day's most (baseEtc.csv's Friends:receiveGiftNums): each is the stamina of the count
        /// of Friends:rewardId's reward (reward.csv), as the client counts it, pushed (-1 of module
        /// 4). The answer: {success, giveGiftNums}.
        /// </summary>
        [Reply((int)MSG_OPCODE.FRIENDS_GETGIFT_AND_GIVEGIFT, Module)]
        [Reply((int)MSG_OPCODE.FRIENDS_GETGIFT_AND_GIVEGIFT_ALL, Module)]
        static void TakeGifts(GameTcpServer.Connection con, Packet request)
        {
            bool all = request.cmdid == (int)MSG_OPCODE.FRIENDS_GETGIFT_AND_GIVEGIFT_ALL;
            var content = new JSONObject();
            int most = int.Parse(Etc("Friends:receiveGiftNums"));
            int each = int.Parse(PlayerState.Table("Data/Config/reward.csv").Find(row => row[0] == Etc("Friends:rewardId"))[2].Split('|')[1]);
            lock (con.State)
            {
                JSONObject gifts = con.State.Json.getJSONObject("friendGifts");
                JSONArray list = gifts.getJSONArray("list");
                int taken = gifts.getInt("giveGiftNums"), before = taken;
                for (int i = 0; i < list.Count(); i++)
                {
                    JSONObject from = list.getJSONObject(i);
                    JSONArray times = from.getJSONArray("giftTime"), kept = new JSONArray();
                    for (int t = 0; t < times.Count(); t++)
                        if (taken < most && (all || (from.getLong("id") == request.jsonObj.getLong("friendId") && times.getLong(t) == request.jsonObj.getLong("time"))))
                            taken++;
                        else
                            kept.put(times.getLong(t));
                    from.put("giftTime", kept);
                }
                gifts.put("giveGiftNums", taken);
                content.put("success", taken > before);
                content.put("giveGiftNums", taken);
                if (taken > before)
                    Stamina.AddEnergy(con, (taken - before) * each);
            }
            con.Send(request.cmdid, request.module, content);
        }
    }
}
