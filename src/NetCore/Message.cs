/*
 * Builds and parses framed network messages on top of BitStream. A 27-byte header holds length,
 * checksum, flags, a reserved field, sequence, command and module, followed by a JSON body that
 * may be zipped. Reset and Write(packet) produce an outgoing frame, and GetBuffer stamps its
 * length. BeginReadJson reads the header, decrypts and checks the body, and returns the parsed
 * JSON. Instances come from a locked pool through Get and Free. A static scratch buffer is shared
 * by all messages and guarded by a lock.
 */
using System;

namespace NetCore
{
  public class Message : BitStream
  {
    private static Buf buf = new Buf();
    private int mCmdid;
    private byte mModuleid;
    private int mSeq;

    public Message() : base(1024)
    {
    }

    /// <summary>
    /// The 27 extra bytes cover the header written by Reset: 4 length, 2 checksum, 4 flags, 8
    /// reserved, 4 seq, 4 cmd, 1 module.
    /// </summary>
    public Message(int capacity) : base(capacity + 27)
    {
    }

    public Message(byte[] data) : base(data)
    {
    }

    public int Cmdid
    {
      get
      {
        return this.mCmdid;
      }
    }

    public byte Moduleid
    {
      get
      {
        return this.mModuleid;
      }
    }

    public int Seq
    {
      get
      {
        return this.mSeq;
      }
    }

    public void Release()
    {
      this.Reset();
      this.mCmdid = 0;
      this.mModuleid = 0;
      this.mSeq = 0;
    }

    public static Message Get()
    {
      Message obj = null;
      // The lock guards the shared pool; Free clears the header fields before returning a message
      // to it.
      lock (PackTool.Buff<Message>.instance)
        obj = PackTool.Buff<Message>.instance.Get();
      return obj;
    }

    public static void Free(Message message)
    {
      message.Release();
      lock (PackTool.Buff<Message>.instance)
        PackTool.Buff<Message>.instance.Free(message);
    }

    public void Reset(int cmdid, byte moduleid, int seq, bool iszip)
    {
      this.Reset();
      this.mCmdid = cmdid;
      this.mModuleid = moduleid;
      this.mSeq = seq;
      this.Write(0);
      // Flag bit 2 marks a zipped body. The length slot written here as 0 is filled by GetBuffer.
      int flags = iszip ? 2 : 0;
      this.Write((short) 0);
      this.Write(flags);
      this.Write((long) 0);
      this.Write(seq);
      this.Write(this.mCmdid);
      this.Write(this.mModuleid);
    }

    public JSONObject BeginReadJson(int num = 1)
    {
      // Assumes the 4-byte length has already been read, so readPos is the frame start and the
      // offsets below are relative to it.
      int readPos = this.ReadPos - 4;
      if (num != 0)
        this.ReadPos += 2;
      int flags = this.ReadInt32();
      long reserved = this.ReadInt64();
      this.mSeq = this.ReadInt32();
      this.mCmdid = this.ReadInt32();
      this.mModuleid = this.ReadByte();
      int length = this.mWritePos - this.mReadPos;
      // The body is decrypted in place num times. With num 0 there is no checksum-slot skip, no
      // decryption and no CRC check.
      for (int index = 0; index < num; ++index)
        Encrypt.Tea16.decrypt(this.Buffer, this.ReadPos, length, NetPassword.receive_pass);
      if (num != 0)
      {
        byte[] data = new byte[2];
        ushort sum = ushort.MaxValue;
        // CRC16 is chained from 0xFFFF over the module byte at offset 26, then the cmd at offsets
        // 22 to 25, then the body. The result is compared with the bytes at offsets 4 and 5.
        ushort crcSum = CRC16.Calc(this.Buffer, readPos + 26, 1, sum);
        ushort headerCrcSum = CRC16.Calc(this.Buffer, readPos + 22, 4, crcSum);
        CRC16.Calc(this.Buffer, this.ReadPos, length, data, 0, headerCrcSum);
        if (data[0] != this.Buffer[readPos + 4] || data[1] != this.Buffer[readPos + 4 + 1])
          Logger.LogError("crc 效验码失败!", new object[0]);
      }
      JSONObject result = null;
      lock (buf)
      {
        int charCount = 0;
        if ((flags & 2) == 2)
        {
          buf.stream.Reset();
          ZipCompress.decompress_stream(this.mBuffer, this.mReadPos, length, buf.stream);
          if (buf.stream.WritePos > buf.chars.Length)
            buf.chars = new char[buf.stream.WritePos];
          charCount = System.Text.Encoding.UTF8.GetChars(buf.stream.Buffer, 0, buf.stream.WritePos, buf.chars, 0);
        }
        else
        {
          if (length > buf.chars.Length)
            buf.chars = new char[length];
          charCount = System.Text.Encoding.UTF8.GetChars(this.mBuffer, this.mReadPos, length, buf.chars, 0);
        }
        // Text of 4 chars or fewer, and text that fails to parse, yields an empty JSONObject.
        if (charCount <= 4)
        {
          result = new JSONObject();
        }
        else
        {
          try
          {
            result = new JSONObject(buf.chars, 0, charCount);
          }
          catch (Exception ex)
          {
            Logger.LogException(ex);
            Logger.LogError("text:" + new string(buf.chars, 0, charCount), new object[0]);
            result = new JSONObject();
          }
        }
      }
      return result;
    }

    public void Write(Packet packet, System.Text.StringBuilder sb)
    {
      JSONObject jsonObj = packet.jsonObj;
      sb.Length = 0;
      string s;
      if (jsonObj == null)
      {
        s = "{}";
      }
      else
      {
        jsonObj.GetText(sb);
        s = sb.ToString();
      }
      // Zipping is decided by char count: a 150-char text is compressed and flagged, while a
      // 60-char text is copied as is.
      bool isZip = s.Length > 100;
      this.Reset(packet.cmdid, packet.module, packet.seq, isZip);
      int byteCount = 0;
      lock (buf)
      {
        buf.stream.Reset();
        byteCount = System.Text.Encoding.UTF8.GetByteCount(s);
        buf.stream.ensureCapacity(byteCount);
        System.Text.Encoding.UTF8.GetBytes(s, 0, s.Length, buf.stream.Buffer, 0);
        if (!isZip)
          this.Write(buf.stream.Buffer, 0, byteCount);
        else
          byteCount = ZipCompress.compress(buf.stream.Buffer, 0, byteCount, this);
      }
    }

    public byte[] GetBuffer()
    {
      // Writes the whole frame length, header included, into the first 4 bytes and restores the
      // write position. For example, a 27-byte header plus a 10-byte body stores 37. The returned
      // array can be longer than the frame.
      int mWritePos = this.mWritePos;
      this.mWritePos = 0;
      this.Write(mWritePos);
      this.mWritePos = mWritePos;
      return this.mBuffer;
    }

    /// <summary>
    /// Scratch buffers start at 4096 and only grow.
    /// </summary>
    private class Buf
    {
      public char[] chars = new char[4096];
      public BitStream stream = new BitStream(4096);

      public Buf()
      {
      }
    }
  }
}
