/*
 * Runs game startup and session-wide services. Awake touches the other singletons and listens for
 * game data. Init is a once-per-process coroutine that starts the SDKs, loads the sale and
 * purchase JSON, starts the device-info fetch and subscribes StartPlay to the loading-finished
 * message, which opens the main scene. Ad reporting starts only once three flags are all true
 * (AppsFlyer conversion data, game data received, device info fetched), whichever arrives last. It
 * also keeps the tutorial step and function-unlock highlights in PlayerPrefs, blocks UI input
 * during tutorial steps by toggling the EventSystem, and on pause or resume saves prefs and swaps
 * local notifications.
 */
namespace fenvovia
{
    using System;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.Events;

    public class GameController : MonoSingleton<GameController>
    {
        public static bool isFirstLogin;
        /// <summary>
        /// Set true once the main scene and home windows have been shown after loading.
        /// </summary>
        public static bool isLogin;
        /// <summary>
        /// Static, so Init runs its body once per process even if this component is created again.
        /// </summary>
        private static bool mInit;
        /// <summary>
        /// Keeps AdReportUtil.InitGiftFireTrack from being called more than once.
        /// </summary>
        private bool mInitAdReporter;
        private Transform m_EventSystem;
        public ShowDebugInPhone debugInPhone;
        /// <summary>
        /// The three flags from here on gate checkInitReporter; each is set either by its callback
        /// or in Init from a value CommonDataManager already holds.
        /// </summary>
        private bool loginSuccess;
        private bool fetchSuccess;
        private bool appsFlyerSuccess;
        private static AppsFlyerPlugin appsflyerPlugin;

        /// <summary>
        /// Advances the stored tutorial step, which defaults to 1, so the first call stores 2. It
        /// then re-enables the UI input that bCheckGuidance disabled.
        /// </summary>
        public void AfterOneStepGuidance()
        {
            int step = PlayerPrefs.GetInt("Guidance", 1);
            PlayerPrefs.SetInt("Guidance", step + 1);
            this.bIsBlockingUIClickEventWhileGuidance(false);
        }

        private void Awake()
        {
            Debugger.IsLog = false;
            // GameDataGet marks login as done and retries the ad-reporter check.
            Messenger.AddListener(MessageDefines.GameDataGet, new Action(this.GameDataGet));
            // Each line reads a singleton's Instance and calls CheckExist on it, so these managers
            // are reached during this Awake.
            MonoSingleton<TriggerController>.Instance.CheckExist();
            MonoSingleton<RewardItemsInfo>.Instance.CheckExist();
            MonoSingleton<ServerGameData>.Instance.CheckExist();
            MonoSingleton<NetLinkManager>.Instance.CheckExist();
            MonoSingleton<GameWindowBeginningQueuer>.Instance.CheckExist();
            MonoSingleton<TimeHelper>.Instance.CheckExist();
            MonoSingleton<VipController>.Instance.CheckExist();
            MonoSingleton<HeadIconManager>.Instance.CheckExist();
            MonoSingleton<RankManager>.Instance.CheckExist();
            MonoSingleton<EmailManager>.Instance.CheckExist();
            MonoSingleton<RandomLevelActivityManager>.Instance.CheckExist();
            // Adds the on-screen debug component only while logging is on.
            if (Debugger.IsLog)
            {
                this.debugInPhone = base.gameObject.AddComponent<ShowDebugInPhone>();
            }
        }

        /// <summary>
        /// Blocks all UI clicks by disabling the EventSystem found as a sibling under this object's
        /// parent, or re-enables it. The lookup runs once and is cached, so the parent must have a
        /// child named EventSystem.
        /// </summary>
        public void bIsBlockingUIClickEventWhileGuidance(bool bBlock)
        {
            if (m_EventSystem == null)
            {
                m_EventSystem = base.transform.parent.Find("EventSystem");
            }
            m_EventSystem.gameObject.SetActive(!bBlock);
        }

