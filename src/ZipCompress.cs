using System.IO;
using System.IO.Compression;

/// <summary>
/// zlib compression of the packet bodies that Message marks with flag bit 2.
/// </summary>
public static class ZipCompress
{
    /// <summary>
    /// Appends the compressed bytes to dst and returns their count.
    /// </summary>
    public static int compress(byte[] src, int offset, int len, NetCore.BitStream dst)
    {
        var output = new MemoryStream();
        using (var zip = new ZLibStream(output, CompressionLevel.Fastest, true))
            zip.Write(src, offset, len);
        int count = (int)output.Length;
        dst.Write(output.GetBuffer(), 0, count);
        return count;
    }

    /// <summary>
    /// Appends the decompressed bytes to dst.
    /// </summary>
    public static void decompress_stream(byte[] src, int offset, int len, NetCore.BitStream dst)
    {
        var chunk = new byte[4096];
        using (var zip = new ZLibStream(new MemoryStream(src, offset, len), CompressionMode.Decompress))
        {
            int n;
            while ((n = zip.Read(chunk, 0, chunk.Length)) > 0)
                dst.Write(chunk, 0, n);
        }
    }
}
