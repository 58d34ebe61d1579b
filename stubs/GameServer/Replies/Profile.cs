// Stand-in for the game's servers: the player's profile: the gift code (module 45), the
// title worn (module 48), and the summoner's head and name (module 2), from the player state.
namespace GameServer
{
    static class Profile
    {
        /// <summary>
        /// A gift code of player.json's "giftCodes" ({code: {items: [{id, nums}], used}}): its items
        /// go to the bag (pushed) and the answer lists them; a used code is answered with a notice,
        /// an unknown one with none (the client shows its own text).
        /// </summary>
        [Reply(1, 45)]
        static void GiftCode(GameTcpServer.Connection con, Packet request)
        {
            string code = request.jsonObj.getString("giftPacksCode");
            var content = new JSONObject();
            lock (con.State)
            {
                JSONObject codes = con.State.Json.getJSONObject("giftCodes");
                JSONObject gift = codes.has(code) ? codes.getJSONObject(code) : null;
                content.put("success", gift != null && !gift.getBoolean("used"));
                content.put("notice", gift == null ? "" : "This gift code has already been used.");
                if (content.getBoolean("success"))
                {
                    gift.put("used", true);
                    JSONArray items = gift.getJSONArray("items");
                    for (int i = 0; i < items.Count(); i++)
                        Items.Give(con, items.getJSONObject(i).getString("id"), items.getJSONObject(i).getInt("nums"));
                    content.put("items", items);
                }
            }
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// Wears (type 1) or takes off (type 2) a title the player owns ({id, type}): the title
        /// worn before goes back to usable; one not owned (locked or absent) is refused.
        /// </summary>
        [Reply(MODULES_TITLENAME.COMMAND_TITILE_USE, 48)]
        static void UseTitle(GameTcpServer.Connection con, Packet request)
        {
            string id = request.jsonObj.getString("id");
            int type = request.jsonObj.getInt("type");
            bool done = false;
            lock (con.State)
            {
                JSONArray titles = con.State.Json.getJSONObject("titles").getJSONArray("titleStates");
                for (int i = 0; i < titles.Count(); i++)
                {
                    JSONObject title = titles.getJSONObject(i);
                    if (title.getString("id") == id && title.getInt("state") != 3)
                        done = true;
                }
                for (int i = 0; done && i < titles.Count(); i++)
                {
                    JSONObject title = titles.getJSONObject(i);
                    if (title.getString("id") == id)
                        title.put("state", type);
                    else if (title.getInt("state") == 1 && type == 1)
                        title.put("state", 2);
                }
                if (done)
                    con.State.Json.getJSONObject("summoner").put("titleId", type == 1 ? int.Parse(id) : 0);
            }
            if (done)
                con.Send(request.cmdid, request.module, true);
            else
                con.Refuse(request, GameTcpServer.Refused);
        }

        /// <summary>
        /// A new head ({imageId}) of the game's head table; another is refused.
        /// </summary>
        [Reply((int)ServerMessageCode.SUMMONER_CHANGE_HEAD, (int)ProtocolCode.REQUEST)]
        static void ChangeHead(GameTcpServer.Connection con, Packet request)
        {
            string head = request.jsonObj.getString("imageId");
            if (!PlayerState.Table("Data/Config/role/headPicture.csv").Exists(row => row[0] == head))
            {
                con.Refuse(request, GameTcpServer.Refused);
                return;
            }
            lock (con.State)
                con.State.Json.getJSONObject("summoner").put("icon", head);
            con.Send(request.cmdid, request.module, null);
        }

        /// <summary>
        /// A new name ({name}), paid in gold (Config_qita.csv's Play:changeNameNeedGold, else
        /// the game's 100): a name another player of player.json's "players" has is refused, and so
        /// is one the gold cannot pay.
        /// </summary>
        [Reply((int)ServerMessageCode.SUMMONER_RESET_NAME, (int)ProtocolCode.REQUEST)]
        static void Rename(GameTcpServer.Connection con, Packet request)
        {
            string name = request.jsonObj.getString("name");
            JSONObject players = (JSONObject)con.State.Part("players");
            foreach (string id in JSONObject.getNames(players))
                if (players.getJSONObject(id).getString("name") == name)
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
            string[] cost = PlayerState.Table("Data/Config/xunbao/Config_qita.csv").Find(row => row.Length > 3 && row[2] == "Play:changeNameNeedGold");
            if (!con.AddMoney(-(cost == null ? 100 : int.Parse(cost[3])), 0))
            {
                con.Refuse(request, GameTcpServer.NotEnoughMoney);
                return;
            }
            lock (con.State)
                con.State.Json.getJSONObject("summoner").put("name", name);
            var content = new JSONObject();
            content.put("success", true);
            con.Send(request.cmdid, request.module, content);
        }
    }
}
