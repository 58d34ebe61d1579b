/*
 * Reads a JSON text file and fills two static uint arrays from its send_pass and receive_pass
 * arrays of hexadecimal strings. Init must run before the arrays are read. If the file can't be
 * loaded, it logs and leaves the arrays as they were.
 */
using UnityEngine;
using System.Text;

public class NetPassword  
{
    public static uint[] send_pass = null;
    public static uint[] receive_pass;

    private static uint[] To(int[] d)
    {
        uint[] arr = new uint[d.Length];
        for (int i = 0; i < d.Length; ++i)
        {
            arr[i] = (uint)d[i];
        }
        return arr;
    }

    public static void Init()
    {
        var stream = PackTool.TextLoad.GetText("Data/Config/NetPassword.txt"); ;
        if(stream == null)
        {
            Debuger.ErrorLog ("NetPassword.Init stream == null");
            return;
        }
        byte[] bytes = new byte[stream.Length];
        stream.Read (bytes, 0, bytes.Length);
        string xml = Encoding.UTF8.GetString (bytes);
        var jsonObj = new JSONObject (xml);
        send_pass = To (jsonObj.getJSONArray ("send_pass"));
        receive_pass = To (jsonObj.getJSONArray ("receive_pass"));
    }

    private static uint[] To(JSONArray array)
    {
        uint[] datas = new uint[array.length()];
        for (int i = 0; i < datas.Length; ++i)
        {
            // Each string is parsed in base 16, so "1F" becomes 31. Text that isn't hex, or
            // doesn't fit in 32 bits, throws.
            datas[i] = System.Convert.ToUInt32(array.getString(i), 16); 
        }
        return datas;
    }
}
