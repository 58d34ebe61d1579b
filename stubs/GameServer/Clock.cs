// Stand-in for the game's servers: the servers' clock, which the time sync hands to the client. It
// is the machine's time unless the setting GAME_SERVER_CLOCK (a local time, "13:00", or a date and
// time, "2026-12-14 13:00") names the time it shows when the servers start; it runs on from there.
using System;
using System.Globalization;

namespace GameServer
{
    public static class Clock
    {
        static TimeSpan sOffset;

        internal static void Start()
        {
            string setting = Environment.GetEnvironmentVariable("GAME_SERVER_CLOCK");
            sOffset = string.IsNullOrEmpty(setting) ? TimeSpan.Zero : DateTime.Parse(setting, CultureInfo.InvariantCulture) - DateTime.Now;
        }

        /// <summary>
        /// The local time the clock shows.
        /// </summary>
        public static DateTime Now { get { return DateTime.Now + sOffset; } }

        /// <summary>
        /// The clock's time in milliseconds since 1970 (UTC), as the packets carry a time.
        /// </summary>
        public static long Millis { get { return new DateTimeOffset(Now).ToUnixTimeMilliseconds(); } }
    }
}
