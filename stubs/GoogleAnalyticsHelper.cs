// Stand-in for the Google Analytics plug-in: it writes each logged event as the engine's output
// line "analytics TITLE APP CATEGORY ACTION VALUE"; nothing leaves the machine.
using UnityEngine;

public static class GoogleAnalyticsHelper
{
    public static string trackingId;
    public static string url;

    public static void Settings(string trackingId, string url)
    {
        GoogleAnalyticsHelper.trackingId = trackingId;
        GoogleAnalyticsHelper.url = url;
    }

    public static void LogEvent(string title, string appName, string category, string action, int value)
    {
        Engine.output(string.Join(" ", "analytics", title, appName, category, action, value));
    }
}
