// Stand-in for the game's device wrappers: the device-info fetcher for this machine, the platform
// share helper and the store-rating helper. What the device is asked to do (vibrate, share,
// e-mail, rate) is printed.
using System;
using fenvovia;
using fenvovia.Network;

public static class GiftDeviceCommonInfoFetcher
{
    public static void StartFetch(GiftDeviceFetchResult result) => result?.Invoke(true);
    public static string AdvertiseId() => "local-" + Environment.MachineName;
    public static void Vibrate(long milliseconds, int amplitude) => StandIn.Host.Report("vibrate " + milliseconds + " ms");
    public static void toEmail() => StandIn.Host.Report("e-mail: a message to the developer is opened");
}

public class PlatformHepler : MonoSingleton<PlatformHepler>
{
    public void ShareContent(ShareContent content) => StandIn.Host.Report("share: " + content?.title + " " + content?.content + " " + content?.linkUrl);
}

public static class RateApp
{
    public static void RateUs() => StandIn.Host.Report("store: the rating page is opened");
}
