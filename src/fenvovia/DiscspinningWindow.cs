using UnityEngine;
using UnityEngine.UI;

namespace fenvovia
{
    /// <summary>
    /// Lucky wheel page: a rewarded video pays for one spin; the wheel stops on the slot the
    /// probability config draws, and the reward page grants that slot's reward.
    /// </summary>
    public class DiscspinningWindow : BaseUIWindow
    {
        [SerializeField] private DiscspinningController controller;
        [SerializeField] private Button spinButton;
        [SerializeField] private Button closeButton;

        private bool isSpinning;

        private void OnEnable()
        {
            spinButton.onClick.AddListener(OnClickSpinButton);
            closeButton.onClick.AddListener(OnClickCloseButton);
        }

        private void OnDisable()
        {
            spinButton.onClick.RemoveAllListeners();
            closeButton.onClick.RemoveAllListeners();
        }

        public override void OnShow()
        {
            base.OnShow();
            isSpinning = false;
            Singleton<EventLogger>.Instance.LogEventTotal(EventConst.WINDOW_SPIN, "action", "show");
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

        private void OnClickSpinButton()
        {
            if (isSpinning)
            {
                return;
            }
            Singleton<EventLogger>.Instance.LogEventTotal("ad_place", "action", "spin");
            if (global::MonoSingleton<AdMediationManager>.Instance.IsCanShow())
            {
                Singleton<EventLogger>.Instance.LogEventTotal("watch_video_try", "action", "show");
                global::MonoSingleton<AdMediationManager>.Instance.ShowVideo(OnAdResult, "spin");
            }
            else
            {
                LockPageWindow lockPage = MonoSingleton<UIManager>.Instance.ShowWindow<LockPageWindow>(UIWindowType.Lock_Page);
                lockPage.UpdateWindow(MonoSingleton<LanguagesController>.Instance.GetTermTranslation("Temporarily_no_ads"));
                Singleton<EventLogger>.Instance.LogEventTotal("watch_video_try", "action", "no_ad_" + EventLogger.GetNetworkstates());
            }
        }

        private void OnAdResult(AdResult result, string name, string placementid, string places)
        {
            if (result == AdResult.AD_SUCCESS || result == AdResult.AD_Interstitial_SUCCESS)
            {
                // The wheel finishes its current turn, then slows down onto the drawn slot.
                isSpinning = true;
                controller.StartRotate();
                controller.StopRotate(OnRotateEnd);
            }
        }

        /// <summary>
        /// Grants the slot's reward ("gold_N" or "hit_N"), doubled for VIP as the wheel shows it,
        /// and closes the wheel when the reward is confirmed.
        /// </summary>
        private void OnRotateEnd(string itemId)
        {
            isSpinning = false;
            MonoSingleton<DiscspinningManager>.Instance.AddDiscspinningCount(1);
            RewardItemMdel itemModel = RewardItemsInfo.Instance.GetItemModel(itemId);
            int number = int.Parse(itemId.Split('_')[1]);
            RewardWindow rewardPage = MonoSingleton<UIManager>.Instance.ShowWindow<RewardWindow>(UIWindowType.Reward_Page);
            if (itemModel.type == RewardItemType.gold)
            {
                rewardPage.GiveGold(number, true);
            }
            else
            {
                rewardPage.GiveHit(number, true);
            }
            rewardPage.HandleShow("CloseDiscspinningWindowWhenConfirm");
        }

        private void OnClickCloseButton()
        {
            // The reward of a running spin is not given up by closing.
            if (isSpinning)
            {
                return;
            }
            MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
            CloseWithAnimation();
        }
    }
}
