// Stand-in for the game server (not the real one): reads the client's packets in the project's own
// format (Packet, NetCore.Message, PackHead, CRC16, Encrypt) on 127.0.0.1 and answers the requests
// of the way in from the player state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;

namespace GameServer
{
    public class GameTcpServer
    {
        TcpListener mListener;
        PlayerState mState;
        List<TcpClient> mClients = new List<TcpClient>();
        Connection mLast;

        /// <summary>
        /// Module of the level progress and enter-scene requests (MODULE_BARRIER's commands); the
        /// client writes it as the number 7.
        /// </summary>
        public const byte BarrierModule = 7;

        /// <summary>
        /// Refusal codes: a request the player's state does not allow, and one the player's money
        /// cannot pay (the shop's code, which its handlers read). The texts the client shows for
        /// them stand in systemmessage.csv, by "module_cmd_code".
        /// </summary>
        public const int Refused = -1;
        public const int NotEnoughMoney = -2709;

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

        /// <summary>
        /// One client's connection: the player state it is answered from, and Send for the replies
        /// and pushes.
        /// </summary>
        public class Connection
        {
            public NetworkStream stream;
            public int seq;
            public PlayerState State;

            /// <summary>
            /// The connection before this one (a re-login takes its place), or null.
            /// </summary>
            public Connection Previous;

            /// <summary>
            /// The client's seq of the last request read, which a re-login answers with.
            /// </summary>
            public int RequestSeq;

            /// <summary>
            /// The last packets sent (at most 100), as a re-login hands them back: the seq and the
            /// bytes after the length and CRC, not encrypted.
            /// </summary>
            public List<KeyValuePair<int, byte[]>> Sent = new List<KeyValuePair<int, byte[]>>();

            /// <summary>
            /// Sends {code:0, content} as the packet (cmd, module).
            /// </summary>
            public void Send(int cmd, byte module, object content)
            {
                Send(cmd, module, 0, content);
            }

            /// <summary>
            /// Refuses the request: the answer carries the code alone, which the handler reads.
            /// </summary>
            public void Refuse(Packet request, int code)
            {
                Send(request.cmdid, request.module, code, null);
            }

            /// <summary>
            /// Sends {code, content} as the packet (cmd, module): a refusal whose handler reads
            /// its content before its code.
            /// </summary>
            public void Send(int cmd, byte module, int code, object content)
            {
                var json = new JSONObject();
                json.put("code", code);
                if (content != null)
                    json.put("content", content);
                var packet = new Packet(cmd, module, json);
                int length;
                lock (this)
                {
                    packet.seq = ++seq;
                    Sent.Add(new KeyValuePair<int, byte[]>(packet.seq, Replay(packet)));
                    if (Sent.Count > 100)
                        Sent.RemoveAt(0);
                    byte[] bytes = ToByte(packet, out length);
                    stream.Write(bytes, 0, length);
                }
            }

            /// <summary>
            /// Adds gold and diamonds (negative to pay) to the player's money (summoner.goldNums,
            /// "gold,diamonds") and pushes the new money (-3 of module 2, as ItemAgent reads it);
            /// false, and no change, when the money cannot pay. Diamonds paid count as spent for
            /// the consume milestones (activities.consumeTotal), as the client counts each drop.
            /// </summary>
            public bool AddMoney(long gold, long diamonds)
            {
                lock (State)
                {
                    JSONObject summoner = State.Json.getJSONObject("summoner"), activities = State.Json.getJSONObject("activities");
                    string[] money = summoner.getString("goldNums").Split(',');
                    long spent = System.Math.Max(0, -diamonds);
                    gold += long.Parse(money[0]);
                    diamonds += long.Parse(money[1]);
                    if (gold < 0 || diamonds < 0)
                        return false;
                    summoner.put("goldNums", gold + "," + diamonds);
                    activities.put("consumeTotal", activities.getInt("consumeTotal") + (int)spent);
                    Send(-3, 2, summoner.getString("goldNums"));
                    return true;
                }
            }
        }

        /// <summary>
        /// The replies: every static method of this assembly marked [Reply(cmd, module)], taking
        /// (Connection, Packet). Each part of the game's replies stands in a file of its own under Replies/.
        /// </summary>
        static readonly Dictionary<long, MethodInfo> sReplies = FindReplies();

        static long Key(int cmd, int module) { return ((long)cmd << 8) | (byte)module; }

        static Dictionary<long, MethodInfo> FindReplies()
        {
            var replies = new Dictionary<long, MethodInfo>();
            foreach (Type type in typeof(GameTcpServer).Assembly.GetTypes())
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    foreach (ReplyAttribute reply in method.GetCustomAttributes(typeof(ReplyAttribute), false))
                        replies.Add(Key(reply.Cmd, reply.Module), method);
            return replies;
        }

        void Serve(TcpClient client)
        {
            var con = new Connection { stream = client.GetStream(), State = mState, Previous = mLast };
            mLast = con;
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
        /// A packet as a re-login answer carries it (Packet.To reads it without a length, CRC or
        /// encryption): the bytes after the length and the CRC.
        /// </summary>
        static byte[] Replay(Packet packet)
        {
            var message = new NetCore.Message(1024);
            message.Write(packet, new StringBuilder());
            int head = NetCore.PackHead.Lenght + NetCore.PackHead.Crc16;
            byte[] bytes = new byte[message.WritePos - head];
            Array.Copy(message.Buffer, head, bytes, 0, bytes.Length);
            return bytes;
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

        void Answer(Connection con, Packet request)
        {
            Console.WriteLine("[GameServer] request {0},{1} {2}", request.cmdid, request.module, request.jsonObj);
            con.RequestSeq = request.seq;
            MethodInfo reply;
            if (sReplies.TryGetValue(Key(request.cmdid, request.module), out reply))
                reply.Invoke(null, new object[] { con, request });
            else
                Console.WriteLine("[GameServer] no reply for {0},{1}", request.cmdid, request.module);
        }
    }
}
