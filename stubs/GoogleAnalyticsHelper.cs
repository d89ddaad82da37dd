// Stand-in for the Google Analytics plug-in: it keeps what it is given; nothing leaves the machine.
using System.Collections.Generic;

public static class GoogleAnalyticsHelper
{
    public static string trackingId;
    public static string url;

    /// <summary>
    /// Each logged event as "title appName category action value".
    /// </summary>
    public static readonly List<string> events = new List<string>();

    public static void Settings(string trackingId, string url)
    {
        GoogleAnalyticsHelper.trackingId = trackingId;
        GoogleAnalyticsHelper.url = url;
    }

    public static void LogEvent(string title, string appName, string category, string action, int value)
    {
        events.Add(string.Join(" ", title, appName, category, action, value));
    }
}
