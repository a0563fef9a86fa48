/// <summary>
/// Static front for analytics: each event goes to the GoogleAnalyticsV4 instance.
/// </summary>
public class AnalManager
{
    public static void LogEvent(string category, string action)
    {
        LogEvent(category, action, string.Empty);
    }

    public static void LogEvent(string category, string action, string label)
    {
        GoogleAnalyticsV4.instance.LogEvent(category, action, label, 0);
    }
}
