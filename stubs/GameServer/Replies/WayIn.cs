// Stand-in for the game's servers: the replies on the way in, from login to the main city.
namespace GameServer
{
    static class WayIn
    {
        /// <summary>
        /// Login: the answer, then the pushes of the way in, summoner data first since the others
        /// are stored on it; the connection is answered from the state of the user id signed in.
        /// </summary>
        [Reply(1, (int)ProtocolCode.REQUEST)]
        static void Login(GameTcpServer.Connection con, Packet request)
        {
            con.State = con.State.Account(request.jsonObj.optString("userid"));
            Stamina.Current(con);
            con.Send(request.cmdid, request.module, null);
            con.Send((int)ServerMessageCode.SUMMONER, (byte)ProtocolCode.REQUEST, con.State.Part("summoner"));
            con.Send(2, 2, new JSONObject());
            con.Send(-1, 6, con.State.Part("bag"));
            con.Send(-1, NetCore.NetCommand.ENTITY_PROPERTY_EXTEND, con.State.Part("runes"));
            con.Send((int)ITEM_OP.OPEN_SYS_STATE_LIST, (byte)Utility.ServerModule.SYS_OPEN_STATE, con.State.Part("guide"));
            Mail.PushList(con);
            con.Send(-2, 44, con.State.Part("firstRecharge"));
            con.Send((int)NetMesType.NetCmd.SMSG_GIFT_BEGIN_PUSH, (byte)NetMesType.NetModule.GIFT_BAG, con.State.Part("giftBag"));
            GiftBag.PushAtLogin(con);
            con.Send(-1, (byte)NetCore.OperateIdx.ACTIVE, con.State.Part("activities"));
            LoginActivities.AtLogin(con);
            con.Send((int)NetCore.CmdServerID.Init, (byte)SObject.Module.ActivityModule, LoginActivities.Init(con));
            con.Send(-1, (byte)MsgFaction.MISSION_OP, con.State.Part("mission"));
            con.Send(-2, (byte)System.MacroDefine.ModuleDefine.MODULE_SIGNIN, con.State.Part("signIn"));
            con.Send(-1, 49, con.State.Part("sevenDays"));
            con.Send(-1, 48, con.State.Part("titles"));
            JSONObject vip = (JSONObject)con.State.Part("vip");
            vip.put("vipLv", ((JSONObject)con.State.Part("summoner")).getInt("vip"));
            con.Send(-1, 44, vip);
            Spring.PushTimes(con);
            Chat.PushAtLogin(con);
            con.Send((int)MSG_OPCODE.FRIENDS_GETREQUESTLIST, (byte)MSG_TYPE.NET_CLIENT_REQUEST_SERVER, con.State.Part("friendRequests"));
        }

        /// <summary>
        /// Re-login after a drop ({playId, sn: the last seq the client got}): this connection
        /// takes the place of the one before, and the answer is the last request seq that one
        /// read and the packets it sent after sn, which the client handles as if just received;
        /// the login's pushes while the connection lasts start on this one (AtLogin). Any other
        /// player, or no connection before, is refused.
        /// </summary>
        [Reply(3, (int)ProtocolCode.REQUEST)]
        static void Relogin(GameTcpServer.Connection con, Packet request)
        {
            GameTcpServer.Connection old = con.Previous;
            if (old != null)
                con.State = old.State;
            JSONObject summoner = (JSONObject)con.State.Part("summoner");
            if (old == null || request.jsonObj.getLong("playId") != summoner.getLong("owner"))
            {
                con.Refuse(request, GameTcpServer.Refused);
                return;
            }
            var messages = new JSONArray();
            lock (old)
            {
                con.seq = old.seq;
                con.Sent = old.Sent;
                foreach (var sent in old.Sent)
                    if (sent.Key > request.jsonObj.getInt("sn"))
                        messages.put(System.Convert.ToBase64String(sent.Value));
            }
            var content = new JSONObject();
            content.put("sn", old.RequestSeq);
            content.put("messages", messages);
            con.Send(request.cmdid, request.module, content);
            LoginActivities.AtLogin(con);
        }

        /// <summary>
        /// Time sync: the servers' clock (Clock), in milliseconds since 1970 (UTC).
        /// </summary>
        [Reply(1, 1)]
        static void TimeSync(GameTcpServer.Connection con, Packet request)
        {
            con.Send(request.cmdid, request.module, Clock.Millis(Clock.Now));
        }

        /// <summary>
        /// Requests whose answer no handler reads (the device log and the ping): taken, the answer
        /// is the code alone.
        /// </summary>
        [Reply(5, (int)ProtocolCode.REQUEST)]
        [Reply((int)ServerMessageCode.PING, (int)ProtocolCode.REQUEST)]
        static void Taken(GameTcpServer.Connection con, Packet request)
        {
            con.Send(request.cmdid, request.module, null);
        }

        /// <summary>
        /// The current stamina: the summoner's, the buys made today and when it last changed.
        /// </summary>
        [Reply(1, 4)]
        static void CurrentEnergy(GameTcpServer.Connection con, Packet request)
        {
            Stamina.Current(con);
            JSONObject energy = (JSONObject)con.State.Part("energy");
            JSONObject summoner = (JSONObject)con.State.Part("summoner");
            var content = new JSONObject();
            content.put("value", summoner.getInt("staminaNums"));
            content.put("times", energy.getInt("times"));
            content.put("lastValueTime", energy.getLong("lastValueTime"));
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// The VIP gifts ([{lv, state}]), which the shop and the events hub ask for.
        /// </summary>
        [Reply(5, 44)]
        static void VipGifts(GameTcpServer.Connection con, Packet request)
        {
            con.Send(request.cmdid, request.module, con.State.Part("vipGifts"));
        }

        /// <summary>
        /// The double-reward event, as the events hub's data holds it (moneyDoubleConfig: {} while
        /// none runs; else startTime, endTime, doubleMap).
        /// </summary>
        [Reply(NetCmd.ACTIVITY_DOUBLE_ACT, (int)NetType.BUSI_SERVER)]
        static void DoubleReward(GameTcpServer.Connection con, Packet request)
        {
            con.Send(request.cmdid, request.module, ((JSONObject)con.State.Part("activities")).getJSONObject("moneyDoubleConfig"));
        }

        /// <summary>
        /// The activity panel's data (the seven-day logins and the stamina meal).
        /// </summary>
        [Reply((int)NetCore.CmdServerID.OpenActivityPanel, (int)SObject.Module.ActivityModule)]
        static void ActivityPanel(GameTcpServer.Connection con, Packet request)
        {
            con.Send(request.cmdid, request.module, LoginActivities.Init(con));
        }

        [Reply(MODULE_BARRIER.COMMAND_GETPROGRESS, GameTcpServer.BarrierModule)]
        static void LevelProgress(GameTcpServer.Connection con, Packet request)
        {
            con.Send(request.cmdid, request.module, con.State.Part("barriers"));
        }

        [Reply((int)MessageType.GET, MessageModule.QIYU)]
        static void Encounters(GameTcpServer.Connection con, Packet request)
        {
            con.Send(request.cmdid, request.module, con.State.Part("qiyu"));
        }

        [Reply(4, 4)]
        static void Energy(GameTcpServer.Connection con, Packet request)
        {
            con.Send(request.cmdid, request.module, con.State.Part("energy"));
        }

        [Reply(2, 16)]
        static void GoodsList(GameTcpServer.Connection con, Packet request)
        {
            con.Send(request.cmdid, request.module, con.State.Part("goods"));
        }
    }
}
