// Stand-in for the game's servers: the servers' clock, which the client keeps its time by (time
// sync, 1 of module 1) and the guild war's weekly battle follows. It is the machine's clock, unless
// the setting GAME_SERVER_CLOCK (a local time, 13:00, or date and time, 2026-06-06T19:59:20) says
// where it stands when the servers start; from there it runs.
using System;
using System.Globalization;

namespace GameServer
{
    public static class Clock
    {
        static TimeSpan sOffset;

        public static void Start()
        {
            string setting = Environment.GetEnvironmentVariable("GAME_SERVER_CLOCK");
            sOffset = string.IsNullOrEmpty(setting) ? TimeSpan.Zero : DateTime.Parse(setting, CultureInfo.InvariantCulture) - DateTime.Now;
        }

        /// <summary>
        /// The servers' local time.
        /// </summary>
        public static DateTime Now
        {
            get { return DateTime.Now + sOffset; }
        }

        /// <summary>
        /// The servers' time in Java milliseconds (since 1970, UTC).
        /// </summary>
        public static long Millis(DateTime local)
        {
            return new DateTimeOffset(local).ToUnixTimeMilliseconds();
        }
    }
}