        /// <summary>
        /// Compares SettlementController's count with the server's unlock threshold for the
        /// function. An enum value without a case keeps -1, so it counts as open for any count of
        /// zero or more. Example: count 3 and m_nUnlockSign 5 give false, and with bShowTip the
        /// lock window shows the PassCondition text formatted with 5.
        /// </summary>
        public bool bIsFunctionOpen(ENUM_FUNCTION_UNLOCK emType, bool bShowTip = false)
        {
            int count = MonoSingleton<SettlementController>.Instance.GetCount();
            int unlockCount = -1;
            switch (emType)
            {
                case ENUM_FUNCTION_UNLOCK.EM_SIGN:
                    unlockCount = MonoSingleton<ServerGameData>.Instance.data.m_nUnlockSign;
                    break;

                case ENUM_FUNCTION_UNLOCK.EM_ACHIEVEMENT:
                    unlockCount = MonoSingleton<ServerGameData>.Instance.data.m_nUnlockAchievement;
                    break;

                case ENUM_FUNCTION_UNLOCK.EM_RANK:
                    unlockCount = MonoSingleton<ServerGameData>.Instance.data.m_nUnlockGlobalAndFriandRank;
                    break;

                case ENUM_FUNCTION_UNLOCK.EM_RANDOM_ACTIVITY:
                    unlockCount = MonoSingleton<ServerGameData>.Instance.data.m_nUnlcokActivity;
                    break;
            }
            bool isOpen = count >= unlockCount;
            if (!isOpen && bShowTip)
            {
                LockPageWindow window = MonoSingleton<UIManager>.Instance.ShowWindow<LockPageWindow>(UIWindowType.Lock_Page);
                string translation = MonoSingleton<LanguagesController>.Instance.GetTermTranslation("PassCondition");
                translation = string.Format(translation, unlockCount);
                window.UpdateWindow(translation);
            }
            return isOpen;
        }

        /// <summary>
        /// A missing or empty FuncUnlock&lt;enum name&gt; key means the function has not been
        /// tapped yet; SetRecordFuncClicked writes that key.
        /// </summary>
        private bool bIsFuncUnClicked(ENUM_FUNCTION_UNLOCK enumType)
        {
            return (PlayerPrefs.GetString("FuncUnlock" + enumType, string.Empty) == string.Empty);
        }

        /// <summary>
        /// Steps 1 to 4 are tutorial steps; from 5 on the tutorial is over.
        /// </summary>
        public bool bShowGuidance()
        {
            int step = PlayerPrefs.GetInt("Guidance", 1);
            return (step < 5);
        }

        /// <summary>
        /// Returns true and blocks UI input only when nStep equals the stored step and
        /// SettlementController's count is at most 1. A step mismatch unblocks input, while a count
        /// above 1 returns false without touching input. With bFirst an unfinished tutorial
        /// restarts at 1: for example, stored step 3 with bFirst and nStep 1 returns true.
        /// </summary>
        public bool bCheckGuidance(int nStep, bool bFirst = false)
        {
            if (MonoSingleton<SettlementController>.Instance.GetCount() > 1)
            {
                return false;
            }
            int step = PlayerPrefs.GetInt("Guidance", 1);
            if (bFirst && (step < 5))
            {
                step = 1;
                PlayerPrefs.SetInt("Guidance", 1);
            }
            if (nStep != step)
            {
                this.bIsBlockingUIClickEventWhileGuidance(false);
                return false;
            }
            this.bIsBlockingUIClickEventWhileGuidance(true);
            return true;
        }

        /// <summary>
        /// Starts gift ad tracking once all three prerequisites are in, whichever arrives last.
        /// </summary>
        private void checkInitReporter()
        {
            if ((this.fetchSuccess && this.loginSuccess) && (this.appsFlyerSuccess && !this.mInitAdReporter))
            {
                AdReportUtil.InitGiftFireTrack();
                this.mInitAdReporter = true;
            }
        }

        /// <summary>
        /// Shows Panel/LockImage while the function is locked, and Panel/light only while it is
        /// open and not yet tapped. Either child may be absent.
        /// </summary>
        public void CheckFunctionOpenAndFirstOpen(Transform trans, ENUM_FUNCTION_UNLOCK enumType)
        {
            if (trans != null)
            {
                bool isOpen = this.bIsFunctionOpen(enumType, false);
                Transform lockImage = trans.Find("Panel/LockImage");
                if (lockImage != null)
                {
                    lockImage.gameObject.SetActive(!isOpen);
                }
                Transform highlight = trans.Find("Panel/light");
                if (highlight != null)
                {
                    highlight.gameObject.SetActive(isOpen && this.bIsFuncUnClicked(enumType));
                }
            }
        }

