// A plain stand-in for the XCT/AppsFlyer-style tracker (analytics and its launcher, not rebuilt): events are logged to the console and kept in a list.
using System.Collections.Generic;
using UnityEngine;

public class XCTManager : MonoBehaviour
{
    public static XCTManager Instance { get; private set; }

    public string userId;
    public string permission = string.Empty;
    public string facebookAccessToken;

    [System.NonSerialized]
    public List<string> trackedEvents = new List<string>();

    void Awake()
    {
        Instance = this;
    }

    public void TrackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        string line = eventName;
        if (eventValues != null)
        {
            foreach (KeyValuePair<string, string> v in eventValues) line += " " + v.Key + "=" + v.Value;
        }
        trackedEvents.Add(line);
        Debug.Log("TrackRichEvent " + line);
    }

    public void ShowXlauncher()
    {
    }

    public void HideXlauncher()
    {
    }

    public void CheckAndLogin()
    {
        Debug.Log("XCTManager.CheckAndLogin: no sign-in service");
    }
}
