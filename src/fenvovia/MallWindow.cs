/*
 * Runs the gold shop, where list_button slots show remote IAP items and one free-gold rewarded-ad
 * slot. Clicks either start a purchase or play a rewarded video. OnShow fills slots 0 to 5 from
 * the remote DiamondPurchaseItems config. Slot 6 uses the daily free-ad count: the server's daily
 * allowance minus the count stored in DayCountContainer under "FreeADGold". A successful ad adds
 * gold, raises that stored count and greys the slot out once none remain. Slot 5 is greyed out
 * when ads are removed or the user is VIP, and a next-day message asks UIManager to show the page
 * again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace fenvovia
{
    public class MallWindow : BaseUIWindow
    {
        /// <summary>
        /// Gold per watched ad; VIP users get the 120 amount through GetADRewardGold.
        /// </summary>
        private const int ADRewardGold = 60;
        private const int ADRewardVipGold = 120;

        [SerializeField] private Button closeButton;
        [SerializeField] private Button recoveryButton;
        [SerializeField] private Button[] list_button;
        [SerializeField] private NextLeftTimeController freeTimeController;
        [SerializeField] private GameObject vipEffect;

        private void OnEnable()
        {
            closeButton.onClick.AddListener(OnClickCloseButton);
            recoveryButton.onClick.AddListener(OnClickRecoveryButton);

            // Each lambda captures its own copy of the index, so button i calls PurchaseIap(i)
            // rather than the loop's final value.
            for (int i = 0; i < list_button.Length; i++)
            {
                int index = i;
                list_button[i].onClick.AddListener(
                    () => PurchaseIap(index)
                    );
            }


            Messenger.AddListener(MessageDefines.OnPurchaseRemoveAD, OnPurchaseRemoveAD);
            Messenger.AddListener(MessageDefines.OnNextDay, OnNextDay);
        }

        private void OnDisable()
        {
            closeButton.onClick.RemoveAllListeners();
            recoveryButton.onClick.RemoveAllListeners();
            for (int i = 0; i < list_button.Length; i++)
            {
                list_button[i].onClick.RemoveAllListeners();
            }

            Messenger.RemoveListener(MessageDefines.OnPurchaseRemoveAD, OnPurchaseRemoveAD);
            Messenger.RemoveListener(MessageDefines.OnNextDay, OnNextDay);
        }

        private void OnNextDay()
        {
            MonoSingleton<UIManager>.Instance.ShowWindow(UIWindowType.Mall_Page);
        }

        private void OnClickCloseButton()
        {
            MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
            CloseWithAnimation();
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

            // Config item i always pairs with button i. Slots 0 to 4 get a gold amount, subtitle
            // and hot marker, while slot 5 gets only its price.
            for (int i = 0; i < 6; i++)
            {
                if (i < 5)
                {
                    list_button[i].transform.parent.Find("title_Text").GetComponent<Text>().text = Singleton<RemoteDataManager>.Instance.mIapConfig.DiamondPurchaseItems[i].reward_diamonds.ToString() + MonoSingleton<LanguagesController>.Instance.GetTermTranslation("Gold");
                    list_button[i].transform.parent.Find("title_Text_small").GetComponent<Text>().text = Singleton<RemoteDataManager>.Instance.mIapConfig.DiamondPurchaseItems[i].extra;
                    list_button[i].transform.Find("Panel/hot_Image").gameObject.SetActive(Singleton<RemoteDataManager>.Instance.mIapConfig.DiamondPurchaseItems[i].hot == 1);
                }
                list_button[i].transform.Find("Panel/Text").GetComponent<Text>().text = Singleton<RemoteDataManager>.Instance.mIapConfig.DiamondPurchaseItems[i].price;
            }

            list_button[6].transform.parent.Find("title_Text").GetComponent<Text>().text = GetADRewardGold() + MonoSingleton<LanguagesController>.Instance.GetTermTranslation("Gold");

            // The count is clamped at 0: a daily allowance of 5 with 3 ads used shows 2, and with
            // 6 used shows 0.
            int count = GetFreeGoldCount();
            list_button[6].transform.Find("Panel/corner_Image/Image/Text").GetComponent<Text>().text = count.ToString();

            // With no free ads left, the button is hidden and its grey placeholder is shown, with
            // the translated "Next" head text set on its NextLeftTimeController.
            if (count > 0)
            {
                list_button[6].gameObject.SetActive(true);
                list_button[6].transform.parent.Find("gray_Image").gameObject.SetActive(false);
            }
            else
            {
                list_button[6].gameObject.SetActive(false);
                GameObject obj = list_button[6].transform.parent.Find("gray_Image").gameObject;
                obj.SetActive(true);

                obj.GetComponent<NextLeftTimeController>().UpdateHeadText(MonoSingleton<LanguagesController>.Instance.GetTermTranslation("Next"));
            }

            // Removed ads or VIP status greys out slot 5 the same way a remove-ad purchase message
            // does.
            if (MonoSingleton<ServerGameData>.Instance.user.isRemoveAD == 1 || MonoSingleton<VipController>.Instance.IsVip)
            {
                OnPurchaseRemoveAD();
            }

            if(MonoSingleton<VipController>.Instance.IsVip)
            {
                vipEffect.SetActive(true);
            }
            else
            {
                vipEffect.SetActive(false);
            }

        }

        private int GetADRewardGold()
        {
            if (MonoSingleton<VipController>.Instance.IsVip)
            {
                return ADRewardVipGold;
            }

            return ADRewardGold;
        }

        private void OnClickRecoveryButton()
        {
            MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
            MonoSingleton<UIManager>.Instance.ShowWindow(UIWindowType.Loadingwait_Page);
        }

        /// <summary>
        /// Returns true when the purchase manager can buy; otherwise it plays the click sound,
        /// shows the "Net_tip" lock message and returns false.
        /// </summary>
        private bool CheckCanPurchase()
        {
            if (LineGamePurchaseManager.Instance.CanPurchase)
            {
                return true;
            }
            MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
            LockPageWindow window = MonoSingleton<UIManager>.Instance.ShowWindow<LockPageWindow>(UIWindowType.Lock_Page);
            window.UpdateWindow(MonoSingleton<LanguagesController>.Instance.GetTermTranslation("Net_tip"));
            return false;
        }

        /// <summary>
        /// Indexes below 6 are IAP items, and the click is logged with the product id before the
        /// availability check, so blocked attempts are logged too. Any other index is the
        /// rewarded-ad slot. It logs the placement, then either shows a video or a
        /// "Temporarily_no_ads" tip and logs the network state.
        /// </summary>
        private void PurchaseIap(int index)
        {
            if (index < 6)
            {
                Singleton<EventLogger>.Instance.LogEventTotal("iap_click", "action", Singleton<RemoteDataManager>.Instance.mIapConfig.DiamondPurchaseItems[index].product_id);
                if (!CheckCanPurchase())
                {
                    return;
                }
                Debug.LogError("购买" + Singleton<RemoteDataManager>.Instance.mIapConfig.DiamondPurchaseItems[index].price);
                LineGamePurchaseManager.Instance.OnPurchaseClicked(Singleton<RemoteDataManager>.Instance.mIapConfig.DiamondPurchaseItems[index].product_id);
            }
            else
            {
                Singleton<EventLogger>.Instance.LogEventTotal("ad_place", "action", "free_gold");
                if (AdMediationManager.Instance.IsCanShow())
                {
                    Singleton<EventLogger>.Instance.LogEventTotal("watch_video_try", "action", "show");
                    AdMediationManager.Instance.ShowVideo(OnAdResult, "free_gold");
                }
                else
                {
                    LockPageWindow window = MonoSingleton<UIManager>.Instance.ShowWindow<LockPageWindow>(UIWindowType.Lock_Page);
                    window.UpdateWindow(MonoSingleton<LanguagesController>.Instance.GetTermTranslation("Temporarily_no_ads"));

                    Singleton<EventLogger>.Instance.LogEventTotal("watch_video_try", "action", "no_ad_"+ EventLogger.GetNetworkstates());
                }
            }
        }
        /// <summary>
        /// Both rewarded and interstitial success pay out. Gold is added before the remaining count
        /// is checked, so a success with no free ads left still grants gold and only greys the
        /// slot.
        /// </summary>
        private void OnAdResult(AdResult result, string name, string placementid, string places)
        {
            if (result == AdResult.AD_SUCCESS || result == AdResult.AD_Interstitial_SUCCESS)
            {
                MonoSingleton<GoldManager>.Instance.AddGold(GetADRewardGold());
                int count = GetFreeGoldCount();
                if (count > 0)
                {
                    // Each watched ad raises the stored count by one; with 1 left this brings the
                    // count to 0 and switches the slot to its grey state.
                    AddFreeGoldCount(1);
                    count = GetFreeGoldCount();
                    list_button[6].transform.Find("Panel/corner_Image/Image/Text").GetComponent<Text>().text = count.ToString();

                    if (count <= 0)
                    {
                        list_button[6].gameObject.SetActive(false);
                        GameObject obj = list_button[6].transform.parent.Find("gray_Image").gameObject;
                        obj.SetActive(true);

                        obj.GetComponent<NextLeftTimeController>().UpdateHeadText(MonoSingleton<LanguagesController>.Instance.GetTermTranslation("Next"));
                    }
                }
                else
                {
                    list_button[6].gameObject.SetActive(false);
                    list_button[6].transform.parent.Find("gray_Image").gameObject.SetActive(true);
                }
            }
        }

        private int GetFreeGoldCount()
        {
           
            int count = MonoSingleton<DayCountContainer>.Instance.GetCount("FreeADGold");
            return Mathf.Max(MonoSingleton<ServerGameData>.Instance.data.dayFreeGoldCount - count, 0);

           
        }

        /// <summary>
        /// Adds i to the daily "FreeADGold" counter, then broadcasts FreeGoldTip.
        /// </summary>
        private void AddFreeGoldCount(int i)
        {
            int count = MonoSingleton<DayCountContainer>.Instance.GetCount("FreeADGold");
            count += i;
            MonoSingleton<DayCountContainer>.Instance.SetCount("FreeADGold", count);

            Messenger.Broadcast(MessageDefines.FreeGoldTip);
        }

        /// <summary>
        /// Hides slot 5's button and shows its grey cover; used both as the OnPurchaseRemoveAD
        /// handler and from OnShow.
        /// </summary>
        private void OnPurchaseRemoveAD()
        {
            list_button[5].gameObject.SetActive(false);
            list_button[5].transform.parent.Find("gray_Image").gameObject.SetActive(true);
        }

    }
}
