/*
 * VIP subscription window with two modes, chosen in OnShow. Non-VIP players are offered year,
 * month and either a trial or a week plan; exactly one plan stays chosen, and its key is kept in
 * purchaseId. Continue looks that key up in the remote IAP config and asks the purchaser to buy
 * its product, otherwise showing the lock page with the Net_tip text. On success it grants VIP
 * days, stores the flag in PlayerPrefs, hides this window, refreshes the home window and shows
 * VipTipWindow, which opens the daily reward when it closes. VIP players instead see the daily
 * reward panel with either a claim button or an owned marker.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using fenvovia;
using UnityEngine.Events;

namespace p
{
    public class VIPWindow : BaseUIWindow
    {
        [SerializeField]
        private ChooseButton _yearBtn;
        [SerializeField]
        private ChooseButton _trialBtn;
        [SerializeField]
        private ChooseButton _monthBtn;
        [SerializeField]
        private ChooseButton _weekBtn;
        [SerializeField]
        private Button _continue;
        [SerializeField]
        private Button _owned;
        [SerializeField]
        private Button _close;
        [SerializeField]
        private RectTransform _dailyReward;
        [SerializeField]
        private NextLeftTimeController _timeController;
        [SerializeField]
        private Button _privacy;
        [SerializeField]
        private Button _terms;
        [SerializeField]
        private Button _claimBtn;

        /// <summary>
        /// Key of the selected plan. It serves both as the lookup key in purchaseItems and as the
        /// value logged for buy attempts and purchases. It stays empty until OnShow picks a
        /// default.
        /// </summary>
        private string purchaseId = string.Empty;

        /// <summary>
        /// Every listener added here, including the purchase-init message, is removed in OnDisable,
        /// so the window reacts only while enabled.
        /// </summary>
        private void OnEnable()
        {
            _yearBtn.AddButtonListener(OnClickYearBtn);
            _trialBtn.AddButtonListener(OnClickTrialBtn);
            _monthBtn.AddButtonListener(OnClickMonthBtn);
            _weekBtn.AddButtonListener(OnClickWeekBtn);
            _continue.onClick.AddListener(OnClickContinue);
            _close.onClick.AddListener(OnClickCloseButton);
            _privacy.onClick.AddListener(OnClickPrivacyButton);
            _terms.onClick.AddListener(OnClickTermsButton);
            _claimBtn.onClick.AddListener(ClaimDailyReward);

            Messenger.AddListener(MessageDefines.OnPurchaseInitSuccess, OnQuestPurchaseSuccess);
        }

        private void OnDisable()
        {
            _yearBtn.RemoveButtonListener(OnClickYearBtn);
            _trialBtn.RemoveButtonListener(OnClickTrialBtn);
            _monthBtn.RemoveButtonListener(OnClickMonthBtn);
            _weekBtn.RemoveButtonListener(OnClickWeekBtn);
            _continue.onClick.RemoveAllListeners();
            _close.onClick.RemoveAllListeners();

            _privacy.onClick.RemoveAllListeners();
            _terms.onClick.RemoveAllListeners();
            _claimBtn.onClick.RemoveAllListeners();

            Messenger.RemoveListener(MessageDefines.OnPurchaseInitSuccess, OnQuestPurchaseSuccess);
        }

        /// <summary>
        /// When the purchase-init message arrives while this window is enabled, the VIP page is
        /// shown again through UIManager.
        /// </summary>
        private void OnQuestPurchaseSuccess()
        {
            fenvovia.MonoSingleton<UIManager>.Instance.ShowWindow(UIWindowType.Vip_Page);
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

        /// <summary>
        /// Each plan handler resets the other three buttons, chooses its own and stores its plan
        /// key. For example, tapping month leaves only month chosen and sets purchaseId to
        /// month_vip.
        /// </summary>
        private void OnClickYearBtn()
        {
            _trialBtn.Reset();
            _monthBtn.Reset();
            _yearBtn.Choose();
            _weekBtn.Reset();
            purchaseId = "year_vip";

            fenvovia.MonoSingleton<AudioManager>.Instance.Play(fenvovia.AudioType.ClikcButton);
        }

        private void OnClickTrialBtn()
        {
            _yearBtn.Reset();
            _monthBtn.Reset();
            _trialBtn.Choose();
            _weekBtn.Reset();
            purchaseId = "free_vip";

            fenvovia.MonoSingleton<AudioManager>.Instance.Play(fenvovia.AudioType.ClikcButton);
        }

        private void OnClickMonthBtn()
        {
            _trialBtn.Reset();
            _yearBtn.Reset();
            _monthBtn.Choose();
            _weekBtn.Reset();
            purchaseId = "month_vip";

            fenvovia.MonoSingleton<AudioManager>.Instance.Play(fenvovia.AudioType.ClikcButton);
        }

        private void OnClickWeekBtn()
        {
            _trialBtn.Reset();
            _yearBtn.Reset();
            _monthBtn.Reset();
            _weekBtn.Choose();
            purchaseId = "week_vip";

            fenvovia.MonoSingleton<AudioManager>.Instance.Play(fenvovia.AudioType.ClikcButton);
        }

        /// <summary>
        /// Makes the same selection as the week and trial handlers but plays no sound;
        /// ShowPurchaseVip uses these to set the default plan.
        /// </summary>
        private void SetChooseWeekBtn()
        {
            _trialBtn.Reset();
            _yearBtn.Reset();
            _monthBtn.Reset();
            _weekBtn.Choose();
            purchaseId = "week_vip";
        }

        private void SetChooseTrialBtn()
        {
            _yearBtn.Reset();
            _monthBtn.Reset();
            _trialBtn.Choose();
            _weekBtn.Reset();
            purchaseId = "free_vip";
        }

        private void OnClickCloseButton()
        {
            fenvovia.MonoSingleton<AudioManager>.Instance.Play(fenvovia.AudioType.ClikcButton);
            CloseSelf();
        }

        /// <summary>
        /// Does nothing unless VipController.DailyReward is true; when it is, this opens the reward
        /// window in VIP daily reward mode.
        /// </summary>
        private void ClaimDailyReward()
        {
            if (fenvovia.MonoSingleton<VipController>.Instance.DailyReward)
            {
                var rewardWindow = fenvovia.MonoSingleton<UIManager>.Instance.ShowWindow<RewardWindow>(UIWindowType.Reward_Page);
                rewardWindow.SetVipDailyReward();
            }
        }

        /// <summary>
        /// The attempt is logged before any check. A purchase is requested only if the purchaser
        /// can buy and purchaseId is a key in the IAP config; in every other case the click sound
        /// plays and the lock page shows the translated Net_tip text.
        /// </summary>
        private void OnClickContinue()
        {
            fenvovia.Singleton<EventLogger>.Instance.LogEventTotal("vip_buy_try", "action", purchaseId);
            if (fenvovia.Purchaser.Instance.CanPurchase)
            {
                DiamondPurchaseItem productInfo = null;
                fenvovia.Singleton<RemoteDataManager>.Instance.mIapConfig.purchaseItems.TryGetValue(purchaseId, out productInfo);
                if (productInfo != null)
                {
                    // Returning here skips the click sound and the notice; the result arrives
                    // later through OnPurchaseSuccess.
                    fenvovia.Purchaser.Instance.RequestPurchase(productInfo.product_id, OnPurchaseSuccess);
                    return;
                }
            }

            fenvovia.MonoSingleton<AudioManager>.Instance.Play(fenvovia.AudioType.ClikcButton);
            fenvovia.MonoSingleton<UIManager>.Instance.ShowWindow<LockPageWindow>(UIWindowType.Lock_Page).UpdateWindow(fenvovia.MonoSingleton<LanguagesController>.Instance.GetTermTranslation("Net_tip"));
        }

        public void HideWindow()
        {
            if (gameObject.activeSelf)
            {
                gameObject.SetActive(false);
            }
        }

        void OnPurchaseSuccess(string productid)
        {
            // An id that is not a key of purchaseItems is ignored, with nothing granted, stored or
            // logged.
            if (!fenvovia.Singleton<RemoteDataManager>.Instance.mIapConfig.purchaseItems.ContainsKey(productid))
            {
                return;
            }

            // Days granted per plan: year 365, month 30, free trial 3 and week 7. An id matching
            // none of these grants no days but still runs the steps below.
            switch (productid)
            {
                case "year_vip":
                    fenvovia.MonoSingleton<VipController>.Instance.AddVipDays(365);
                    break;
                case "month_vip":
                    fenvovia.MonoSingleton<VipController>.Instance.AddVipDays(30);
                    break;

                case "free_vip":
                    fenvovia.MonoSingleton<VipController>.Instance.AddVipDays(3);
                    break;
                case "week_vip":
                    fenvovia.MonoSingleton<VipController>.Instance.AddVipDays(7);
                    break;
            }

            PlayerPrefs.SetInt("IsVip", 1); //是否时vip 读取
            // This window is fetched through UIManager and hidden with HideWindow, and then the
            // home window is refreshed.
            fenvovia.MonoSingleton<UIManager>.Instance.GetUIWindow<VIPWindow>(UIWindowType.Vip_Page).HideWindow();
            fenvovia.MonoSingleton<UIManager>.Instance.GetUIWindow<StartWindow>(UIWindowType.Home_Page).UpdateWindow();

            // UpdateWindow(true) starts the tip's 1.2 s timer. Setting the daily-reward close
            // action right after it still takes effect, because the tip reads the action only when
            // the timer ends.
            var vipTipWindow = fenvovia.MonoSingleton<UIManager>.Instance.ShowWindow<VipTipWindow>(UIWindowType.VipTip_Page);
            vipTipWindow.UpdateWindow(true);
            vipTipWindow.SetShowDailyRewardOnClose();

            fenvovia.Singleton<EventLogger>.Instance.LogEventTotal("vip_buy", "action", purchaseId);

            MonoSingleton<AdBannerManager>.Instance.ForceHideBanner();
        }

        public override void OnShow()
        {
            base.OnShow();

            // Each mode sets the visibility of every control, so nothing carries over from a
            // previous showing.
            if (fenvovia.MonoSingleton<VipController>.Instance.IsVip)
            {
                ShowDailyReward();
            }
            else
            {
                ShowPurchaseVip();
            }
        }

        private void ShowPurchaseVip()
        {
            // Players who already used the trial get the week plan in its place. The two are never
            // visible together, and whichever is visible is preselected.
            if (fenvovia.MonoSingleton<VipController>.Instance.IsVipTrailed)
            {
                _trialBtn.gameObject.SetActive(false);
                _weekBtn.gameObject.SetActive(true);
                SetChooseWeekBtn();
            }
            else
            {
                _trialBtn.gameObject.SetActive(true);
                _weekBtn.gameObject.SetActive(false);
                SetChooseTrialBtn();
            }

            _yearBtn.gameObject.SetActive(true);
            _monthBtn.gameObject.SetActive(true);
            _continue.gameObject.SetActive(true);
            _owned.gameObject.SetActive(false);
            _dailyReward.gameObject.SetActive(false);
            _claimBtn.gameObject.SetActive(false);
        }

        private void ShowDailyReward()
        {
            _yearBtn.gameObject.SetActive(false);
            _monthBtn.gameObject.SetActive(false);
            _trialBtn.gameObject.SetActive(false);
            _weekBtn.gameObject.SetActive(false);
            _continue.gameObject.SetActive(false);

            // Exactly one of owned and claim shows: claim while a daily reward is available, owned
            // otherwise. The countdown header is then set from the translated Next Time term.
            if (!fenvovia.MonoSingleton<VipController>.Instance.DailyReward)
            {
                _owned.gameObject.SetActive(true);
                _claimBtn.gameObject.SetActive(false);
            }
            else
            {
                _owned.gameObject.SetActive(false);
                _claimBtn.gameObject.SetActive(true);
            }

            _dailyReward.gameObject.SetActive(true);
            _timeController.UpdateHeadText(fenvovia.MonoSingleton<LanguagesController>.Instance.GetTermTranslation("Next Time"));
        }

        /// <summary>
        /// Opens the privacy policy page in the system browser through Application.OpenURL.
        /// </summary>
        private void OnClickPrivacyButton()
        {
            Application.OpenURL("https://studio.example/private-policy/");
        }

        /// <summary>
        /// Opens the subscription terms page the same way.
        /// </summary>
        private void OnClickTermsButton()
        {
            Application.OpenURL("https://studio.example/subscription-term/");
        }
    }
}
