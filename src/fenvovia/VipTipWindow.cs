/*
 * Short-lived banner shown after a VIP purchase or to offer reactivation. UpdateWindow(true) shows
 * the active state, resets its graphics to full opacity and starts a timer. When the timer ends,
 * the graphics fade out, the window closes and at most one queued close action runs.
 * UpdateWindow(false) shows the inactive state, whose reactivate button leads to the VIP page. The
 * two methods that set a close action overwrite each other, so the later call wins.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace fenvovia
{
    public class VipTipWindow : BaseUIWindow
    {
        [SerializeField]
        private Button reactiveBtn;
        [SerializeField]
        private GameObject enableState;
        [SerializeField]
        private GameObject disableState;

        /// <summary>
        /// Filled once, on the first UpdateWindow(true), from enableState's children; CrossCloseWin
        /// depends on it already being set.
        /// </summary>
        private Graphic[] fadeGraphics;
        private UnityAction onCloseAction;

        private void OnEnable()
        {
            reactiveBtn.onClick.AddListener(OnClickReactiveButton);
        }

        private void OnDisable()
        {
            reactiveBtn.onClick.RemoveAllListeners();
        }

        private void OnClickReactiveButton()
        {
            MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
            Singleton<EventLogger>.Instance.LogEventTotal("vip_window", "action", "reactive_open");
            MonoSingleton<UIManager>.Instance.ShowWindow(UIWindowType.Vip_Page);
            CloseSelf();
        }

        public void SetShowDailyRewardOnClose()
        {
            onCloseAction = () => {
                var rewardWindow = MonoSingleton<UIManager>.Instance.ShowWindow<RewardWindow>(UIWindowType.Reward_Page);
                rewardWindow.SetVipDailyReward();
            };
        }

        public void CloseVipWindowOnClose()
        {
            onCloseAction = () => {
                MonoSingleton<UIManager>.Instance.CloseWindow(UIWindowType.Vip_Page);
            };
        }

        public void UpdateWindow(bool isActive)
        {
            if (isActive)
            {
                MonoSingleton<AudioManager>.Instance.Play(AudioType.Reward);
                enableState.SetActive(true);
                disableState.SetActive(false);
                if (fadeGraphics == null)
                {
                    fadeGraphics = enableState.GetComponentsInChildren<Graphic>();
                }

                foreach (var graphic in fadeGraphics)
                {
                    graphic.CrossFadeAlpha(1f, 0f, true); ;
                }

                // The coroutine is started by name, so renaming CrossCloseWin breaks this line.
                // Stopping it first restarts the 1 s timer if UpdateWindow(true) is called again.
                StopCoroutine("CrossCloseWin");
                StartCoroutine("CrossCloseWin");
            }
            else
            {
                enableState.SetActive(false);
                disableState.SetActive(true);
            }
        }

        IEnumerator CrossCloseWin()
        {
            yield return new WaitForSeconds(1f);
            foreach (var graphic in fadeGraphics)
            {
                graphic.CrossFadeAlpha(0f, 0.2f, true);
            }
            yield return new WaitForSeconds(0.2f);
            CloseSelf();
            // The action is read only after the 1.2 s delay, so callers may set it after
            // UpdateWindow(true). It is cleared so that it runs only once.
            if (onCloseAction != null)
            {
                onCloseAction();
                onCloseAction = null;
            }
        }
    }
}
