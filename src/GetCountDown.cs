/*
 * Formats the time left until a server-clock deadline, taking the span as the target minus
 * ServerTimeSynch.GetServerTime(). The long overload converts Java ticks first and yields
 * hh:mm:ss. The DateTime overload yields a localized day/hour/minute/second string. Both return
 * all zeros once the deadline is reached or past.
 */
using System;
using Csv;
using UnityEngine;
public class GetCountDown
{
    /// <summary>
    /// time is in Java epoch ticks. The text is hh:mm:ss, with hours counted in total so that
    /// spans of one day or more keep the same layout.
    /// </summary>
    public static string GetTime(long time)
    {
        DateTime nexTime = UIHelper.JavaTicks2DateTime(time);
        TimeSpan timeSpan = nexTime - ServerTimeSynch.GetServerTime();

        if (timeSpan.Ticks > 0)
        {
            // Example: 1 day 2 h 3 min 4 s left gives "26:03:04". A positive span under one second
            // also gives "00:00:00", which UITimeCountDown treats as expiry.
            return string.Format("{0:00}:{1:00}:{2:00}", (int)timeSpan.TotalHours, timeSpan.Minutes, timeSpan.Seconds);
        }
        else
        {
            return "00:00:00";
        }
    }
    public static string GetTime(DateTime time)
    {
        TimeSpan timeSpan = time - ServerTimeSynch.GetServerTime();
        if (timeSpan.Ticks > 0)
        {
            // Example: 1 day 2 h 3 min 4 s gives 1天02时03分04秒; only the day count is left unpadded.
            if (timeSpan.Days > 0)
            {
                string day = timeSpan.Days + "";
                string hour = timeSpan.Hours.ToString().PadLeft(2, '0');
                string minutes = timeSpan.Minutes.ToString().PadLeft(2, '0');
                string second = timeSpan.Seconds.ToString().PadLeft(2, '0');

                string timeText = StrUtil.GetStr("{0}天{1}时{2}分{3}秒", day, hour, minutes, second);

                return timeText;
            }
            else
            {
                string hour = timeSpan.Hours.ToString().PadLeft(2, '0');
                string minutes = timeSpan.Minutes.ToString().PadLeft(2, '0');
                string second = timeSpan.Seconds.ToString().PadLeft(2, '0');

                string timeText = StrUtil.GetStr("{0}时{1}分{2}秒", hour, minutes, second);
                return timeText;
            }
        }
        else
        {
            return StrUtil.GetStr("00时00分00秒");
        }
    }
}
