/*
 * Exposes device, platform, network and install facts as static properties. Each one is computed
 * from Unity's SystemInfo, Screen, Application, Network or PlayerPrefs at the moment it is read,
 * except for the fixed values and a server name that callers set. Only IsFirstTime writes state,
 * so reading it more than once gives different answers.
 */
using System;
using UnityEngine;

public class SysLogInfo {
    public static string device_model
    {
        get
        {
            string device = SystemInfo.deviceModel;
            // Commas become underscores, so a model reported as "A,B" reads "A_B".
            return device.Replace(",", "_");
        }
    }
    
    public static string os_name
    {
        get
        {
            return "android";
        }
    }
    
    public static string os_ver
    {
        get
        {
            string version = SystemInfo.operatingSystem;
            if (string.IsNullOrEmpty(version))
            {
                return string.Empty;
            }
            // The result is the last space-separated word when the string has two or three words,
            // so "Android OS 9" yields "9". One word, or four and more, yields an empty string.
            string[] strs = version.Split (' ');
            if(strs.Length == 0)
            {
                return string.Empty;
            }
            else if(strs.Length == 1)
            {
                return string.Empty;
            }
            else if(strs.Length == 2)
            {
                return strs[1];
            }
            else if(strs.Length == 3)
            {
                return strs[2];
            }
            return string.Empty;
        }
    }
    
    public static int nation
    {
        get { return 86; }
    }
    
    public static string app_channel
    {
        get { return "zenvalor"; }
    }
    
    public static string app_ver
    {
        get 
        {
            return LoginManager.GetVersion().ToString();
        }
    }
    
    public static int device_width
    {
        get { return Screen.width; }
    }
    
    public static int device_height
    {
        get { return Screen.height; }
    }
    
    public static string network
    {
        get {
            NetworkReachability reach = Application.internetReachability;
            string netWork = string.Empty;
            // Any reachability value not matched here leaves the empty string as the result.
            switch(reach)
            {
            case NetworkReachability.ReachableViaLocalAreaNetwork:
                netWork = "WIFI";
                break;
            case NetworkReachability.ReachableViaCarrierDataNetwork:
                netWork = "WWAN";
                break;
            case NetworkReachability.NotReachable:
                netWork = "NONETWORK";
                break;
            }
            return netWork;
        }
    }
    
    public static string isp
    {
        get { return string.Empty; }
    }
    
    /// <summary>
    /// Backing store for server. It is null until a caller sets it.
    /// </summary>
    static string mServer;
    public static string server
    {
        get
        { 
            return mServer; 
        }
        set
        { 
            mServer = value; 
        }
    }
    
    public static string ip
    {
        get { return Network.player.ipAddress; }
    }
    
    public static string ipv6
    {
        get { return Network.player.externalIP; }
    }
    
    public static string udid
    {
        get { return SystemInfo.deviceUniqueIdentifier; }
    }
    
    public static string mac_addr
    {
        get { return string.Empty; }
    }

    public static int ToTimestamp(DateTime time)
    {
        // This is seconds since the Unix epoch, measured in UTC and truncated to int. A time ten
        // seconds past the epoch gives 10.
        return (int)(time.ToUniversalTime() - new DateTime(1970,1,1)).TotalSeconds;
    }

    public static bool IsFirstTime
    {
        get
        {
            // GetInt returns 0 when the key is absent. The first read on a fresh store therefore
            // reports true and saves 1, and every later read reports false.
            int hasInstalled = PlayerPrefs.GetInt("HasInstalled");
            if (hasInstalled == 0)
            {
                PlayerPrefs.SetInt("HasInstalled",1);
            }
            bool ret = hasInstalled == 0 ? true : false;
            return ret;
        }
    }
}
