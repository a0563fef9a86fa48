// Stand-in for the Google Analytics V4 plug-in: prints what it would send.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public static GoogleAnalyticsV4 instance;

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void StartSession()
    {
        Engine.Print("analytics: session started");
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Engine.Print("analytics: " + eventCategory + " / " + eventAction + (eventLabel.Length > 0 ? " / " + eventLabel : ""));
    }
}
