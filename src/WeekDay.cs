/*
 * Finds a given weekday and time within the week of a date, counting Monday as 1 and Sunday as 7.
 */
using CE;
using UnityEngine;
using System;

public class WeekDay
{
  static int GetDay(DayOfWeek week)
  {
    if (week == DayOfWeek.Sunday)
    {
      return 7;
    }
    return (int)week;
  }

  public static DateTime GetWeekTimer(DateTime now, int day, int hours, int minute, int seconds)
  {
    DateTime t = new DateTime(now.Year, now.Month, now.Day, hours, minute, seconds);
    int weekday = GetDay(now.DayOfWeek);
    if (day != weekday)
    {
      // For example, now Wednesday (3) with day 1 gives Monday, two days earlier.
      t = t.AddDays(day - weekday);
    }
    return t;
  }
}
