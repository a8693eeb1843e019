// Stand-in for the game's device wrappers: the device-info fetcher over an IDeviceCommonInfo for
// this machine, the platform share helper and the store-rating helper. What the device is asked
// to do (vibrate, share, e-mail, rate) is printed.
using System;
using fenvovia;
using fenvovia.Network;
using UnityEngine;

public class DesktopDeviceInfo : IDeviceCommonInfo
{
    public void StartFetch(GiftDeviceFetchResult resultHanlder) => resultHanlder?.Invoke(true);
    public string CountryCode() => "US";
    public int TimeZone() => (int)TimeZoneInfo.Local.BaseUtcOffset.TotalHours;
    public string DeviceId() => Environment.MachineName;
    public string AdvertiseId() => "local-" + Environment.MachineName;
    public string LocalizedModel() => "desktop";
    public string DeviceModel() => "desktop";
    public string OSTypeVersion() => Environment.OSVersion.VersionString;
    public bool IsDeviceOutOfControl() => false;
    public string Platform() => "desktop";
    public string NewtworkConfig() => "wifi";
    public string Carrier() => "";
    public string DeviceSavedUserName() => Environment.UserName;
    public void DeleteUserFromDevice() { }
    public string LocalGroup() => "";
    public void shareContent(ShareContent content) => StandIn.Host.Report("share: " + content?.title + " " + content?.content + " " + content?.linkUrl);
    public void toEmail() => StandIn.Host.Report("e-mail: a message to the developer is opened");
    public void showToast(string toastContent) => StandIn.Host.Report("toast: " + toastContent);
    public void vibrate(long milliseconds, int max) => StandIn.Host.Report("vibrate " + milliseconds + " ms");
    public void vibrateCanel() { }
    public void Quit() => Application.Quit();
}

public static class GiftDeviceCommonInfoFetcher
{
    static readonly IDeviceCommonInfo device = new DesktopDeviceInfo();

    public static void StartFetch(GiftDeviceFetchResult result) => device.StartFetch(result);
    public static string AdvertiseId() => device.AdvertiseId();
    public static void Vibrate(long milliseconds, int amplitude) => device.vibrate(milliseconds, amplitude);
    public static void toEmail() => device.toEmail();
}

public class PlatformHepler : MonoSingleton<PlatformHepler>
{
    public void ShareContent(ShareContent content) => StandIn.Host.Report("share: " + content?.title + " " + content?.content + " " + content?.linkUrl);
}

public static class RateApp
{
    public static void RateUs() => StandIn.Host.Report("store: the rating page is opened");
}
