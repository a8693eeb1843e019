/// <summary>
/// Every window the game can show. None must stay 0: it is the default of a field that was never
/// set, and means "no window".
/// </summary>
public enum UIWindowType
{
    None = 0,
    BackGround_Page,
    CashPanel_Page,
    Home_Page,
    Setting_Page,
    Language_Page,
    Mall_Page,
    Vip_Page,
    VipTip_Page,
    Sign_Page,
    LastPlay_Page,
    Reward_Page,
    Lock_Page,
    Sure_Page,
    RateAppWindow,
    Loadingwait_Page,
    LevelStyle_Page,
    LevelIndex_Page,
    UnlockStage_Page,
    Settlement_Page,
    Guidance_Page,
    HitLine_Page,
    FillBlock_Play_Page,
    SquareBlock_Play_Page,
    OneLine_Page,
    Discspinning_Page,
    Gift_Page,
    Achievement_Page,
    Rank_Page,
    ActivityRank_Page,
    Tip_Page,
    Email_Page,
    GM_Page
}

/// <summary>
/// The layer a window is shown in.
/// </summary>
public enum UIWindowStyle
{
    NormalWindow,
    PopUpWindow,
    AlwaysFrontWindow,
    AlwaysLastWindow
}
