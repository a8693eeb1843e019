/*
 * Fills the level-complete screen when it opens and routes its buttons. OnShow reads the play mode
 * from LevelStyleManager, labels the level, hides the next button on the final level, and lets
 * RefreshProcess draw a five-step progress bar. It does this for a newly passed normal level or
 * for any activity level, each of which adds one to SettlementController's count. A reward box
 * opens on every fifth count; while its animation plays the buttons are disabled, and the
 * animation callbacks restore them and show the reward page. The isHaveBox flag set there keeps
 * the next and home buttons from trying an interstitial ad. Remove-ad purchase, sharing and the
 * daily share reward tip complete the screen.
 */
using UnityEngine;
using UnityEngine.UI;


namespace fenvovia
{
    public class SettlementWindow : BaseUIWindow
    {
        [SerializeField]
        private Button nextButton;
        [SerializeField]
        private Button homeButton;
        [SerializeField]
        private Button shareButton;
        [SerializeField]
        private Button closeADButton;
        [SerializeField]
        private Text levelText;
        [SerializeField]
        private SettlementProcessController processController;
        [SerializeField]
        private GameObject box;
        [SerializeField]
        private Animator boxAnimator;
        [SerializeField]
        private OnAnimationEnd onAniEnd;
        [SerializeField]
        private OnAniPlayAudio playBoxAudio;
        /// <summary>
        /// True only when this showing opened a reward box; PlayNextLevel and ShowHomepage then
        /// skip the interstitial ad attempt. OnShow clears it only after the PlayType.None early
        /// return, so with no play type the value from the previous showing stays.
        /// </summary>
        private bool isHaveBox;

        //关卡结算打开窗口
        public override void OnShow()
        {
            base.OnShow();
            // With no active play type nothing is set up: labels, buttons and progress keep
            // whatever the last showing left.
            if (MonoSingleton<LevelStyleManager>.Instance.playType == PlayType.None)
                return;
            isHaveBox = false;
            LevelStyle levelStyle = MonoSingleton<LevelStyleManager>.Instance.GetCurrentLevelStyle();
            BaseLevelIndexManager indexManager = MonoSingleton<LevelStyleManager>.Instance.GetLevelIndexManager(levelStyle);
            // No index manager for the current style means there is no level to settle, so the
            // window closes itself before the success sound plays.
            if (indexManager == null)
            {
                CloseSelf();
                return;
            }
            MonoSingleton<AudioManager>.Instance.Play(AudioType.Success);
            // Nothing in this class shows the remove-ad button again once hidden; a purchase made
            // while the screen is open hides it through the OnPurchaseRemoveAD message.
            if (MonoSingleton<ServerGameData>.Instance.user.isRemoveAD == 1 || MonoSingleton<VipController>.Instance.IsVip)
            {
                HideRemoveAD();
            }
            if (MonoSingleton<LevelStyleManager>.Instance.playType == PlayType.Normal)
            {
                int level = indexManager.GetCurrentLevel();
                levelText.text = MonoSingleton<LanguagesController>.Instance.GetTermTranslation("Level") + " " + level;
                // The next button exists only while another level follows: with totalLevel 100,
                // level 100 gives 101 > 100 and hides it, while level 99 keeps it.
                if (level + 1 > indexManager.totalLevel)
                {
                    nextButton.gameObject.SetActive(false);
                }
                else
                {
                    nextButton.gameObject.SetActive(true);
                }
                // A replayed level neither advances the box counter nor shows progress, so only
                // first clears count toward the five-level box.
                if (indexManager.GetFinishedDict().ContainsKey(level)) //该关卡完成过
                {
                    processController.gameObject.SetActive(false);
                    box.SetActive(false);
                }
                else
                {
                    MonoSingleton<SettlementController>.Instance.AddCount(1);
                    RefreshProcess();
                    // The broadcast is guarded by CheckListener, so nothing is sent when no one
                    // subscribes to PassNewLevel.
                    if (Messenger.CheckListener(MessageDefines.PassNewLevel))
                    {
                        Messenger.Broadcast(MessageDefines.PassNewLevel);
                    }
                }
            }
            else if (MonoSingleton<LevelStyleManager>.Instance.playType == PlayType.Activity)
            {
                // Activity mode labels by score plus one, so a score of 0 shows as level 1. When
                // that label plus one exceeds the activity's total, the next button hides and a
                // lock page shows the completion text.
                int levelCount = MonoSingleton<RandomLevelActivityManager>.Instance.GetActivityScore() + 1;
                levelText.text = MonoSingleton<LanguagesController>.Instance.GetTermTranslation("Level") + " " + levelCount;
                if (levelCount + 1 > MonoSingleton<RandomLevelActivityManager>.Instance.GetTotalLevelCount())
                {
                    nextButton.gameObject.SetActive(false);
                    LockPageWindow lockPage = MonoSingleton<UIManager>.Instance.ShowWindow<LockPageWindow>(UIWindowType.Lock_Page);
                    lockPage.UpdateWindow(MonoSingleton<LanguagesController>.Instance.GetTermTranslation("ActivityBravo"));
                }
                else
                {
                    nextButton.gameObject.SetActive(true);
                }
                // Unlike normal mode, every activity clear counts toward the box, with no replay
                // check.
                MonoSingleton<SettlementController>.Instance.AddActivityCount(1);
                RefreshProcess();
            }
            InitDailyShareTip();
        }

