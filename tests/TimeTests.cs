// TimeUtility's conversions and AppMain's parsing of the server's Date header.
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The Sunday constant is even, which decides the rounding case checked below.
/// </summary>
public class TimeTests
{
    const long Sunday = 1797156000; // Sun, 13 Dec 2026 10:00:00 GMT

    /// <summary>
    /// Unix seconds as local time, the form ConvertToDateTime returns in the machine's zone.
    /// </summary>
    static DateTime Local(long seconds) { return DateTimeOffset.FromUnixTimeSeconds(seconds).LocalDateTime; }

    [Fact]
    public void TimestampsConvertBySecondsOrMillisecondsAndBack()
    {
        TestScene.New();
        Assert.Equal(Local(Sunday), TimeUtility.ConvertToDateTime(Sunday.ToString()));
        // Thirteen digits are read as milliseconds: the seconds plus 250 ms.
        Assert.Equal(Local(Sunday).AddMilliseconds(250), TimeUtility.ConvertToDateTime(Sunday + "250"));
        // Nine or eleven digits give DateTime.MinValue. Text that isn't a number throws instead.
        Assert.Equal(DateTime.MinValue, TimeUtility.ConvertToDateTime("123456789"));
        Assert.Equal(DateTime.MinValue, TimeUtility.ConvertToDateTime("17971560001"));
        Assert.Throws<FormatException>(() => TimeUtility.ConvertToDateTime("13-12-2026"));

        // The default unit is milliseconds ("000" appended), and 1 gives seconds. 2.5 s rounds to
        // +2 because Sunday + 2 is even.
        Assert.Equal(Sunday + "000", TimeUtility.ConvertTimestamp(Local(Sunday)));
        Assert.Equal(Sunday.ToString(), TimeUtility.ConvertTimestamp(Local(Sunday), 1));
        // Halves round to even.
        Assert.Equal((Sunday + 2).ToString(), TimeUtility.ConvertTimestamp(Local(Sunday).AddSeconds(2.5), 1));
        // Unit 2 gives "0".
        Assert.Equal("0", TimeUtility.ConvertTimestamp(Local(Sunday), 2));
    }

    [Fact]
    public void AppMainReadsTheDateHeaderAsSecondsAndGivesNetworkTime()
    {
        TestScene.New();
        var go = new GameObject("App");
        // The object is inactive before AddComponent, so AppMain's Awake and Start don't run
        // during the test.
        go.SetActive(false);
        var app = go.AddComponent<AppMain>();
        // Invokes a private instance method of AppMain by name with one string argument.
        Func<string, string, object> call = (name, arg) => typeof(AppMain).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(app, new[] { arg });
        // As NetworkTime does: the header parsed, written out locally, split and counted from 1970.
        Func<string, decimal> seconds = header =>
            (decimal)call("GetTimeSqite", ((DateTime)call("FormattingGMT", header)).ToString("yyyy/M/d H:m:s", CultureInfo.InvariantCulture));

        Assert.Equal(Sunday, seconds("Sun, 13 Dec 2026 10:00:00 GMT"));
        // 18:00 at +08:00 is the same instant as 10:00 GMT, so both headers give the same seconds.
        Assert.Equal(Sunday, seconds("Sun, 13 Dec 2026 18:00:00 +08:00"));
        // A header that can't be parsed gives DateTime.MinValue, not an exception.
        Assert.Equal(DateTime.MinValue, call("FormattingGMT", "no date here"));

        // Network time is held as Unix seconds in a double.
        app.mNetworkTime = (double)Sunday;
        // Eight hours (Beijing's offset) are taken off before the local conversion.
        Assert.Equal(Local(Sunday - 28800), app.GetNetworkTime());
    }
}
