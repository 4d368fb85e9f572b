/*
 * Converts Unix timestamp strings to DateTime and back, measuring from the Unix epoch shifted into
 * the local time zone.
 */
using System;

public class TimeUtility
{
    /// <summary>
    /// 时间戳转为C#格式时间
    /// </summary>
    /// <param name="timestamp">Unix时间戳格式,例“1601267843000”</param>
    /// <returns>C#格式时间</returns>
    public static DateTime ConvertToDateTime(string timestamp)
    {
        DateTime dateTimeStart = DateTime.MinValue;
        System.DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1)); // 当地时区
        // The unit is picked by length: 10 digits means seconds, 13 means milliseconds, as in
        // 1601267843000; any other length returns DateTime.MinValue.
        if (timestamp.Length == 10) // 秒
        {
            dateTimeStart = startTime.AddSeconds(double.Parse(timestamp));
        }
        else if (timestamp.Length == 13) // 毫秒
        {
            dateTimeStart = startTime.AddMilliseconds(double.Parse(timestamp));
        }
        return dateTimeStart;
    }

    /// <summary>
    /// 时间转时间戳
    /// </summary>
    /// <param name="time">时间</param>
    /// <param name="type">0：毫秒时间戳；1：秒时间戳</param>
    /// <returns></returns>
    public static string ConvertTimestamp(DateTime time, int type = 0)
    {
        double intResult = 0;
        System.DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1)); // 当地时区

        // Type 0 gives milliseconds and 1 gives seconds; any other value prints an error and
        // returns "0".
        if (type == 0)
        {
            intResult = (time - startTime).TotalMilliseconds;
        }
        else if (type == 1)
        {
            intResult = (time - startTime).TotalSeconds;
        }
        else
        {
            System.Console.WriteLine("参数错误!");
        }
        // Math.Round uses banker's rounding, so 1601267843.5 seconds becomes "1601267844" and 2.5
        // becomes "2".
        return Math.Round(intResult, 0).ToString();
    }
}
