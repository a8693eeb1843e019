/*
 * Home page that sends each button to a window or game mode and keeps the feature buttons' locks
 * and badges current. Awake binds the clicks once. The four mode buttons store the chosen GameType
 * with PlayType.Normal in LevelStyleManager before opening the level style list. While enabled,
 * the window listens for messages that refresh badges and lock state and that start tutorial step
 * 2. Each OnShow refreshes the VIP mark and the buttons, then may start tutorial step 1.
 */
using UnityEngine;
using UnityEngine.UI;

namespace fenvovia
{
    /// <summary>
    /// The home page. A button per game mode opens that mode's stage list; the others open the
    /// settings, shop, sign-in, achievement, mail, VIP and debug (GM) windows (the rank button opens
    /// its own).
    /// </summary>
    public class StartWindow : BaseUIWindow
    {
        [SerializeField]
        private Button lineButton = null;
        [SerializeField]
        private Button fillButton = null;
        [SerializeField]
        private Button rollingButton = null;
        [SerializeField]
        private Button oneLineButton = null;
        [SerializeField]
        private Button settingButton = null;
        [SerializeField]
        private Button mallButton = null;
        [SerializeField]
        private Button signButton = null;
        [SerializeField]
        private Button achieveButton = null;
        [SerializeField]
        private Button emailButton = null;
        [SerializeField]
        private Button vipButton = null;
        [SerializeField]
        private Transform rankButton = null;
        [SerializeField]
        private Button gmButton = null;

        [SerializeField]
        private GameObject signNew = null;
        [SerializeField]
        private GameObject achieveNew = null;
        [SerializeField]
        private GameObject vipMark = null;
        [SerializeField]
        private Text emailCount = null;

        /// <summary>
        /// Click listeners are added here, which runs once per component, so they do not pile up
        /// each time the window is shown again. Each lambda ties a button to a fixed mode or
        /// window.
        /// </summary>
        public override void Awake()
        {
            base.Awake();
            lineButton.onClick.AddListener(() => OpenGame(GameType.LineGame));
            fillButton.onClick.AddListener(() => OpenGame(GameType.FillGame));
            rollingButton.onClick.AddListener(() => OpenGame(GameType.RollingGame));
            oneLineButton.onClick.AddListener(() => OpenGame(GameType.OneLineGame));
            settingButton.onClick.AddListener(() => OpenWindow(UIWindowType.Setting_Page));
            mallButton.onClick.AddListener(() => OpenWindow(UIWindowType.Mall_Page));
            vipButton.onClick.AddListener(() => OpenWindow(UIWindowType.Vip_Page));
            // Sign and achievement go through handlers that check the unlock first. The rank
            // Transform has no click binding here; only its lock state is handled, in
            // UpdateButtons.
            signButton.onClick.AddListener(OnClickSignButton);
            achieveButton.onClick.AddListener(OnClickAchieveButton);
            emailButton.onClick.AddListener(OnClickEmailButton);
            gmButton.onClick.AddListener(() => OpenWindow(UIWindowType.GM_Page));
        }

        /// <summary>
        /// These subscriptions exist only while the window is active. OnDisable removes each one
        /// with the same method, so a hidden window stops reacting to these broadcasts.
        /// </summary>
        private void OnEnable()
        {
            Messenger<bool>.AddListener(MessageDefines.ShowSignNewIcon, ShowSignNew);
            Messenger<bool>.AddListener(MessageDefines.ShowAchieveNewIcon, ShowAchieveNew);
            Messenger.AddListener(MessageDefines.SignActiveShowUp, SignPageActiveShowUp);
            // A GetServerUnlockLevel broadcast reruns UpdateButtons, so locks and badges are
            // refreshed when that message arrives.
            Messenger.AddListener(MessageDefines.GetServerUnlockLevel, UpdateButtons);
            Messenger.AddListener(MessageDefines.Guidance_2, ShowModeGuidance);
        }

        private void OnDisable()
        {
            Messenger<bool>.RemoveListener(MessageDefines.ShowSignNewIcon, ShowSignNew);
            Messenger<bool>.RemoveListener(MessageDefines.ShowAchieveNewIcon, ShowAchieveNew);
            Messenger.RemoveListener(MessageDefines.SignActiveShowUp, SignPageActiveShowUp);
            Messenger.RemoveListener(MessageDefines.GetServerUnlockLevel, UpdateButtons);
            Messenger.RemoveListener(MessageDefines.Guidance_2, ShowModeGuidance);
        }

        public override void OnShow()
        {
            base.OnShow();
            // Both refreshes run on every show, not only once, so state that changed while the
            // window was hidden appears as soon as it opens.
            UpdateWindow();
            UpdateButtons();
            // The tutorial starts on the first home page of a player who has not finished it.
            if (MonoSingleton<GameController>.Instance.bShowGuidance() && MonoSingleton<GameController>.Instance.bCheckGuidance(1, true))
            {
                MonoSingleton<UIManager>.Instance.ShowWindow<GuidanceUIPanel>(UIWindowType.Guidance_Page).ShowGuidance(1, null, null);
            }
        }

