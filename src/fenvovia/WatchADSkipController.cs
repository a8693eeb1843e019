/*
 * Lets the player watch a video ad to skip, logging the attempt by game type, and broadcasts
 * OnADSkip after a successful ad. Other code can switch the button on and off through the
 * SwitchADSkipButton message.
 */
using UnityEngine;
using UnityEngine.UI;
using fenvovia;

namespace fenvovia
{
    public class WatchADSkipController : MonoBehaviour
    {
        [SerializeField] Button adButton;
        float time;
        const float UPDATE_TIME = 2f;

        void OnEnable()
        {
            // Listeners are added in OnEnable and removed in OnDisable, so re-enabling never
            // stacks duplicate handlers.
            adButton.onClick.AddListener(OnClickADSkipButton);
            Messenger<bool>.AddListener(MessageDefines.SwitchADSkipButton, SwitchADButton);
        }

        void OnDisable()
        {
            adButton.onClick.RemoveListener(OnClickADSkipButton);
            Messenger<bool>.RemoveListener(MessageDefines.SwitchADSkipButton, SwitchADButton);
        }

        void SwitchADButton(bool isOpen)
        {
            // Turns off only the Button component, so clicks stop while the object stays visible.
            adButton.enabled = isOpen;
        }

        void OnClickADSkipButton()
        {
            string place = string.Empty;
            // Only RollingGame has a place name; for any other game type the place stays empty,
            // the analytics events are skipped and the video is still requested.
            GameType type = MonoSingleton<LevelStyleManager>.Instance.gameType;
            switch (type)
            {
                case GameType.RollingGame:
                    place = "skip_rollingpaint";
                    break;
                default:
                    break;
            }
            if (!string.IsNullOrEmpty(place))
            {
                Singleton<EventLogger>.Instance.LogEventTotal("ad_place", "action", place, false);
            }


            if (AdMediationManager.Instance.IsCanShow())
            {
                if (!string.IsNullOrEmpty(place))
                {
                    Singleton<EventLogger>.Instance.LogEventTotal("watch_video_try", "action", "show", false);
                }
                AdMediationManager.Instance.ShowVideo(OnAdResult, place);
            }
            else
            {
                // With no ad available, the player sees the "Temporarily_no_ads" notice instead.
                LockPageWindow lockWindow = MonoSingleton<UIManager>.Instance.ShowWindow<LockPageWindow>(UIWindowType.Lock_Page);
                lockWindow.UpdateWindow(MonoSingleton<LanguagesController>.Instance.GetTermTranslation("Temporarily_no_ads"));
                if (!string.IsNullOrEmpty(place))
                {
                    Singleton<EventLogger>.Instance.LogEventTotal("watch_video_try", "action", "no_ad_" + EventLogger.GetNetworkstates(), false);
                }
            }
        }

        private void OnAdResult(AdResult result, string name, string placementid, string places)
        {
            // Only a success result triggers the skip, and the broadcast is sent only when someone
            // listens; other results do nothing.
            if (result == AdResult.AD_SUCCESS || result == AdResult.AD_Interstitial_SUCCESS)
            {
                if (Messenger.CheckListener(MessageDefines.OnADSkip))
                {
                    Messenger.Broadcast(MessageDefines.OnADSkip);
                }
            }
        }
    }
}
