/*
 * Holds one message's module, command, sequence number and JSON body. ToByte writes the packet
 * into a shared static Message and computes a CRC16 over it. It then encrypts the body after the
 * header and returns the shared buffer with its used length. To builds a Packet from a received
 * Message and frees that Message. Because the buffer is static, each ToByte call overwrites the
 * bytes from the previous one.
 */
using System;
using System.Text;
using UnityEngine;

public class Packet
{
    public bool iszip = false;
    public int seq;
    public int cmdid;
    public byte module;
    public JSONObject jsonObj;

    public Packet() { }

    public Packet(int cmd, byte m) : this(cmd, m, null) { }

    public Packet(int cmd, byte m, JSONObject obj)
    {
        this.cmdid = cmd;
        this.module = m;
        this.jsonObj = obj;
    }
        
    /// <summary>
    /// Shared by every packet; a caller must copy the bytes returned by ToByte before calling it
    /// again.
    /// </summary>
    static NetCore.Message message_buf = new NetCore.Message(4096);
    static StringBuilder parser_sb = new StringBuilder();

    /// <summary>
    /// 转换成byte
    /// </summary>
    /// <returns></returns>
    public byte[] ToByte(out int lenght)
    {
        message_buf.Write(this, parser_sb);

        // The CRC is seeded with 0xFFFF and chained over the module byte at offset 26, the 4-byte
        // command id at offset 22, then the body from offset 27 up to WritePos; the result is
        // written at offset 4, right after the length field.
        ushort crc16 = 0xFFFF;
        crc16 = CRC16.Calc(message_buf.Buffer, NetCore.PackHead.ModuleOffset, 1, crc16);
        crc16 = CRC16.Calc(message_buf.Buffer, NetCore.PackHead.CmdidOffset, 4, crc16);
        CRC16.Calc(message_buf.Buffer, NetCore.PackHead.CrcDataCheckOffset, message_buf.WritePos - NetCore.PackHead.CrcDataCheckOffset, message_buf.Buffer, NetCore.PackHead.CrcDataPosOffset, crc16);

        // Encryption runs after the CRC, so the CRC covers the plain body, and only bytes from
        // offset 27 onward are encrypted.
        Encrypt.Tea16.encrypt(message_buf.Buffer, NetCore.PackHead.CrcDataCheckOffset, message_buf.WritePos - NetCore.PackHead.CrcDataCheckOffset, NetPassword.send_pass);
        // The returned array may be longer than the packet, so only the first lenght bytes are
        // valid.
        lenght = message_buf.WritePos;
        return message_buf.GetBuffer();
    }

    public static Packet To(NetCore.Message message, int num = 1)
    {
        Packet ret = new Packet();
        ret.jsonObj = message.BeginReadJson(num);
        ret.cmdid = message.Cmdid;
        ret.module = message.Moduleid;
        ret.seq = message.Seq;

        // After this call the Message must not be used again by the caller.
        NetCore.Message.Free(message);

        return ret;
    }
}
