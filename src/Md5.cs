/*
 * Computes file sizes and lowercase hexadecimal MD5 strings for files and text. GetFileMd5 and
 * MD5Encode each hash raw bytes, then hand the digest to ToMd5 for formatting.
 */
using System.IO;
using System.Text;
using System.Security.Cryptography;

public class Md5
{
    /// <summary>
    /// Created on the first GetFileMd5 call and reused by later calls; MD5Encode uses its own local
    /// instance instead.
    /// </summary>
    private static MD5 MD5 = null;

    /// <summary>
    /// 获取文件大小
    /// </summary>
    public static int GetFileSize(string file)
    {
        // A missing file reports size zero rather than throwing.
        if (!File.Exists(file)) return 0;

        var stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read);
        int size = (int)stream.Length;
        stream.Close();
        return size;
    }

    /// <summary>
    /// 获取文件MD5
    /// </summary>
    public static string GetFileMd5(string file)
    {
        if (!File.Exists(file)) return null;
        if (MD5 == null) MD5 = System.Security.Cryptography.MD5.Create();

        FileStream fileStream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read);
        byte[] md5 = MD5.ComputeHash(fileStream);
        fileStream.Close();
        return ToMd5(md5);
    }

    private static string ToMd5(byte[] md5)
    {
        string str = string.Empty;

        for (int i = 0; i < md5.Length; i++)
        {
            // "x2" writes each byte as two lowercase hex digits, so a 16-byte digest becomes 32
            // characters; byte 10 gives "0a".
            str += md5[i].ToString("x2");
        }

        return str;
    }

    public static string MD5Encode(string encodeTxt)
    {
        // Null or empty input returns an empty string, not the hash of zero bytes.
        if (string.IsNullOrEmpty(encodeTxt)) return string.Empty;

        MD5 MD5 = System.Security.Cryptography.MD5.Create();
        // Bytes come from the platform default encoding, so non-ASCII text can hash differently
        // across platforms.
        byte[] from = Encoding.Default.GetBytes(encodeTxt);
        byte[] to = MD5.ComputeHash(from);

        MD5.Clear();
        MD5 = null;
        return ToMd5(to);
    }

}
