/*
 * Keeps the vibration switch in PlayerPrefs under the key value, where 0 means on.
 */
namespace fenvovia
{
    using UnityEngine;

    public class HandheldVibrateController : MonoSingleton<HandheldVibrateController>
    {
        private const string ISVIBRATEOPEN = "value";
        private bool isVibrateOpen = true;

        private void Awake()
        {
            // A missing key reads as 0, so vibration is on by default.
            this.isVibrateOpen = PlayerPrefs.GetInt(ISVIBRATEOPEN) == 0;
        }

        public bool GetVibrateIsOpen()
        {
            return this.isVibrateOpen;
        }

        public void SwitchVibrate()
        {
            this.isVibrateOpen = !this.isVibrateOpen;
            if (this.isVibrateOpen)
            {
                PlayerPrefs.SetInt(ISVIBRATEOPEN, 0);
            }
            else
            {
                PlayerPrefs.SetInt(ISVIBRATEOPEN, 1);
            }
            // Saved immediately so the choice persists.
            PlayerPrefs.Save();
        }

        public void Vibrate()
        {
            if (this.isVibrateOpen)
            {
                // Vibrates through GiftDeviceCommonInfoFetcher only while the switch is on.
                GiftDeviceCommonInfoFetcher.Vibrate(100L, 100);
            }
        }
    }
}
