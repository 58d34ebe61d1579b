// Stand-in for the Unity engine: SystemInfo, facts of the device. The device id comes from the setting
// UNITY_DEVICE_ID (default: one made from this machine's name, the same on every run).
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class SystemInfo
    {
        static string s_DeviceId;

        public static string deviceUniqueIdentifier
        {
            get
            {
                if (s_DeviceId == null)
                {
                    string env = Environment.GetEnvironmentVariable("UNITY_DEVICE_ID");
                    if (!string.IsNullOrEmpty(env)) s_DeviceId = env;
                    else
                    {
                        byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName));
                        s_DeviceId = Convert.ToHexString(hash).ToLowerInvariant();
                    }
                }
                return s_DeviceId;
            }
        }

        public static string deviceModel { get { return "PC"; } }

        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
    }
}
