// Stand-in for the game's ad SDK wrappers (mediation, banner, rewarded-video manager, ad reports).
// There is no ad network: a rewarded or interstitial video "plays" within a frame and then reports
// that it was watched, as the callers expect; the banner is never shown.
using System.Collections;
using UnityEngine;

public enum AdResult
{
    AD_SUCCESS,
    AD_FINISH,
    AD_FAILED,
    AD_Interstitial_SUCCESS,
    AD_Interstitial_FAILED
}

public delegate void AdCallback(AdResult result, string name, string placementid, string places);

public class AdMediationManager : MonoSingleton<AdMediationManager>
{
    public void Preload() { }

    public bool IsCanShow() => true;

    public bool IsCanShowInterstitial() => true;

    public void ShowVideo(AdCallback callback, string place = null) => StartCoroutine(Play("video", AdResult.AD_SUCCESS, callback, place));

    public void ShowInterstitialAd(AdCallback callback, string place) => StartCoroutine(Play("interstitial", AdResult.AD_Interstitial_SUCCESS, callback, place));

    IEnumerator Play(string kind, AdResult result, AdCallback callback, string place)
    {
        StandIn.Host.Report("ad: " + kind + " played" + (string.IsNullOrEmpty(place) ? "" : " (" + place + ")"));
        yield return null;
        callback?.Invoke(result, kind, "", place);
    }
}

public class AdBannerManager : MonoSingleton<AdBannerManager>
{
    public void ForceHideBanner() { }
}

public class AdRewardManager : fenvovia.Singleton<AdRewardManager>
{
    public void Init() { }
}

public static class AdReportUtil
{
    public static void InitGiftFireTrack() => Debug.Log("ad report: fire track on");
    public static void InitGiftCustomEvent() => Debug.Log("ad report: custom events on");
}