        /// <summary>
        /// AppsFlyer conversion callback; the data string is not used, only its arrival counts.
        /// </summary>
        public void ConversionData(string data)
        {
            Debug.Log("AppsFlyer  GameController:ConversionData  ");
            this.appsFlyerSuccess = true;
            this.checkInitReporter();
        }

        private void GameDataGet()
        {
            this.loginSuccess = true;
            this.checkInitReporter();
        }

        /// <summary>
        /// Coroutine that LoadingProcessController.StartLoad waits on; the yields spread the work
        /// over several frames.
        /// </summary>
        public IEnumerator Init()
        {
            if (mInit)
            {
                yield break;
            }
            mInit = true;
            // The screen stays on while the game runs.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            try
            {
                Singleton<EventLogger>.Instance.Init("group_0");
                MyFaceBookManager.InitFBSDK();
                appsflyerPlugin = new AppsFlyerPlugin();
                appsflyerPlugin.Init(AppConfig.AppsFlyer, AppConfig.AppId, new AppsFlyerTrackerCallbacks.ReceiveConversionData(ConversionData));
                this.InitBuglySDK();
                global::MonoSingleton<AdMediationManager>.Instance.Preload();
            }
            catch (Exception)
            {
                throw;
            }
            yield return new WaitForEndOfFrame();
            TextAsset csvTextAsset = null;
            // Both text assets must exist under Resources/Json, because their text is read without
            // a null check.
            csvTextAsset = Resources.Load("Json/Remove") as TextAsset;
            TextAsset purchaserTextAsset = Resources.Load("Json/PurchaseItems") as TextAsset;
            string saleList = csvTextAsset.text;
            yield return new WaitForEndOfFrame();
            // RemoteDataManager receives the Remove list and the purchase item JSON together.
            Singleton<RemoteDataManager>.Instance.FromJson(saleList, purchaserTextAsset.text);
            yield return new WaitForSeconds(0.2f);
            AdReportUtil.InitGiftCustomEvent();
            yield return new WaitForEndOfFrame();
            // This subscription happens before Init completes, and LoadingProcessController
            // broadcasts OnLoadingFinish only after Init completes, so StartPlay is reached.
            Messenger.AddListener(MessageDefines.OnLoadingFinish, new Action(this.StartPlay));
            yield return new WaitForEndOfFrame();
            // The fetch runs asynchronously; its callback sets fetchSuccess later.
            this.strartFetch();
            // Values CommonDataManager already holds set the flags right away, so ad reporting can
            // start without waiting for the callbacks.
            if (!string.IsNullOrEmpty(Singleton<CommonDataManager>.Instance.AppflyerInfo))
            {
                this.appsFlyerSuccess = true;
            }
            if (!string.IsNullOrEmpty(Singleton<CommonDataManager>.Instance.UserID))
            {
                this.loginSuccess = true;
            }
            if (!string.IsNullOrEmpty(Singleton<CommonDataManager>.Instance.AdvertiseId))
            {
                this.fetchSuccess = true;
            }
            yield return new WaitForEndOfFrame();
            this.checkInitReporter();
            Singleton<EventLogger>.Instance.LogEventTotal("game_open", "action", "Open", false);
            Application.targetFrameRate = 60;
        }

        private void InitBuglySDK()
        {
            BuglyAgent.EnableExceptionHandler();
        }

        /// <summary>
        /// On resume, a pending rate-app flag is consumed once: it is cleared before the reward
        /// window opens with gold_100. Prefs are saved and notifications are rescheduled on both
        /// pause and resume.
        /// </summary>
        private void OnApplicationPause(bool isPause)
        {
            if (!isPause)
            {
                if (MonoSingleton<TriggerController>.Instance.goto_RateApp)
                {
                    MonoSingleton<TriggerController>.Instance.goto_RateApp = false;
                    BaseUIWindow window = MonoSingleton<UIManager>.Instance.ShowWindow(UIWindowType.Reward_Page);
                    window.HandleShow("gold_100");
                    MonoSingleton<TriggerController>.Instance.SetRatedAppSymbol(false);
                }
            }
            CustomPlayerPrefs.Instance.SaveToDisk(true);
            this.RegisterLocalNotifaction(isPause);
        }

