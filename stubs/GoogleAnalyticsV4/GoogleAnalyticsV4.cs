// Stand-in for the Google Analytics plug-in (GoogleAnalyticsV4): the analytics service is not
// rebuilt; the scene's analytics object prints each event.
using System;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public static GoogleAnalyticsV4 instance;

    void Awake()
    {
        instance = this;
    }

    public static GoogleAnalyticsV4 getInstance() => instance;

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value) =>
        Console.WriteLine($"[analytics] {eventCategory}: {eventAction}");
}
