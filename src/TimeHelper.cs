using System;

public static class TimeHelper
{
    static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// Local time of a Unix timestamp in seconds.
    /// </summary>
    public static DateTime FromUnixTime(long seconds)
    {
        return Epoch.AddSeconds(seconds).ToLocalTime();
    }

    public static long ToUnixTime(DateTime time)
    {
        return (long)(time.ToUniversalTime() - Epoch).TotalSeconds;
    }

    /// <summary>
    /// The two largest units: "2d 3h", "1h 30m", "5m 10s", "45s".
    /// </summary>
    public static string CustomShortFormat(TimeSpan span)
    {
        if (span.Days > 0)
            return span.Hours > 0 ? string.Format("{0}d {1}h", span.Days, span.Hours) : string.Format("{0}d", span.Days);
        if (span.Hours > 0)
            return span.Minutes > 0 ? string.Format("{0}h {1}m", span.Hours, span.Minutes) : string.Format("{0}h", span.Hours);
        if (span.Minutes > 0)
            return span.Seconds > 0 ? string.Format("{0}m {1}s", span.Minutes, span.Seconds) : string.Format("{0}m", span.Minutes);
        return string.Format("{0}s", span.Seconds);
    }

    /// <summary>
    /// "hh:mm:ss" with the seconds rounded up: 4.2 s left shows "00:00:05". Negative spans show 0.
    /// </summary>
    public static string CeilingFormat(TimeSpan span)
    {
        long seconds = Math.Max(0L, (long)Math.Ceiling(span.TotalSeconds));
        return string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
    }

    /// <summary>
    /// The latest moment not after now that lies a whole number of seconds before end, so a
    /// once-a-second countdown ticks when the remaining time crosses whole seconds.
    /// </summary>
    public static DateTime FloorAlign(DateTime now, DateTime end)
    {
        return end.AddSeconds(-Math.Ceiling((end - now).TotalSeconds));
    }
}
