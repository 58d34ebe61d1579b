// Stand-in for the game's servers: the replies on the way in, from login to the main city.
namespace GameServer
{
    static class WayIn
    {
        /// <summary>
        /// Login: the answer, then the pushes of the way in, summoner data first since the others
        /// are stored on it.
        /// </summary>
        [Reply(1, (int)ProtocolCode.REQUEST)]
        static void Login(GameTcpServer.Connection con, Packet request)
        {
            con.Send(request.cmdid, request.module, null);
            con.Send((int)ServerMessageCode.SUMMONER, (byte)ProtocolCode.REQUEST, con.State.Part("summoner"));
            con.Send(2, 2, new JSONObject());
            con.Send(-1, 6, con.State.Part("bag"));
            con.Send(-1, NetCore.NetCommand.ENTITY_PROPERTY_EXTEND, con.State.Part("runes"));
            con.Send((int)ITEM_OP.OPEN_SYS_STATE_LIST, (byte)Utility.ServerModule.SYS_OPEN_STATE, con.State.Part("guide"));
            Mail.PushList(con);
            con.Send(-2, 44, con.State.Part("firstRecharge"));
            con.Send(-1, (byte)NetCore.OperateIdx.ACTIVE, con.State.Part("activities"));
            con.Send((int)NetCore.CmdServerID.Init, (byte)SObject.Module.ActivityModule, con.State.Part("activityInit"));
        }

        [Reply(MODULE_BARRIER.COMMAND_GETPROGRESS, GameTcpServer.BarrierModule)]
        static void LevelProgress(GameTcpServer.Connection con, Packet request)
        {
            con.Send(request.cmdid, request.module, con.State.Part("barriers"));
        }

        [Reply(MODULE_BARRIER.COMMAND_ENTER_BARRIER, GameTcpServer.BarrierModule)]
        static void EnterScene(GameTcpServer.Connection con, Packet request)
        {
            con.Send(request.cmdid, request.module, request.jsonObj);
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
