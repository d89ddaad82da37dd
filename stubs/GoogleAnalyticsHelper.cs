// Stand-in for the Google Analytics plug-in: it writes each logged event as the engine's output
// line "analytics TITLE APP CATEGORY ACTION VALUE"; nothing leaves the machine.
using UnityEngine;

public static class GoogleAnalyticsHelper
{
    /// <summary>
    /// The tracking account; with nothing sent anywhere there is nothing to set.
    /// </summary>
    public static void Settings(string trackingId, string url)
    {
    }

    public static void LogEvent(string title, string appName, string category, string action, int value)
    {
        Engine.output(string.Join(" ", "analytics", title, appName, category, action, value));
    }
}
