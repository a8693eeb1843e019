/*
 * Offers a gift in return for watching a rewarded video. The watch button logs the placement and
 * then starts a video through AdMediationManager with OnAdResult as the callback. If no ad can be
 * shown, it opens the lock page with a translated notice and logs the network state. A successful
 * result closes the window, adds one gift, starts the gift fetch and opens the reward page with
 * one hint. Escape closes the window only while it is uncovered.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace fenvovia.LineGame
{
    public class GiftWindow: BaseUIWindow
    {
        [SerializeField] private Button closeButton;
        [SerializeField] private Button watchAd;
        [SerializeField] private GameObject vipEffect;

        void OnEnable()
        {
            closeButton.onClick.AddListener(OnClickCloseButton);
            watchAd.onClick.AddListener(OnClickWatchADButton);
        }

        private void OnDisable()
        {
            closeButton.onClick.RemoveAllListeners();
            watchAd.onClick.RemoveAllListeners();
        }

        public override void OnCover()
        {
            base.OnCover();
            Messenger.RemoveListener(MessageDefines.OnClickSystemEscape, OnClickCloseButton);
        }

        public override void OnRecover()
        {
            base.OnRecover();
            Messenger.AddListener(MessageDefines.OnClickSystemEscape, OnClickCloseButton);
        }

        public override void OnShow()
        {
            base.OnShow();
            // The VIP effect follows the player's VIP status each time the window is shown.
            vipEffect.SetActive(MonoSingleton<VipController>.Instance.IsVip);
        }

        private void OnClickWatchADButton()
        {
            Singleton<EventLogger>.Instance.LogEventTotal("ad_place", "action", "gift", false);
            // The "watch_video_try" event is logged on both branches, with "show" or "no_ad_" plus
            // the network state.
            if (global::MonoSingleton<AdMediationManager>.Instance.IsCanShow()) {
                Singleton<EventLogger>.Instance.LogEventTotal("watch_video_try", "action",
                    "show", false);

                global::MonoSingleton<AdMediationManager>.Instance.ShowVideo(OnAdResult, "gift");
            }
            else {
                LockPageWindow lockPage = MonoSingleton<UIManager>.Instance.ShowWindow<LockPageWindow>(UIWindowType.Lock_Page);
                lockPage.UpdateWindow(MonoSingleton<LanguagesController>.Instance.GetTermTranslation("Temporarily_no_ads"));

                Singleton<EventLogger>.Instance.LogEventTotal("watch_video_try", "action",
                    "no_ad_" + EventLogger.GetNetworkstates(), false);
            }
        }

        private void OnAdResult(AdResult result, string name, string placementid, string places)
        {
            // Only these two success results grant anything; any other result leaves the window
            // open and gives nothing.
            if (result == AdResult.AD_SUCCESS || result == AdResult.AD_Interstitial_SUCCESS) {
                // The window closes before the gift count changes and the reward page opens.
                CloseSelf();
                MonoSingleton<GiftManager>.Instance.AddGiftCount(1);
                MonoSingleton<GiftManager>.Instance.StartGetGift();

                RewardWindow rewardPage = MonoSingleton<UIManager>.Instance.ShowWindow<RewardWindow>( UIWindowType.Reward_Page);
                rewardPage.GiveHit(1,true);
            }
        }

        private void OnClickCloseButton()
        {
            MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
            CloseSelf();
        }
    }
}
