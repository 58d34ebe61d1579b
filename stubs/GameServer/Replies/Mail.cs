// Stand-in for the game's servers: the mail replies (module PTA_MAIL), from the mail part of the
// player state.
namespace GameServer
{
    static class Mail
    {
        const byte Module = (byte)ProtoIndexDefines.PTA_MAIL;

        /// <summary>
        /// The mail of the given id in the player state (the caller holds the lock), or null.
        /// </summary>
        static JSONObject Find(GameTcpServer.Connection con, int id)
        {
            JSONArray list = con.State.Json.getJSONObject("mail").getJSONArray("mailList");
            for (int i = 0; i < list.Count(); i++)
                if (list.getJSONObject(i).getInt("id") == id)
                    return list.getJSONObject(i);
            return null;
        }

        /// <summary>
        /// The mail list, as the push the client reads at login (-1).
        /// </summary>
        public static void PushList(GameTcpServer.Connection con)
        {
            con.Send(-1, Module, con.State.Part("mail"));
        }

        /// <summary>
        /// Take the attachments: every item of the mail not yet got goes to the bag (the items,
        /// itemType 1) and is marked got, and the mail comes back. A mail without one is refused.
        /// </summary>
        [Reply(1, (int)ProtoIndexDefines.PTA_MAIL)]
        static void TakeAttachment(GameTcpServer.Connection con, Packet request)
        {
            string mail;
            lock (con.State)
            {
                JSONObject found = Find(con, request.jsonObj.getInt("mailId"));
                mail = found == null || !found.getBoolean("hasItem") ? null : found.ToString();
                if (mail != null)
                {
                    JSONArray items = found.getJSONArray("itemList");
                    for (int i = 0; i < items.Count(); i++)
                    {
                        JSONObject item = items.getJSONObject(i);
                        if (!item.getBoolean("get") && item.getInt("itemType") == 1)
                            Items.Give(con, item.getString("itemId"), item.getInt("itemNum"));
                        item.put("get", true);
                    }
                    found.put("hasItem", false);
                    mail = found.ToString();
                }
            }
            if (mail == null)
                con.Refuse(request, GameTcpServer.Refused);
            else
                con.Send(request.cmdid, request.module, new JSONObject(mail));
        }

        [Reply(2, (int)ProtoIndexDefines.PTA_MAIL)]
        static void Read(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
            {
                JSONObject found = Find(con, request.jsonObj.getInt("mailId"));
                if (found != null)
                    found.put("read", true);
            }
            con.Send(request.cmdid, request.module, true);
        }

        /// <summary>
        /// Delete: the mail leaves the player state, and the removal list (-2) tells the client.
        /// </summary>
        [Reply(3, (int)ProtoIndexDefines.PTA_MAIL)]
        static void Delete(GameTcpServer.Connection con, Packet request)
        {
            int id = request.jsonObj.getInt("mailId");
            lock (con.State)
            {
                JSONObject mail = con.State.Json.getJSONObject("mail");
                JSONArray list = mail.getJSONArray("mailList");
                JSONArray kept = new JSONArray();
                for (int i = 0; i < list.Count(); i++)
                    if (list.getJSONObject(i).getInt("id") != id)
                        kept.put(list.get(i));
                mail.put("mailList", kept);
            }
            con.Send(request.cmdid, request.module, null);
            con.Send(-2, Module, new JSONArray().put(id));
        }
    }
}
