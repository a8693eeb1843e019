// Stand-in for the game's analytics and attribution wrappers (the event logger, AppsFlyer). Events
// are written to the log; the plug-in reports an organic install to the game,
// while the manager's media source stays unset, as before any attribution reaches it.
using UnityEngine;

public class EventLogger : fenvovia.Singleton<EventLogger>
{
    public void Init(string group) => Debug.Log("analytics: group " + group);

    public void LogEventTotal(string eventName, string key, string value, bool flag = false) => Debug.Log("analytics: " + eventName + " " + key + "=" + value);

    public static string GetNetworkstates() => "wifi";
}

public class AppsFlyerTrackerCallbacks
{
    public delegate void ReceiveConversionData(string conversionData);
}

public class AppsFlyerPlugin
{
    public void Init(string devKey, string appId, AppsFlyerTrackerCallbacks.ReceiveConversionData onConversion)
    {
        onConversion?.Invoke("{}");
    }
}

public class AppsFlyerManager
{
    public static AppsFlyerManager Instance { get; } = new AppsFlyerManager();
    public string MediaSource => null;
}
