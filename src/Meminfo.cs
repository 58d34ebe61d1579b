/*
 * Reads total and free memory from /proc/meminfo and exposes them as byte counts. Each static
 * property calls getMemInfo before returning its cached field, so the values refresh on every
 * access. Where the file does not exist, the fields keep their last values, or zero if they were
 * never read.
 */
using UnityEngine;
using System.IO;
public class Meminfo
{
    public static ulong memtotal_;
    public static ulong memfree_;
    public static ulong memused_;
    public static ulong memtotal
    {
        get { getMemInfo(); return memtotal_; }
    }
    public static ulong memfree
    {
        get { getMemInfo(); return memfree_; }
    }
    public static ulong memused
    {
        get { getMemInfo(); return memused_; }
    }

    public static string text
    {
        get {
            getMemInfo();
            return string.Format("Memroy:{0}/{1}", PackTool.Util.ToMb(memtotal_), PackTool.Util.ToMb(memfree_));
        }
    }
    /// <summary>
    /// 获取内存某一行的数值
    /// </summary>
    public static long GetValue(string v)
    {
        if (string.IsNullOrEmpty(v))
        {
            return 0;
        }

        long GetValue = 0;
        bool isBegin = false;
        // Skips text until the first digit 1-9, then takes digits until the first non-digit; e.g.
        // "MemTotal:  2048 kB" gives 2048, and a line whose only number is 0 gives 0.
        for (int i = 0; i < v.Length; i++)
        {
            if (!isBegin)
            {
                if (v[i] >= '1' && v[i] <= '9')
                {
                    isBegin = true;
                    GetValue = v[i] - '0';
                }
            }
            else
            {
                if (v[i] >= '0' && v[i] <= '9')
                {
                    GetValue = GetValue * 10 + (long)(v[i] - '0');
                }
                else
                {
                    break;
                }
            }
        }
        return GetValue;
    }
    /// <summary>
    /// 从 /proc/meminfo 读取内存总量和空闲量（字节），文件不存在时返回 false
    /// </summary>
    public static bool getMemInfo()
    {
        if (!File.Exists("/proc/meminfo"))
        {
            return false;
        }
        var strArr = File.ReadAllLines("/proc/meminfo");
        // Takes the first two lines as total and free, and multiplies by 1024 because the file
        // reports kB.
        memtotal_ = (ulong)(GetValue(strArr[0]) * 1024);
        memfree_ = (ulong)(GetValue(strArr[1]) * 1024);
        return true;
    }
}
