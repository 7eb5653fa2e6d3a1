// A plain stand-in for Google Analytics (analytics, not rebuilt): screens and events are logged to the console and kept in a list.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public static GoogleAnalyticsV4 instance;

    [System.NonSerialized]
    public List<string> loggedHits = new List<string>();

    void Awake()
    {
        instance = this;
    }

    public void LogScreen(string title)
    {
        Log("screen " + title);
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Log("event " + eventCategory + "/" + eventAction + "/" + eventLabel + "/" + value);
    }

    void Log(string hit)
    {
        loggedHits.Add(hit);
        Debug.Log("GoogleAnalytics " + hit);
    }
}
