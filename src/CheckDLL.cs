/*
 * Computes the lowercase hexadecimal MD5 digest of a managed assembly, looked up by file name in
 * the folder where the running Unity platform keeps script assemblies. GetByte reads the raw
 * bytes, and GetMd5 hashes them or returns an empty string when no bytes were read.
 */
using System.Security.Cryptography;
using System.IO;
using System.Text;

using UnityEngine;

public class CheckDll
{
    #region 取得文件byte
    private byte[] GetByte(string fileName)
    {
        string dllPath = string.Empty;
        string dllFile = string.Empty;
        // On platforms other than the four listed the path stays empty, File.Exists fails and null
        // is returned.
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            dllPath = Directory.GetCurrentDirectory() + "/Library/ScriptAssemblies/";
            dllFile = dllPath + fileName;
        }
        else if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            dllPath = Application.dataPath + "/Managed/";
            dllFile = dllPath + fileName;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            dllPath = Application.dataPath + "/Raw/";
            dllFile = dllPath + fileName;
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            dllPath = "jar:file://" + Application.dataPath + "!/assets/bin/Data/Managed/";
            dllFile = dllPath + fileName;

            // On Android the assemblies sit inside the package, so they are fetched through a jar
            // URL with WWW, blocking in a busy loop until the download completes.
            WWW www = new WWW(dllFile);
            while (!www.isDone) { }
            return www.bytes;
        }

        if (!File.Exists(dllFile))
        {
            Debuger.LogError("找不到文件 " + dllFile);
            return null;
        }

        Stream stream = new FileStream(dllFile, FileMode.Open, FileAccess.Read, FileShare.Read);
        int size = (int)stream.Length;
        byte[] data = new byte[size];
        int br = stream.Read(data, 0, size);
        stream.Close();
        return data;
    }
    #endregion

    public string GetMd5(string file)
    {
        byte[] data = GetByte(file);
        if (data == null) return string.Empty;

        MD5 md5 = MD5.Create();
        byte[] x = md5.ComputeHash(data);
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < x.Length; i++)
        {
            // "x2" gives two lowercase hex digits per byte, so the 16-byte digest becomes a
            // 32-character string.
            builder.Append(x[i].ToString("x2"));
        }
        md5.Clear();
        return builder.ToString();
    }
}