        /// <summary>
        /// Turns the shared settlement count into the five-step bar; it runs after the count has
        /// been incremented, so the level just cleared is included.
        /// </summary>
        void RefreshProcess()
        {
            int allCount = MonoSingleton<SettlementController>.Instance.GetAllCount();
            processController.gameObject.SetActive(true);
            box.SetActive(true);
            // Every fifth count opens the box: counts 5, 10 and 15 fill the bar and play the
            // opening animation, while 7 gives 7 % 5 = 2 steps and the other animation. A count of
            // 0 would also take this branch.
            if (allCount % 5 == 0) //到了5关
            {
                processController.SetProcess(5);
                boxAnimator.Play("xiangzi");
                // Buttons stay visible but stop taking clicks until onAniEnd runs
                // ShowRewardWindow, so the player cannot leave while the box animation plays.
                SetAllButton(false);
                MonoSingleton<AudioManager>.Instance.Play(AudioType.OpenBox);
                // The box only reaches the reward page through onAniEnd.action, and
                // ShowRewardWindow is also what re-enables the buttons, so both callbacks are
                // assigned each time a box opens.
                onAniEnd.action = ShowRewardWindow;
                playBoxAudio.action = PlayBoxAudio;
                isHaveBox = true;
            }
            else
            {
                processController.SetProcess(allCount % 5);
                boxAnimator.Play("xiangzi2");
            }
        }

        void PlayBoxAudio()
        {
            MonoSingleton<AudioManager>.Instance.Play(AudioType.OpenBox);
        }

        /// <summary>
        /// Toggles only the Button components' enabled flag, which blocks or restores clicks
        /// without hiding the buttons.
        /// </summary>
        void SetAllButton(bool isActive)
        {
            nextButton.enabled = isActive;
            homeButton.enabled = isActive;
            shareButton.enabled = isActive;
            closeADButton.enabled = isActive;
        }

        //显示宝箱窗口
        public void ShowRewardWindow()
        {
            SetAllButton(true);
            BaseUIWindow rewardPage = MonoSingleton<UIManager>.Instance.ShowWindow(UIWindowType.Reward_Page);
            rewardPage.HandleShow("OnSettlement");
        }