        /// <summary>
        /// Tutorial step 2 points at the first game mode.
        /// </summary>
        private void ShowModeGuidance()
        {
            if (!MonoSingleton<GameController>.Instance.bCheckGuidance(2))
            {
                return;
            }
            // The guide points at lineButton and receives two callbacks: one opens the Line mode
            // exactly as the button's click does, and the other reactivates lineButton.
            MonoSingleton<UIManager>.Instance.ShowWindow<GuidanceUIPanel>(UIWindowType.Guidance_Page).ShowGuidance(2, lineButton.transform, () => OpenGame(GameType.LineGame), () => lineButton.gameObject.SetActive(true));
        }

        private void OpenGame(GameType type)
        {
            MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
            // The choice is stored in LevelStyleManager before the style page opens.
            // PlayType.Normal is also one of the conditions SquareBlockManager checks before it
            // shows the first-level hand.
            MonoSingleton<LevelStyleManager>.Instance.gameType = type;
            MonoSingleton<LevelStyleManager>.Instance.playType = PlayType.Normal;
            MonoSingleton<UIManager>.Instance.ShowWindow(UIWindowType.LevelStyle_Page);
        }

        private void OpenWindow(UIWindowType type)
        {
            MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
            MonoSingleton<UIManager>.Instance.ShowWindow(type);
        }

        private void OnClickSignButton()
        {
            MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
            // The unlock is checked after the click sound, so a locked button still plays its
            // sound but opens nothing.
            if (!MonoSingleton<GameController>.Instance.bIsFunctionOpen(ENUM_FUNCTION_UNLOCK.EM_SIGN, true))
            {
                return;
            }
            // The click is recorded before the page opens. SignPageActiveShowUp makes the same
            // record when SignActiveShowUp is broadcast, with no click at all.
            MonoSingleton<GameController>.Instance.SetRecordFuncClicked(signButton.transform, ENUM_FUNCTION_UNLOCK.EM_SIGN);
            MonoSingleton<UIManager>.Instance.ShowWindow(UIWindowType.Sign_Page);
        }

        private void SignPageActiveShowUp()
        {
            MonoSingleton<GameController>.Instance.SetRecordFuncClicked(signButton.transform, ENUM_FUNCTION_UNLOCK.EM_SIGN);
        }

        private void OnClickAchieveButton()
        {
            MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
            if (!MonoSingleton<GameController>.Instance.bIsFunctionOpen(ENUM_FUNCTION_UNLOCK.EM_ACHIEVEMENT, true))
            {
                return;
            }
            MonoSingleton<GameController>.Instance.SetRecordFuncClicked(achieveButton.transform, ENUM_FUNCTION_UNLOCK.EM_ACHIEVEMENT);
            MonoSingleton<UIManager>.Instance.ShowWindow(UIWindowType.Achievement_Page);
        }

        /// <summary>
        /// Opens the oldest unread mail; with none, the button only plays its sound.
        /// </summary>
        private void OnClickEmailButton()
        {
            MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
            // The mail is handed straight to the reward window; ShowEmailCount is not called here,
            // so the count badge is not changed by this click.
            EmailData mail = MonoSingleton<EmailManager>.Instance.GetOneUnreadEmail();
            if (mail != null)
            {
                MonoSingleton<UIManager>.Instance.ShowWindow<EmailRewardWindow>(UIWindowType.Email_Page).ShowEmailRewardWindow(mail);
            }
        }

        /// <summary>
        /// The count of unread mail on the mail button, hidden when there is none.
        /// </summary>
        public void ShowEmailCount(int count)
        {
            // The text is set even while hidden, so the badge shows the current count once it
            // appears; zero or a negative count hides it.
            emailCount.gameObject.SetActive(count > 0);
            emailCount.text = count.ToString();
        }

        /// <summary>
        /// Shows whether the player is VIP.
        /// </summary>
        public void UpdateWindow()
        {
            vipMark.SetActive(MonoSingleton<VipController>.Instance.IsVip);
        }

        /// <summary>
        /// Locks or unlocks the feature buttons by the player's progress and refreshes their badges.
        /// </summary>
        public void UpdateButtons()
        {
            // The badge updates below also require each feature to be open, so a locked feature
            // never shows its badge, even when its manager asks for one.
            MonoSingleton<GameController>.Instance.CheckFunctionOpenAndFirstOpen(signButton.transform, ENUM_FUNCTION_UNLOCK.EM_SIGN);
            MonoSingleton<GameController>.Instance.CheckFunctionOpenAndFirstOpen(achieveButton.transform, ENUM_FUNCTION_UNLOCK.EM_ACHIEVEMENT);
            MonoSingleton<GameController>.Instance.CheckFunctionOpenAndFirstOpen(rankButton, ENUM_FUNCTION_UNLOCK.EM_RANK);
            ShowSignNew(MonoSingleton<SignManager>.Instance.NeedShowNew);
            CheckAchievementNew();
        }

        public void CheckAchievementNew()
        {
            ShowAchieveNew(MonoSingleton<AchievementController>.Instance.NeedShowNewIcon);
        }

        private void ShowSignNew(bool isShow)
        {
            // The badge appears only when the request is true and the sign feature is unlocked; a
            // true broadcast while sign is locked leaves it hidden.
            signNew.SetActive(isShow && MonoSingleton<GameController>.Instance.bIsFunctionOpen(ENUM_FUNCTION_UNLOCK.EM_SIGN, false));
        }

        private void ShowAchieveNew(bool isShow)
        {
            achieveNew.SetActive(isShow && MonoSingleton<GameController>.Instance.bIsFunctionOpen(ENUM_FUNCTION_UNLOCK.EM_ACHIEVEMENT, false));
        }
    }
}
