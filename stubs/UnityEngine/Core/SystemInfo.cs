// Stand-in for UnityEngine.SystemInfo (engine host).
using System;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceName { get { return Environment.MachineName; } }
        public static string deviceModel { get { return "StandIn PC"; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
    }
}