        public void HideRemoveAD()
        {
            closeADButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// Listeners are added on every enable and stripped with RemoveAllListeners on disable, so
        /// repeated showings do not stack duplicate click handlers.
        /// </summary>
        private void OnEnable()
        {
            nextButton.onClick.AddListener(PlayNextLevel); //绑定下一关卡的方法
            homeButton.onClick.AddListener(ShowHomepage); //绑定主页按钮方法
            shareButton.onClick.AddListener(OnClickShareButton);
            closeADButton.onClick.AddListener(OnClickRemoveADButton);

            // Paired with the RemoveListener in OnDisable, so a remove-ad purchase completed while
            // this screen is open hides the button at once.
            Messenger.AddListener(MessageDefines.OnPurchaseRemoveAD, HideRemoveAD);
        }

        private void OnDisable()
        {
            nextButton.onClick.RemoveAllListeners(); //解绑下一关卡方法
            homeButton.onClick.RemoveAllListeners(); //解绑主页按钮
            shareButton.onClick.RemoveAllListeners();
            closeADButton.onClick.RemoveAllListeners();

            Messenger.RemoveListener(MessageDefines.OnPurchaseRemoveAD, HideRemoveAD);
        }

        void OnClickRemoveADButton()
        {
            PurchaseRemoveAD();
        }

        //购买去广告
        void PurchaseRemoveAD()
        {
            // The click is logged before the purchase check, so taps made while purchasing is
            // unavailable are counted too; the same config entry supplies the product that is
            // bought.
            Singleton<EventLogger>.Instance.LogEventTotal("iap_click", "action", Singleton<RemoteDataManager>.Instance.mIapConfig.DiamondPurchaseItems[5].product_id);
            MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
            if (!CheckCanPurchase())
                return;
            LineGamePurchaseManager.Instance.OnPurchaseClicked(Singleton<RemoteDataManager>.Instance.mIapConfig.DiamondPurchaseItems[5].product_id);
        }

        bool CheckCanPurchase()
        {
            // When purchasing is unavailable the player sees the network tip on a lock page
            // instead of a store prompt.
            if (LineGamePurchaseManager.Instance.CanPurchase)
            {
                return true;
            }
            else
            {
                LockPageWindow lockPageWindow = MonoSingleton<UIManager>.Instance.ShowWindow<LockPageWindow>(UIWindowType.Lock_Page);
                lockPageWindow.UpdateWindow(MonoSingleton<LanguagesController>.Instance.GetTermTranslation("Net_tip"));
                return false;
            }

        }

        //播放下一关
        void PlayNextLevel()
        {
            // Popups are closed and the next level started before any ad or sound, so the
            // settlement screen is gone whether or not an ad shows.
            MonoSingleton<UIManager>.Instance.CloseAllPopUpWindow();
            MonoSingleton<LevelStyleManager>.Instance.PlayNextLevel();
            //触发插屏广告
            if (!isHaveBox)
            {
                // When OpenAD(0) returns true the click sound is skipped; when a box was shown the
                // ad attempt is skipped entirely.
                if (MonoSingleton<TriggerController>.Instance.OpenAD(0))
                    return;
                MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
            }
            else
            {
                MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
            }
        }

        //显示主页
        void ShowHomepage()
        {
            MonoSingleton<UIManager>.Instance.CloseAllWindow();
            // Clearing the play type makes a later OnShow return at once until a level mode is set
            // again.
            MonoSingleton<LevelStyleManager>.Instance.playType = PlayType.None;
            MonoSingleton<UIManager>.Instance.ShowWindow(UIWindowType.Home_Page);
            if (!isHaveBox)
            {
                if (MonoSingleton<TriggerController>.Instance.OpenAD(0))
                    return;
                MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
            }
            else
            {
                MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
            }
        }

        private void OnClickShareButton()
        {
            Singleton<EventLogger>.Instance.LogEventTotal("share_app", "action", "show");
            // Opening the share grants nothing by itself; the coin reward is in SuccessSare, which
            // checks the daily flag on its own.
            MonoSingleton<ThirdController>.Instance.ShareContent();
        }

        [SerializeField] private Image m_ShareTipImage;
        public void InitDailyShareTip()
        {
            // The tip shows only while todayShareGetCoins is exactly 1; any other value hides it.
            bool isShow = MonoSingleton<ServerGameData>.Instance.upd.todayShareGetCoins == 1;
            if (!isShow)
            {
                m_ShareTipImage.gameObject.SetActive(false);
            }
            else
            {
                m_ShareTipImage.gameObject.SetActive(true);
                // The language picks a localized tip sprite; both Chinese languages share one
                // sprite, and any other value leaves the current sprite unchanged.
                switch (MonoSingleton<LanguagesController>.Instance.type)
                {
                    case LanguageType.English:
                        m_ShareTipImage.sprite = Resources.Load<Sprite>("Sprites/Settlement/1E");
                        m_ShareTipImage.SetNativeSize();
                        m_ShareTipImage.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -55);
                        break;
                    case LanguageType.ChineseSimplified:
                    case LanguageType.ChineseTraditional:
                        m_ShareTipImage.sprite = Resources.Load<Sprite>("Sprites/Settlement/2C");
                        m_ShareTipImage.SetNativeSize();
                        m_ShareTipImage.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -55);
                        break;
                    case LanguageType.Japanese:
                        m_ShareTipImage.sprite = Resources.Load<Sprite>("Sprites/Settlement/3J");
                        m_ShareTipImage.SetNativeSize();
                        m_ShareTipImage.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -55);
                        break;
                    case LanguageType.Russian:
                        m_ShareTipImage.sprite = Resources.Load<Sprite>("Sprites/Settlement/4R");
                        m_ShareTipImage.SetNativeSize();
                        // Russian and Korean tips sit lower, at -75, than the other languages'
                        // -55.
                        m_ShareTipImage.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -75);
                        break;
                    case LanguageType.Korean:
                        m_ShareTipImage.sprite = Resources.Load<Sprite>("Sprites/Settlement/5K");
                        m_ShareTipImage.SetNativeSize();
                        m_ShareTipImage.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -75);
                        break;
                }
            }
        }

        public void SuccessSare()
        {
            // Only an unclaimed daily share (flag 1) pays out, so calls after the first give
            // nothing until the flag is set to 1 again.
            if (MonoSingleton<ServerGameData>.Instance.upd.todayShareGetCoins != 1)
                return;
            BaseUIWindow window = MonoSingleton<UIManager>.Instance.ShowWindow(UIWindowType.Reward_Page);
            window.HandleShow("gold_50");
            // Clearing the flag locally and then refreshing the tip hides it at once; PushNotify
            // and Notify then pass the claimed share state on through Networker.
            MonoSingleton<ServerGameData>.Instance.upd.todayShareGetCoins = 0;
            InitDailyShareTip();
            Singleton<Networker>.Instance.PushNotify("share", "0");
            Singleton<Networker>.Instance.Notify();
            Singleton<EventLogger>.Instance.LogEventTotal("share_reward", "action", "show");
        }
    }
}