        /// <summary>
        /// Uses the fixed IDs 1 and 2, so resuming cancels the same notifications that pausing
        /// scheduled.
        /// </summary>
        private void RegisterLocalNotifaction(bool bPause)
        {
            if (!bPause)
            {
                LocalNotification.CancelNotification(1);
                LocalNotification.CancelNotification(2);
                LocalNotification.ClearNotifications();
            }
            else
            {
                Color32 background = new Color32(0xff, 0x44, 0x44, 0xff);
                // Six hours in milliseconds: 6 × 3600 × 1000 = 21,600,000.
                long notifyTime = (6 * 3600) * 1000;
                string termTranslation = MonoSingleton<LanguagesController>.Instance.GetTermTranslation("Notification_Energy");
                LocalNotification.SendNotification(1, notifyTime, "Line Puzzledom", termTranslation, background, true, true, true, string.Empty, null, "default", new LocalNotification.Action[0]);
                // Delay equals the time left today; for example, 2.5 hours left gives 9,000 s,
                // sent as 9,000,000 ms.
                TimeSpan todayLeftTime = TimeHelper.GetTodayLeftTime();
                long dailyNotifyTime = (long) (todayLeftTime.TotalSeconds * 1000.0);
                string dailyTranslation = MonoSingleton<LanguagesController>.Instance.GetTermTranslation("Notification_Daily");
                LocalNotification.SendNotification(2, dailyNotifyTime, "Line Puzzledom", dailyTranslation, background, true, true, true, string.Empty, null, "default", new LocalNotification.Action[0]);
            }
        }

        /// <summary>
        /// Records the first tap on a function under FuncUnlock&lt;enum name&gt; and hides its
        /// highlight; later calls change nothing.
        /// </summary>
        public void SetRecordFuncClicked(Transform trans, ENUM_FUNCTION_UNLOCK enumType)
        {
            if (trans != null)
            {
                if (PlayerPrefs.GetString("FuncUnlock" + enumType, string.Empty) == string.Empty)
                {
                    PlayerPrefs.SetString("FuncUnlock" + enumType, "Clicked");
                    Transform highlight = trans.Find("Panel/light");
                    if (highlight != null)
                    {
                        highlight.gameObject.SetActive(false);
                    }
                }
            }
        }

        private void strartFetch()
        {
            // The success argument is ignored, so fetchSuccess is set whatever the outcome. An
            // advertising ID CommonDataManager already holds is kept; the fetched one fills it
            // only when it is empty.
            GiftDeviceCommonInfoFetcher.StartFetch(success => {
                if (string.IsNullOrEmpty(Singleton<CommonDataManager>.Instance.AdvertiseId) && !string.IsNullOrEmpty(GiftDeviceCommonInfoFetcher.AdvertiseId()))
                {
                    Singleton<CommonDataManager>.Instance.AdvertiseId = GiftDeviceCommonInfoFetcher.AdvertiseId();
                }
                this.fetchSuccess = true;
                this.checkInitReporter();
            });
        }

        /// <summary>
        /// Handler for OnLoadingFinish; window setup waits for the main scene load callback.
        /// </summary>
        private void StartPlay()
        {
            MonoSingleton<ScenesManager>.Instance.LoadMainScene(new UnityAction(this.StartPlayCallBack));
        }

        /// <summary>
        /// Opens the background, cash panel and home windows, logs the start event and marks the
        /// session as logged in.
        /// </summary>
        private void StartPlayCallBack()
        {
            MonoSingleton<UIManager>.Instance.ShowWindow(UIWindowType.BackGround_Page);
            MonoSingleton<UIManager>.Instance.ShowWindow(UIWindowType.CashPanel_Page);
            MonoSingleton<UIManager>.Instance.ShowWindow(UIWindowType.Home_Page);
            Singleton<EventLogger>.Instance.LogEventTotal("main_window", "action", "start", false);
            isLogin = true;
            MonoSingleton<EmailManager>.Instance.RefreshUnReadEmailInMain();
        }
    }
}
