// Stand-in for the game server (not the real one): reads the client's packets in the project's own
// format (Packet, NetCore.Message, PackHead, CRC16, Encrypt) on 127.0.0.1 and answers the requests
// of the way in from the player state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
    public class GameTcpServer
    {
        TcpListener mListener;
        PlayerState mState;
        List<TcpClient> mClients = new List<TcpClient>();

        /// <summary>
        /// Module of the level progress and enter-scene requests (MODULE_BARRIER's commands); the
        /// client writes it as the number 7.
        /// </summary>
        public const byte BarrierModule = 7;

        public GameTcpServer(int port, PlayerState state)
        {
            mState = state;
            mListener = new TcpListener(IPAddress.Loopback, port);
            mListener.Start();
            new Thread(Accept) { IsBackground = true, Name = "GameServer" }.Start();
        }

        public void Stop()
        {
            mListener.Stop();
            lock (mClients)
            {
                foreach (var client in mClients)
                    client.Close();
                mClients.Clear();
            }
        }

        void Accept()
        {
            while (true)
            {
                TcpClient client;
                try { client = mListener.AcceptTcpClient(); }
                catch (Exception) { return; }
                lock (mClients)
                    mClients.Add(client);
                new Thread(() => Serve(client)) { IsBackground = true, Name = "GameServer client" }.Start();
            }
        }

        class Connection
        {
            public NetworkStream stream;
            public int seq;
        }

        void Serve(TcpClient client)
        {
            var con = new Connection { stream = client.GetStream() };
            try
            {
                byte[] head = new byte[NetCore.PackHead.Lenght];
                while (ReadFully(con.stream, head, head.Length))
                {
                    int length = BitConverter.ToInt32(head, 0) - NetCore.PackHead.Lenght;
                    byte[] frame = new byte[length];
                    if (!ReadFully(con.stream, frame, length))
                        break;
                    Packet request = Read(frame);
                    if (request != null)
                        Answer(con, request);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("[GameServer] connection closed: " + e.Message);
            }
            lock (mClients)
                mClients.Remove(client);
            client.Close();
        }

        static bool ReadFully(Stream stream, byte[] buf, int count)
        {
            int done = 0;
            while (done < count)
            {
                int n = stream.Read(buf, done, count - done);
                if (n <= 0)
                    return false;
                done += n;
            }
            return true;
        }

        /// <summary>
        /// One frame after its length, as SocketClient hands it to Packet.To: the client encrypts
        /// with send_pass and Message decrypts with receive_pass, so the body is re-keyed first; the
        /// CRC is then checked by Message.BeginReadJson.
        /// </summary>
        public static Packet Read(byte[] frame)
        {
            PlayerState.EnsureKeys();
            int body = NetCore.PackHead.Total - NetCore.PackHead.Lenght;
            Encrypt.Tea16.decrypt(frame, body, frame.Length - body, NetPassword.send_pass);
            Encrypt.Tea16.encrypt(frame, body, frame.Length - body, NetPassword.receive_pass);
            var message = new NetCore.Message();
            message.Write(frame, 0, frame.Length);
            var packet = new Packet();
            packet.jsonObj = message.BeginReadJson();
            packet.cmdid = message.Cmdid;
            packet.module = message.Moduleid;
            packet.seq = message.Seq;
            return packet;
        }

        /// <summary>
        /// The bytes of a packet from the server, as Packet.ToByte makes them but encrypted with the
        /// key the client decrypts with (receive_pass).
        /// </summary>
        public static byte[] ToByte(Packet packet, out int length)
        {
            PlayerState.EnsureKeys();
            var message = new NetCore.Message(1024);
            message.Write(packet, new StringBuilder());
            ushort crc16 = 0xFFFF;
            crc16 = CRC16.Calc(message.Buffer, NetCore.PackHead.ModuleOffset, 1, crc16);
            crc16 = CRC16.Calc(message.Buffer, NetCore.PackHead.CmdidOffset, 4, crc16);
            CRC16.Calc(message.Buffer, NetCore.PackHead.CrcDataCheckOffset, message.WritePos - NetCore.PackHead.CrcDataCheckOffset, message.Buffer, NetCore.PackHead.CrcDataPosOffset, crc16);
            Encrypt.Tea16.encrypt(message.Buffer, NetCore.PackHead.CrcDataCheckOffset, message.WritePos - NetCore.PackHead.CrcDataCheckOffset, NetPassword.receive_pass);
            length = message.WritePos;
            return message.GetBuffer();
        }

        void Send(Connection con, int cmd, byte module, object content)
        {
            var json = new JSONObject();
            json.put("code", 0);
            if (content != null)
                json.put("content", content);
            var packet = new Packet(cmd, module, json);
            int length;
            lock (con)
            {
                packet.seq = ++con.seq;
                byte[] bytes = ToByte(packet, out length);
                con.stream.Write(bytes, 0, length);
            }
        }

        void Answer(Connection con, Packet request)
        {
            int cmd = request.cmdid;
            byte module = request.module;
            Console.WriteLine("[GameServer] request {0},{1} {2}", cmd, module, request.jsonObj);
            if (cmd == 1 && module == (byte)ProtocolCode.REQUEST)
            {
                // Login: the answer, then the pushes of the way in, summoner data first since the
                // others are stored on it.
                Send(con, cmd, module, null);
                Send(con, (int)ServerMessageCode.SUMMONER, (byte)ProtocolCode.REQUEST, mState.Part("summoner"));
                Send(con, 2, 2, new JSONObject());
                Send(con, -1, 6, mState.Part("bag"));
                Send(con, (int)ITEM_OP.OPEN_SYS_STATE_LIST, (byte)Utility.ServerModule.SYS_OPEN_STATE, mState.Part("guide"));
            }
            else if (cmd == MODULE_BARRIER.COMMAND_GETPROGRESS && module == BarrierModule)
                Send(con, cmd, module, mState.Part("barriers"));
            else if (cmd == MODULE_BARRIER.COMMAND_ENTER_BARRIER && module == BarrierModule)
                Send(con, cmd, module, request.jsonObj);
            else if (cmd == (int)MessageType.GET && module == MessageModule.QIYU)
                Send(con, cmd, module, mState.Part("qiyu"));
            else if (cmd == 4 && module == 4)
                Send(con, cmd, module, mState.Part("energy"));
            else if (cmd == 2 && module == 16)
                Send(con, cmd, module, mState.Part("goods"));
            else
                Console.WriteLine("[GameServer] no reply for {0},{1}", cmd, module);
        }
    }
}
