namespace fenvovia
{
    /// <summary>
    /// Names of the events sent through Messenger; each value is its own name.
    /// </summary>
    public class MessageDefines
    {
        /// <summary>
        /// Messenger keys listeners by these strings, so two constants with the same value would
        /// share one listener list. Const values are compiled into their users, so a changed value
        /// reaches only code built against it.
        /// </summary>
        public const string ChangeInputImageColor = "ChangeInputImageColor";
        public const string FreeGoldTip = "FreeGoldTip";
        public const string GameDataGet = "GameDataGet";
        public const string GetServerUnlockLevel = "GetServerUnlockLevel";
        public const string Guidance_2 = "Guidance_2";
        public const string Guidance_3 = "Guidance_3";
        public const string Guidance_4 = "Guidance_4";
        public const string NewbieTip = "NewbieTip";
        public const string OnADSkip = "OnADSkip";
        /// <summary>
        /// The value keeps exactly this spelling; ActivityRankWindow listens on it.
        /// </summary>
        public const string OnActiveityRankChange = "OnActiveityRankChange";
        public const string OnActivityConfigChange = "OnActivityConfigChange";
        public const string OnActivityEnd = "OnActivityEnd";
        public const string OnActivityEndReward = "OnActivityEndReward";
        public const string OnActivityStart = "OnActivityStart";
        public const string OnBlockButtonDown = "OnBlockButtonDown";
        public const string OnBlockPointEnter = "OnBlockPointEnter";
        public const string OnBlockPointExit = "OnBlockPointExit";
        public const string OnChangeLanguage = "OnChangeLanguage";
        public const string OnChangePlayWindowCoverState = "OnChangePlayWindowCoverState";
        public const string OnClaimActivityReward = "OnClaimActivityReward";
        /// <summary>
        /// Windows add their listener on recover and remove it on cover, so Escape goes to the
        /// window on top.
        /// </summary>
        public const string OnClickSystemEscape = "OnClickSystemEscape";
        public const string OnFinishLevel = "OnFinishLevel";
        public const string OnGetSeverTime = "OnGetSeverTime";
        public const string OnGetUserId = "OnGetUserId";
        public const string OnHitLineInput = "OnHitLineInput";
        public const string OnLoadAllLevelData = "OnLoadAllLevelData";
        public const string OnLoadingFinish = "OnLoadingFinish";
        public const string OnNextDay = "OnNextDay";
        public const string OnPostSquareInput = "OnPostSquareInput";
        public const string OnPurchaseInitSuccess = "OnPurchaseInitSuccess";
        /// <summary>
        /// Sent with no arguments after a remove-ads purchase, once the flag is set and the banner
        /// hidden.
        /// </summary>
        public const string OnPurchaseRemoveAD = "OnPurchaseRemoveAD";
        public const string OnRankDataChange = "OnRankDataChange";
        public const string OnStarOneLine = "OnStarOneLine";
        public const string OnStartNewLevel = "OnStartNewLevel";
        public const string OnStartNewLevel_Fill = "OnStartNewLevel_Fill";
        public const string OnUnlockGame = "OnUnlockGame";
        public const string OnUseTipItem = "OnUseTipItem";
        public const string OnWindowClose = "OnWindowClose";
        public const string OnWindowShow = "OnWindowShow";
        public const string On_SelectLevelStyle = "On_SelectLevelStyle";
        public const string On_StartPlayLevel = "On_StartPlayLevel";
        public const string PassNewLevel = "PassNewLevel";
        public const string PlayLihua = "PlayLihua";
        /// <summary>
        /// Sent with (int gold, bool animate); only Messenger&lt;int, bool&gt; listeners receive
        /// it, since listeners of other types on the same name are skipped.
        /// </summary>
        public const string RefreshGold = "RefreshGold";
        public const string RefreshItem = "RefreshItem";
        public const string ResetSquareBlocks = "ResetSquareBlocks";
        public const string RestoreSquareBlocks = "RestoreSquareBlocks";
        /// <summary>
        /// Sent with one bool. StartWindow listens only while enabled and reads the value itself on
        /// show.
        /// </summary>
        public const string ShowAchieveNewIcon = "ShowAchieveNewIcon";
        public const string ShowDiscspinningButton = "ShowDiscspinningButton";
        public const string ShowGiftButton = "ShowGiftButton";
        /// <summary>
        /// Carries one bool, like ShowAchieveNewIcon.
        /// </summary>
        public const string ShowSignNewIcon = "ShowSignNewIcon";
        public const string SignActiveShowUp = "SignActiveShowUp";
        public const string StartHitLineGame = "StartHitLineGame";
        public const string SwitchADSkipButton = "SwitchADSkipButton";
        public const string SwitchRestoreSquareBlocksButton = "SwitchRestoreSquareBlocksButton";
    }
}

/// <summary>
/// The same names for the files outside the fenvovia namespace.
/// </summary>
public class MessageDefines : fenvovia.MessageDefines
{
}
