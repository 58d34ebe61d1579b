/// <summary>
/// CRC-16/CCITT (polynomial 0x1021, most significant bit first); the caller gives the start value
/// (0xFFFF for a packet) and may chain calls by passing the last result on.
/// </summary>
public static class CRC16
{
    static readonly ushort[] table = MakeTable();

    static ushort[] MakeTable()
    {
        var t = new ushort[256];
        for (int i = 0; i < 256; i++)
        {
            ushort crc = (ushort)(i << 8);
            for (int bit = 0; bit < 8; bit++)
                crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
            t[i] = crc;
        }
        return t;
    }

    public static ushort Calc(byte[] buf, int offset, int len, ushort crc)
    {
        for (int i = offset; i < offset + len; i++)
            crc = (ushort)((crc << 8) ^ table[((crc >> 8) ^ buf[i]) & 0xFF]);
        return crc;
    }

    /// <summary>
    /// As Calc, and stores the result in dst[dstOffset] (high byte) and dst[dstOffset + 1].
    /// </summary>
    public static ushort Calc(byte[] buf, int offset, int len, byte[] dst, int dstOffset, ushort crc)
    {
        crc = Calc(buf, offset, len, crc);
        dst[dstOffset] = (byte)(crc >> 8);
        dst[dstOffset + 1] = (byte)crc;
        return crc;
    }
}
