/*
 * Runs the in-level HUD for the square-block game. Awake wires the buttons once, and
 * OnEnable/OnDisable add and remove a matching set of Messenger listeners. OnShow refreshes the
 * title, badges and optional buttons for the current LevelStyleManager play type. Clicks and
 * broadcast messages go to small handlers that either open another UI window, broadcast a reset or
 * restore request, or toggle GameObjects. PlayLihua and CloseLihua share the isPlayingLihua flag.
 * CanHandleWindow reads that flag to block reset, restore, back, gift and discspinning actions
 * while the effect runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace fenvovia
{
    public class SquareBlockPlayWindow : BaseUIWindow
    {
        /// <summary>
        /// resetButton and restoreButton are null-checked before use, so they may be left
        /// unassigned. The other buttons and objects are used without checks and need inspector
        /// references.
        /// </summary>
        [SerializeField]
        private Button resetButton = null;
        [SerializeField]
        private Button backButton = null;
        [SerializeField]
        private Button settingButton = null;
        /// <summary>
        /// OnceGrayButton is driven through AddButtonListener, Enable and Disable instead of an
        /// onClick event.
        /// </summary>
        [SerializeField]
        private OnceGrayButton restoreButton = null;
        [SerializeField]
        private Button giftButton = null;
        [SerializeField]
        private Button discspinningButton = null;
        [SerializeField]
        private Text title = null;
        [SerializeField]
        private AutoTextBackground levelText = null;
        /// <summary>
        /// Shown by PlayLihua, and hidden both by CloseLihua and at the start of every OnShow.
        /// </summary>
        [SerializeField]
        private GameObject lihua = null;
        [SerializeField]
        private Animator animator = null;

        [SerializeField]
        private Button signButton = null;
        [SerializeField]
        private Button achieveButton = null;

        /// <summary>
        /// Toggled together with lihua, so it is active exactly while isPlayingLihua is true.
        /// </summary>
        [SerializeField]
        private GameObject disMask = null;

        [SerializeField]
        private GameObject signNew = null;
        [SerializeField]
        private GameObject achieveNew = null;

        /// <summary>
        /// OnShow activates exactly one of these two by play type. Note that CheckFunctionOpen
        /// locates the normal rank button by child name, not through this field.
        /// </summary>
        [SerializeField]
        private GameObject rankBtn = null;
        [SerializeField]
        private GameObject activityRankBtn = null;

        /// <summary>
        /// Initialised and shown only in Normal play; OnShow hides it in Activity play.
        /// </summary>
        [SerializeField]
        private ActivityButton _activityButton = null;

        /// <summary>
        /// True from PlayLihua until CloseLihua completes; CanHandleWindow refuses input while it
        /// is set.
        /// </summary>
        private bool isPlayingLihua = false;
        /// <summary>
        /// Filled lazily in CheckFunctionOpen by looking up the child "Rank_Button". It stays null,
        /// and is looked up again on the next call, until that child exists.
        /// </summary>
        private Transform m_RankTrans;
        private Transform m_ButtonActiviey;
        /// <summary>
        /// Keeps the pending hide coroutine so a repeated PlayLihua can stop it before starting a
        /// new one; CloseLihua clears it on completion.
        /// </summary>
        private Coroutine closeLihuaCoroutine;

        private bool needShowDiscspinningButton = false;
        private bool needShowGiftButton = false;
        
        /// <summary>
        /// Runs once per instance, so these onClick listeners are added once and never removed.
        /// </summary>
        public override void Awake()
        {
            base.Awake();
            if (resetButton != null)
            {
                resetButton.onClick.AddListener(ResetSquareBlocks);
            }
            if (restoreButton != null)
            {
                restoreButton.AddButtonListener(RestoreSquareBlocks);
            }
            backButton.onClick.AddListener(OnClickBackButton);
            settingButton.onClick.AddListener(OpenSettingWindow);
            giftButton.onClick.AddListener(OpenGiftWindow);
            discspinningButton.onClick.AddListener(OpenDiscspinningWindow);

            signButton.onClick.AddListener(OnClickSignButton);
            achieveButton.onClick.AddListener(OnClickAchieveButton);
        }

        /// <summary>
        /// Every subscription here has a matching removal in OnDisable. The restore listener is
        /// conditional on restoreButton in both places so the add and remove stay paired, and any
        /// new message added here needs the same removal there.
        /// </summary>
        private void OnEnable()
        {
            if (restoreButton != null)
            {
                Messenger<bool>.AddListener(MessageDefines.SwitchRestoreSquareBlocksButton, SwitchRestoreSquareBlocksButton);
            }
            Messenger<bool>.AddListener(MessageDefines.ShowGiftButton, ShowGiftButton);
            Messenger<bool>.AddListener(MessageDefines.ShowDiscspinningButton, ShowDiscspinningButton);
            Messenger.AddListener(MessageDefines.PlayLihua, PlayLihua);
            
            Messenger<NewBieState>.AddListener(MessageDefines.NewbieTip, NewbieTip);

            Messenger.AddListener(MessageDefines.OnChangeLanguage, LanguageCall);
            
            Messenger.AddListener(MessageDefines.PassNewLevel, CheckFunctionOpen);

            Messenger<bool>.AddListener(MessageDefines.ShowSignNewIcon, ShowSignNew);
            Messenger<bool>.AddListener(MessageDefines.ShowAchieveNewIcon, ShowAchieveNew);

            Messenger.AddListener(MessageDefines.OnActivityConfigChange, UpdateActivityButton);
            Messenger.AddListener(MessageDefines.OnActivityStart, UpdateActivityButton);
            Messenger.AddListener(MessageDefines.OnActivityEnd, UpdateActivityButton);
            Messenger.AddListener(MessageDefines.OnActivityEndReward, UpdateActivityButton);
            Messenger.AddListener(MessageDefines.OnClaimActivityReward, UpdateActivityButton);
            Messenger.AddListener(MessageDefines.SignActiveShowUp, SignPageActiveShowUp);

            Messenger.AddListener(MessageDefines.GetServerUnlockLevel, GetServerUnlockFunction);

        }

        private void OnDisable()
        {
            if (restoreButton != null)
            {
                Messenger<bool>.RemoveListener(MessageDefines.SwitchRestoreSquareBlocksButton, SwitchRestoreSquareBlocksButton);
            }
            Messenger<bool>.RemoveListener(MessageDefines.ShowGiftButton, ShowGiftButton);
            Messenger<bool>.RemoveListener(MessageDefines.ShowDiscspinningButton, ShowDiscspinningButton);
            Messenger.RemoveListener(MessageDefines.PlayLihua, PlayLihua);
            
            Messenger<NewBieState>.RemoveListener(MessageDefines.NewbieTip, NewbieTip);

            Messenger.RemoveListener(MessageDefines.OnChangeLanguage, LanguageCall);
            
            Messenger.RemoveListener(MessageDefines.PassNewLevel, CheckFunctionOpen);

            Messenger<bool>.RemoveListener(MessageDefines.ShowSignNewIcon, ShowSignNew);
            Messenger<bool>.RemoveListener(MessageDefines.ShowAchieveNewIcon, ShowAchieveNew);

            Messenger.RemoveListener(MessageDefines.OnActivityConfigChange, UpdateActivityButton);
            Messenger.RemoveListener(MessageDefines.OnActivityStart, UpdateActivityButton);
            Messenger.RemoveListener(MessageDefines.OnActivityEnd, UpdateActivityButton);
            Messenger.RemoveListener(MessageDefines.OnActivityEndReward, UpdateActivityButton);
            Messenger.RemoveListener(MessageDefines.OnClaimActivityReward, UpdateActivityButton);
            Messenger.RemoveListener(MessageDefines.SignActiveShowUp, SignPageActiveShowUp);

            Messenger.RemoveListener(MessageDefines.GetServerUnlockLevel, GetServerUnlockFunction);
        }

        /// <summary>
        /// While another window covers this one, the escape message no longer routes to
        /// OnClickBackButton, and listeners are told the window is covered.
        /// </summary>
        public override void OnCover()
        {
            base.OnCover();
            Messenger.RemoveListener(MessageDefines.OnClickSystemEscape, OnClickBackButton);
            OnCoverStateChange(true);
        }

        /// <summary>
        /// The escape listener is only added here, not in OnEnable, so escape reaches
        /// OnClickBackButton only after the window has been recovered at least once.
        /// </summary>
        public override void OnRecover()
        {
            base.OnRecover();
            Messenger.AddListener(MessageDefines.OnClickSystemEscape, OnClickBackButton);
            OnCoverStateChange(false);
        }

        #region 签到 成就

        /// <summary>
        /// The click sound plays before the unlock check, so tapping a locked feature still sounds.
        /// Only an open feature is recorded as used and opens Sign_Page.
        /// </summary>
        private void OnClickSignButton()
        {
            MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
            if(!MonoSingleton<GameController>.Instance.bIsFunctionOpen(ENUM_FUNCTION_UNLOCK.EM_SIGN, true))
            {
                return;
            }
            MonoSingleton<GameController>.Instance.SetRecordFuncClicked(signButton.transform, ENUM_FUNCTION_UNLOCK.EM_SIGN);//记录功能使用
            UIManager.Instance.ShowWindow(UIWindowType.Sign_Page);
        }
        /// <summary>
        /// Triggered by the SignActiveShowUp message, this records the sign feature as used without
        /// opening any page.
        /// </summary>
        private void SignPageActiveShowUp()
        {
            MonoSingleton<GameController>.Instance.SetRecordFuncClicked(signButton.transform, ENUM_FUNCTION_UNLOCK.EM_SIGN);//记录功能使用
        }
        private void OnClickAchieveButton()
        {
            MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
            if (!MonoSingleton<GameController>.Instance.bIsFunctionOpen( ENUM_FUNCTION_UNLOCK.EM_ACHIEVEMENT, true))
            {
                return;
            }
            MonoSingleton<GameController>.Instance.SetRecordFuncClicked(achieveButton.transform, ENUM_FUNCTION_UNLOCK.EM_ACHIEVEMENT);//记录功能使用
            UIManager.Instance.ShowWindow(UIWindowType.Achievement_Page);
        }

        /// <summary>
        /// Broadcasts only when CheckListener reports a subscriber to the cover-state message.
        /// </summary>
        private void OnCoverStateChange(bool isCover)
        {
            if (Messenger<bool>.CheckListener(MessageDefines.OnChangePlayWindowCoverState))
            {
                Messenger<bool>.Broadcast(MessageDefines.OnChangePlayWindowCoverState, isCover);
            }
        }

        #endregion


        /// <summary>
        /// In Normal play the title becomes the translated "Level" plus the level number, and the
        /// sub label becomes "Stage" plus the index from GetIndex. In Activity play the number is
        /// the activity score plus one, so a score of 4 shows level 5, and the empty text hides the
        /// sub label. Any other play type leaves the title and rank buttons as they were.
        /// </summary>
        public override void OnShow()
        {
            base.OnShow();
            switch(LevelStyleManager.Instance.playType)
            {
                case PlayType.Normal:
                    var curLevelIndexManager = LevelStyleManager.Instance.GetCurrentLevelIndexManager();
                    int level = curLevelIndexManager.GetCurrentLevel();
                    int finalIndex = LevelStyleManager.Instance.GetIndex(LevelStyleManager.Instance.gameType, curLevelIndexManager);
                    UpdateWindowValues(level, LanguagesController.Instance.GetTermTranslation("Stage") + " " + finalIndex);
                    rankBtn.gameObject.SetActive(true);
                    activityRankBtn.gameObject.SetActive(false);
                    break;
                case PlayType.Activity:
                    UpdateWindowValues(RandomLevelActivityManager.Instance.GetActivityScore() + 1 , string.Empty );
                    rankBtn.gameObject.SetActive(false);
                    activityRankBtn.gameObject.SetActive(true);
                    break;
            }

            // These managers set the initial visibility; later ShowGiftButton and
            // ShowDiscspinningButton messages override it while the window stays enabled.
            ShowGiftButton(GiftManager.Instance.GetGiftButtonIsShow());
            ShowDiscspinningButton(DiscspinningManager.Instance.GetDiscspinningButtonIsShow());

            // Clears any leftover effect state so the guarded buttons respond as soon as the
            // window is shown.
            lihua.SetActive(false);
            isPlayingLihua = false;
            disMask.SetActive(false);

            ShowSignNew(SignManager.Instance.NeedShowNew);
            ShowAchieveNew(AchievementController.Instance.NeedShowNewIcon);
            
            // Normal play refreshes the activity button and Activity play hides it; any other play
            // type leaves it untouched.
            if (LevelStyleManager.Instance.playType == PlayType.Normal)
            {
                UpdateActivityButton();
            }
            else if (LevelStyleManager.Instance.playType == PlayType.Activity)
            {
                _activityButton.gameObject.SetActive(false);
            }

            // Runs last so lock states and "new" badges reflect any unlock that happened while the
            // window was hidden.
            CheckFunctionOpen();
        }
        /// <summary>
        /// Fires on the GetServerUnlockLevel message and repeats the same unlock and badge pass.
        /// </summary>
        private void GetServerUnlockFunction()
        {
            CheckFunctionOpen();
        }

        /// <summary>
        /// Activity messages are ignored outside Normal play. The button state is chosen by time,
        /// and the window is inclusive at both ends. For example, with start 1000 and end 2000, a
        /// "now" of 2000 gives Start. A "now" of 2001 gives End if NeedShowReward is true, and Show
        /// otherwise.
        /// </summary>
        private void UpdateActivityButton()
        {
            if (LevelStyleManager.Instance.playType != PlayType.Normal)
            {
                return;
            }

            double startTime = RandomLevelActivityManager.Instance.GetActivityStartTime();
            double endTime = RandomLevelActivityManager.Instance.GetActivityEndTime();
            _activityButton.gameObject.SetActive(true);
            double now = TimeHelper.GetLocalUTCSeconds();
            if (now >= startTime && now <= endTime)
            {
                _activityButton.Init(ActivityButtonState.Start);
            }
            else if (RandomLevelActivityManager.Instance.NeedShowReward())
            {
                _activityButton.Init(ActivityButtonState.End);
            }
            else
            {
                _activityButton.Init(ActivityButtonState.Show);
            }
        }

        /// <summary>
        /// Hands each feature's transform to GameController for its lock and first-open handling.
        /// The activity button and the activity rank button are both checked against
        /// EM_RANDOM_ACTIVITY. The badges are then re-evaluated because the unlock state may just
        /// have changed.
        /// </summary>
        public void CheckFunctionOpen()
        {
            GameController.Instance.CheckFunctionOpenAndFirstOpen(achieveButton.transform, ENUM_FUNCTION_UNLOCK.EM_ACHIEVEMENT); //成就 
            GameController.Instance.CheckFunctionOpenAndFirstOpen(signButton.transform, ENUM_FUNCTION_UNLOCK.EM_SIGN); //签到

            // transform.Find searches only direct children by name, and the result is cached once
            // found.
            if(m_RankTrans == null)
            {
                m_RankTrans = transform.Find("Rank_Button");
            }
            GameController.Instance.CheckFunctionOpenAndFirstOpen(m_RankTrans.transform, ENUM_FUNCTION_UNLOCK.EM_RANK);//排行
            if (m_ButtonActiviey == null)
            {
                m_ButtonActiviey = _activityButton.transform;
            }
            GameController.Instance.CheckFunctionOpenAndFirstOpen(m_ButtonActiviey.transform, ENUM_FUNCTION_UNLOCK.EM_RANDOM_ACTIVITY);//随机关活动
            GameController.Instance.CheckFunctionOpenAndFirstOpen(activityRankBtn.transform, ENUM_FUNCTION_UNLOCK.EM_RANDOM_ACTIVITY);//随机关活动排行

            //PassNewLevel时激活new图标
            ShowSignNew(SignManager.Instance.NeedShowNew);
            ShowAchieveNew(AchievementController.Instance.NeedShowNewIcon);
        }
        /// <summary>
        /// Shows the badge only when it is requested and the sign feature is unlocked, so badge
        /// messages for a locked feature stay hidden.
        /// </summary>
        private void ShowSignNew(bool isShow)
        {
            signNew.SetActive(isShow && GameController.Instance.bIsFunctionOpen(ENUM_FUNCTION_UNLOCK.EM_SIGN, false));
        }
        /// <summary>
        /// Same rule as ShowSignNew, applied to the achievement feature.
        /// </summary>
        private void ShowAchieveNew(bool isShow)
        {
            achieveNew.SetActive(isShow && GameController.Instance.bIsFunctionOpen( ENUM_FUNCTION_UNLOCK.EM_ACHIEVEMENT,false));
        }
        private void ShowGiftButton(bool isShow)
        {
            giftButton.gameObject.SetActive(isShow);
        }

        private void ShowDiscspinningButton(bool isShow)
        {
            discspinningButton.gameObject.SetActive(isShow);
        }

        /// <summary>
        /// A negative level leaves the title text unchanged. Activity play always hides the sub
        /// label whatever text is passed, and other play types leave it as it is.
        /// </summary>
        public void UpdateWindowValues(int level,string leveltext)
        {
            if(level >= 0)
                title.text = MonoSingleton<LanguagesController>.Instance.GetTermTranslation("Level") + " " + level.ToString();
            switch(LevelStyleManager.Instance.playType)
            {
                case PlayType.Normal:
                    if (!string.IsNullOrEmpty(leveltext))
                    {
                        levelText.gameObject.SetActive(true);
                        levelText.UpdateText(leveltext);
                    }
                    else
                    {
                        levelText.gameObject.SetActive(false);
                    }
                    break;
                case PlayType.Activity:
                    levelText.gameObject.SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// Rebuilds the labels in the new language, as OnShow does for the play type.
        /// </summary>
        public void LanguageCall()
        {
            // Only Activity play is tested. Every other play type, None included, takes the Normal
            // path below, unlike OnShow, which ignores types other than Normal and Activity.
            if (LevelStyleManager.Instance.playType == PlayType.Activity)
            {
                UpdateWindowValues(RandomLevelActivityManager.Instance.GetActivityScore() + 1, string.Empty);
                return;
            }
            var curLevelIndexManager = LevelStyleManager.Instance.GetCurrentLevelIndexManager();
            int finalIndex = LevelStyleManager.Instance.GetIndex(LevelStyleManager.Instance.gameType, curLevelIndexManager);

            UpdateWindowValues(curLevelIndexManager.GetCurrentLevel(), LanguagesController.Instance.GetTermTranslation("Stage") + " " + finalIndex);

        }

        /// <summary>
        /// The guard comes before the sound, so clicks blocked during the effect are silent. The
        /// broadcast is sent without the CheckListener test used in OnCoverStateChange.
        /// </summary>
        private void ResetSquareBlocks()
        {
            if (!CanHandleWindow())
            {
                return;
            }
            MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
            Messenger.Broadcast(MessageDefines.ResetSquareBlocks);
        }

        private void RestoreSquareBlocks()
        {
            if (!CanHandleWindow())
            {
                return;
            }
            MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
            Messenger.Broadcast(MessageDefines.RestoreSquareBlocks);
        }

        /// <summary>
        /// This also handles the escape message once OnRecover has subscribed it. Activity play
        /// resets playType to None before going home, so code that runs afterwards sees None. Other
        /// play types do nothing and make no sound.
        /// </summary>
        private void OnClickBackButton()
        {
            if (!CanHandleWindow())
            {
                return;
            }

            switch (LevelStyleManager.Instance.playType)
            {
                case PlayType.Normal:
                    MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
                    UIManager.Instance.ShowWindow(UIWindowType.LevelIndex_Page);
                    break;
                case PlayType.Activity:
                    MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
                    LevelStyleManager.Instance.playType = PlayType.None;
                    UIManager.Instance.ShowWindow(UIWindowType.Home_Page);
                    break;
            }
        }
     
        /// <summary>
        /// Unlike the reset, back, gift and discspinning handlers, this does not consult
        /// CanHandleWindow.
        /// </summary>
        private void OpenSettingWindow()
        {
            MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
            UIManager.Instance.ShowWindow(UIWindowType.Setting_Page);
        }

        /// <summary>
        /// Subscribed only when restoreButton is non-null, so it needs no null check here.
        /// </summary>
        private void SwitchRestoreSquareBlocksButton(bool isOpen)
        {
            if (isOpen)
            {
                restoreButton.Enable();
            }
            else
            {
                restoreButton.Disable();
            }
        }

        private void OpenGiftWindow()
        {
            if (!CanHandleWindow())
            {
                return;
            }
            MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
            UIManager.Instance.ShowWindow(UIWindowType.Gift_Page);
        }

        private void OpenDiscspinningWindow()
        {
            if (!CanHandleWindow())
            {
                return;
            }
            MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
            UIManager.Instance.ShowWindow(UIWindowType.Discspinning_Page);
        }

        /// <summary>
        /// Calling again while the effect is playing restarts the two-second timer. A second call
        /// 1.5 seconds after the first hides the effect 3.5 seconds after the first call, not after
        /// 2.
        /// </summary>
        private void PlayLihua()
        {
            MonoSingleton<AudioManager>.Instance.Play(AudioType.CaidaiSuccess);
            lihua.SetActive(true);
            isPlayingLihua = true;
            disMask.SetActive(true);
            if (closeLihuaCoroutine != null)
            {
                StopCoroutine(closeLihuaCoroutine);
            }
            closeLihuaCoroutine = StartCoroutine(CloseLihua());
        }

        /// <summary>
        /// WaitForSeconds uses scaled time, so with Time.timeScale at 0 the effect and the input
        /// block stay in place.
        /// </summary>
        private IEnumerator CloseLihua()
        {
            yield return new WaitForSeconds(2);
            lihua.SetActive(false);
            isPlayingLihua = false;
            disMask.SetActive(false);
            closeLihuaCoroutine = null;
        }

        /// <summary>
        /// This is simply the inverse of isPlayingLihua.
        /// </summary>
        private bool CanHandleWindow()
        {
            if (isPlayingLihua)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// Play and TIP_1 both play "Tip1", DelayPlay plays "emptynewbie", and Close hides the
        /// animator object. Each playing case reactivates the object that Close hides, and states
        /// not listed are ignored.
        /// </summary>
        private void NewbieTip(NewBieState state)
        {
            switch (state)
            {
                case NewBieState.DelayPlay:
                    animator.gameObject.SetActive(true);
                    animator.Play("emptynewbie");
                    break;
                case NewBieState.Play:
                    animator.gameObject.SetActive(true);
                    animator.Play("Tip1");
                    break;
                case NewBieState.Close:
                    animator.gameObject.SetActive(false);
                    break;
                case NewBieState.TIP_1:
                    animator.gameObject.SetActive(true);
                    animator.Play("Tip1");
                    break;
                case NewBieState.TIP_2:
                    animator.gameObject.SetActive(true);
                    animator.Play("Tip2");
                    break;
                case NewBieState.TIP_3:
                    animator.gameObject.SetActive(true);
                    animator.Play("Tip3");
                    break;
                case NewBieState.TIP_4:
                    animator.gameObject.SetActive(true);
                    animator.Play("Tip4");
                    break;
                case NewBieState.TIP_5:
                    animator.gameObject.SetActive(true);
                    animator.Play("Tip5");
                    break;
            }
           
        }
    }
}
