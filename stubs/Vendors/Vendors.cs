// Stand-ins for vendor plug-ins whose types the game names: the Facebook SDK's AccessToken,
// Tencent Bugly's crash reporter, the Android local-notification plug-in (records and prints what
// it schedules and cancels) and the AdMob adapter state.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public class AccessToken { }
}

public static class BuglyAgent
{
    public static void EnableExceptionHandler() => StandIn.Host.Report("crash reporting on");
}

public class LocalNotification
{
    public class Action { }

    /// <summary>The notifications scheduled and not cancelled, by id.</summary>
    public static readonly Dictionary<int, string> scheduled = new Dictionary<int, string>();

    public static int SendNotification(int id, long delayMs, string title, string message, Color32 bgColor, bool sound,
        bool vibrate, bool lights, string bigIcon, string soundName, string channel, params Action[] actions)
    {
        scheduled[id] = message;
        StandIn.Host.Report($"notification {id} in {delayMs / 1000} s: {title} / {message}");
        return id;
    }

    public static void CancelNotification(int id)
    {
        if (scheduled.Remove(id)) StandIn.Host.Report("notification " + id + " cancelled");
    }

    public static void ClearNotifications() => scheduled.Clear();
}

namespace GoogleMobileAds.Api
{
    public enum AdapterState { NotReady, Ready }
}

namespace PlatformSupport.Collections.Specialized
{
    /// <summary>The arguments of a collection change, from the vendored collection polyfill.</summary>
    public class NotifyCollectionChangedEventArgs : System.EventArgs
    {
        public NotifyCollectionChangedAction Action { get; }
        public NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction action) { Action = action; }
    }
}
