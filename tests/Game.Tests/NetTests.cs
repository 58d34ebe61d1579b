using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

public class NetTests
{
    static readonly uint[] SendKey = { 0x1ff36422, 0x6a16b07f, 0x6bd42cd0, 0xebec7d29 };
    static readonly uint[] ReceiveKey = { 0xd8b10af1, 0x82699feb, 0xda91730f, 0x8707d8d1 };

    /// <summary>
    /// The static constructor runs once, before any test here calls Message.Get, so the pool of 8
    /// messages exists by then.
    /// </summary>
    static NetTests()
    {
        // The message pool, as PackTool.AllBuff.Init makes it at start.
        PackTool.Buff<NetCore.Message>.Init(8);
    }

    /// <summary>
    /// What SocketClient does with a received frame: the bytes after the length go into a Message,
    /// and Packet.To decodes it.
    /// </summary>
    static Packet Receive(byte[] buf, int offset, int length)
    {
        NetCore.Message message = NetCore.Message.Get();
        // The length head is skipped. The Message gets length minus PackHead.Lenght bytes,
        // starting just after the head.
        message.Write(buf, offset + NetCore.PackHead.Lenght, length - NetCore.PackHead.Lenght);
        return Packet.To(message);
    }

    static string CaptureLog(Action action)
    {
        var writer = new StringWriter();
        TextWriter old = Console.Out;
        // Console.Out is swapped for the duration of the action and restored in finally, even when
        // the action throws.
        Console.SetOut(writer);
        try { action(); }
        finally { Console.SetOut(old); }
        return writer.ToString();
    }

    [Fact]
    public void PacketRoundTripsThroughCrcTeaAndZip()
    {
        NetPassword.send_pass = SendKey;
        NetPassword.receive_pass = SendKey;
        var json = new JSONObject();
        // The quotes and newline test string escaping. The id is above the 32-bit range (2^31 is
        // 2147483648), so it must survive as a 64-bit value. 0.25 is exact in binary, so the text
        // comparison below does not hinge on rounding.
        json.put("name", "Zhang \"San\"\n");
        json.put("id", 1234567890123L);
        json.put("rate", 0.25);
        json.put("ok", true);
        var list = new JSONArray();
        for (int i = 0; i < 40; i++)
            list.put(i);
        json.put("list", list); // over 100 characters: the body is compressed
        var packet = new Packet(7, 2, json);
        packet.seq = 42;

        int length;
        byte[] bytes = packet.ToByte(out length);
        Packet back = null;
        string log = CaptureLog(() => back = Receive(bytes, 0, length));

        // No "crc" in the log means the checksum matched on decoding.
        Assert.DoesNotContain("crc", log);
        Assert.Equal(7, back.cmdid);
        Assert.Equal(2, back.module);
        Assert.Equal(42, back.seq);
        Assert.Equal(json.ToString(), back.jsonObj.ToString());
        Assert.Equal(1234567890123L, back.jsonObj.getLong("id"));
        Assert.Equal(39, back.jsonObj.getJSONArray("list").getInt(39));
    }

    [Fact]
    public void CorruptedCrcIsReported()
    {
        NetPassword.send_pass = SendKey;
        NetPassword.receive_pass = SendKey;
        var json = new JSONObject();
        json.put("code", 0);
        int length;
        byte[] bytes = new Packet(1, 2, json).ToByte(out length);
        // XOR with 0x5A flips four bits of the byte at the CRC position, so the stored checksum no
        // longer matches the data. The frame length stays the same.
        bytes[NetCore.PackHead.CrcDataPosOffset] ^= 0x5A;

        string log = CaptureLog(() => Receive(bytes, 0, length));

        // Receive must report the mismatch in the log rather than throw. A throw would propagate
        // out of CaptureLog and fail the test.
        Assert.Contains("crc", log);
    }

    [Fact]
    public void StandInAnswersTheLoginPacket()
    {
        NetPassword.send_pass = SendKey;
        NetPassword.receive_pass = ReceiveKey;
        int loginPort = MainCity.FreePort(), gamePort = MainCity.FreePort();

        using (GameServer.Servers.Start(loginPort, gamePort))
        using (var client = new TcpClient("127.0.0.1", gamePort))
        {
            var login = new Dictionary<string, object>();
            login.Add("userid", "10001");
            int length;
            // Command 1 in module 2, carrying only a userid, is the login request.
            byte[] bytes = new Packet(1, (byte)2, new JSONObject(login)).ToByte(out length);
            NetworkStream stream = client.GetStream();
            stream.Write(bytes, 0, length);

            var replies = new List<Packet>();
            // The 5000 ms timeout makes a silent server fail the test with an IOException instead
            // of hanging it.
            stream.ReadTimeout = 5000;
            var head = new byte[4];
            while (replies.Count < 2)
            {
                ReadFully(stream, head, 0, 4);
                // The first 4 bytes, read in the machine's byte order, give the whole frame length
                // including themselves. If they say 60, 56 more bytes follow, and the head is
                // copied in front so Receive sees the complete frame.
                int frame = BitConverter.ToInt32(head, 0);
                var buf = new byte[frame];
                Array.Copy(head, buf, 4);
                ReadFully(stream, buf, 4, frame - 4);
                replies.Add(Receive(buf, 0, frame));
            }

            // The login answer (command 1, code 0) must come first, followed by the summoner data
            // pushed as a request.
            Assert.Equal(1, replies[0].cmdid);
            Assert.Equal(0, replies[0].jsonObj.getInt("code"));
            Assert.Equal((int)ServerMessageCode.SUMMONER, replies[1].cmdid);
            Assert.Equal((byte)ProtocolCode.REQUEST, replies[1].module);
            var summoner = (JSONObject)GameServer.PlayerState.Load(System.IO.Path.Combine(AppContext.BaseDirectory, "player.json")).Part("summoner");
            Assert.Equal(summoner.getString("initHeroId"), replies[1].jsonObj.getJSONObject("content").getString("initHeroId"));
        }
    }


    /// <summary>
    /// Stream.Read may return fewer bytes than asked, so the loop repeats until count is met. A
    /// return of 0 means the peer closed the connection, and the test fails.
    /// </summary>
    static void ReadFully(Stream stream, byte[] buf, int offset, int count)
    {
        while (count > 0)
        {
            int n = stream.Read(buf, offset, count);
            Assert.True(n > 0, "connection closed");
            offset += n;
            count -= n;
        }
    }
}
