// The game clock: real time from the device (the UnbiasedTime plug-in), server time once the server has told it.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class SVTime
{
    public const int SECONDS_PER_DAY = 86400;

    public static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    // Seconds the server clock is ahead of the device clock; known once setServerTime was called.
    private static long _serverOffset;
    private static bool _serverTimeSet;

    // Per-feature offsets (seconds) added to the clock, e.g. to move a feature's day forward.
    public static Dictionary<string, long> FeatureOffsets = new Dictionary<string, long>();

    public static bool HasServerTime
    {
        get { return _serverTimeSet; }
    }

    public static long CurrentUnix()
    {
        return (long)(UnbiasedTime.Instance.Now().ToUniversalTime() - Epoch).TotalSeconds;
    }

    public static long ServerTimeUnix()
    {
        return CurrentUnix() + _serverOffset;
    }

    // The server sends its clock in seconds or milliseconds since 1970.
    public static void setServerTime(long serverTime)
    {
        if (serverTime > 100000000000L)
        {
            serverTime /= 1000;
        }
        _serverOffset = serverTime - CurrentUnix();
        _serverTimeSet = true;
    }

    public static DateTime getServerTime()
    {
        return UnixTimeStampToDateTime(ServerTimeUnix());
    }

    public static DateTime getLocalTime()
    {
        return DateTime.Now;
    }

    // Unix seconds of a local "yyyy-MM-dd HH:mm:ss" (or any parsable) time; 0 when it cannot be read.
    public static long getTimestamp(string localTime)
    {
        DateTime time;
        if (string.IsNullOrEmpty(localTime) || !DateTime.TryParse(localTime, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out time))
        {
            return 0;
        }
        return (long)(time.ToUniversalTime() - Epoch).TotalSeconds;
    }

    public static long CurrentUnixWithFeatureOffset(string feature)
    {
        long offset;
        FeatureOffsets.TryGetValue(feature ?? string.Empty, out offset);
        return CurrentUnix() + offset;
    }

    public static float SecondsUntil(long unixTime, bool useServerTime = false)
    {
        return unixTime - (useServerTime ? ServerTimeUnix() : CurrentUnix());
    }

    public static float SecondsUntilWithFeatureOffset(string feature, long unixTime)
    {
        return unixTime - CurrentUnixWithFeatureOffset(feature);
    }

    // Seconds left until the next local midnight of the feature's day.
    public static float SecondsUntilTomorrow(string feature)
    {
        DateTime now = UnixTimeStampToDateTime(CurrentUnixWithFeatureOffset(feature));
        return (float)(now.Date.AddDays(1) - now).TotalSeconds;
    }

    public static DateTime UnixTimeStampToDateTime(long unixTime)
    {
        return Epoch.AddSeconds(unixTime).ToLocalTime();
    }

    public static DateTime ToLocalDateTime(long unixTime)
    {
        return UnixTimeStampToDateTime(unixTime);
    }

    // Facebook times look like "2014-05-21T18:20:30+0000".
    public static long FromFacebookTime(string facebookTime)
    {
        DateTimeOffset time;
        string text = facebookTime ?? string.Empty;
        if (text.Length > 5 && (text[text.Length - 5] == '+' || text[text.Length - 5] == '-'))
        {
            text = text.Insert(text.Length - 2, ":");
        }
        if (!DateTimeOffset.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out time))
        {
            return 0;
        }
        return time.ToUnixTimeSeconds();
    }

    // "HH:mm:ss" (hours may pass 24).
    public static string SecondsAsFormattedNormal(int seconds)
    {
        if (seconds < 0)
        {
            seconds = 0;
        }
        return string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
    }

    // Largest units first, at most maxUnits of them; mode lists the units allowed (d, h, m, s).
    public static string SecondsAsFormattedString(int seconds, int maxUnits = int.MaxValue, string mode = "dhms%")
    {
        return Format(seconds, maxUnits, mode, new string[] { "d", "h", "m", "s" }, " ");
    }

    public static string SecondsAsFormattedStringNew(int seconds, SystemLanguage language)
    {
        bool chinese = language == SystemLanguage.Chinese || language == SystemLanguage.ChineseSimplified || language == SystemLanguage.ChineseTraditional;
        return chinese ? Format(seconds, 2, "dhms%", new string[] { "天", "小时", "分钟", "秒" }, string.Empty)
                       : Format(seconds, 2, "dhms%", new string[] { "d", "h", "m", "s" }, " ");
    }

    private static string Format(int seconds, int maxUnits, string mode, string[] names, string separator)
    {
        if (seconds < 0)
        {
            seconds = 0;
        }
        if (string.IsNullOrEmpty(mode))
        {
            mode = "dhms";
        }
        char[] units = { 'd', 'h', 'm', 's' };
        int[] sizes = { SECONDS_PER_DAY, 3600, 60, 1 };
        List<string> parts = new List<string>();
        int rest = seconds;
        int smallest = -1;
        for (int i = 0; i < units.Length; i++)
        {
            if (mode.IndexOf(units[i]) >= 0)
            {
                smallest = i;
            }
        }
        for (int i = 0; i < units.Length && parts.Count < maxUnits; i++)
        {
            if (mode.IndexOf(units[i]) < 0)
            {
                continue;
            }
            int value = rest / sizes[i];
            rest -= value * sizes[i];
            if (value > 0 || (parts.Count == 0 && i == smallest))
            {
                parts.Add(value + names[i]);
            }
            else if (parts.Count > 0)
            {
                break;
            }
        }
        return string.Join(separator, parts.ToArray());
    }
}
