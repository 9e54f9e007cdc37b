/*
 * Formats second counts as clock text or day-hour-minute text, and converts between Unix seconds
 * and local DateTime values.
 */
using System;

public class TimeHelper
{
    public static string GetString(int second)
    {
        // Hours are not wrapped at 24, so 90061 gives 25:01:01.
        return string.Format("{0:00}:{1:00}:{2:00}", second / 3600, second % 3600 / 60, second % 3600 % 60);
    }

    /// <summary>
    /// Splits into days, hours, minutes and seconds, so 90061 gives 1天1時1分1秒.
    /// </summary>
    public static string GetStringToChinese(int second)
    {
        string str = (second / 86400).ToString() + "天" + (second % 86400 / 3600).ToString() + "時" + (second % 86400 % 3600 / 60).ToString() + "分" + (second % 86400 % 3600 % 60).ToString() + "秒";
        return str;
    }

    public static DateTime GetTime(long time)
    {
        // The epoch midnight value has Unspecified kind, which ToLocalTime treats as UTC, so the
        // result is expressed in local time.
        DateTime dateStart = new DateTime(1970, 1, 1).ToLocalTime();
        return dateStart.AddSeconds(time);
    }

    public static long ConvertDateTimeInt(DateTime dateTime)
    {
        DateTime dateStart = new DateTime(1970, 1, 1).ToLocalTime();
        TimeSpan toNow = dateTime.Subtract(dateStart);
        // Fractions of a second are truncated by the cast.
        return (long)toNow.TotalSeconds;
    }

    /// <summary>
    /// Uses the same split as GetStringToChinese with the seconds dropped, not rounded.
    /// </summary>
    public static string GetStringToChineseNoSecond(int second)
    {
        string str = (second / 86400).ToString() + "天" + (second % 86400 / 3600).ToString() + "時" + (second % 86400 % 3600 / 60).ToString() + "分";
        return str;
    }
}
