/*
 * Holds string constants, each naming an event, with no behaviour of its own. The values are all
 * distinct. Most follow lowercase snake_case, and several differ from the wording of their
 * constant names, so callers must go by the value.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
/// <summary>
/// Because these are const fields, their values are copied into referencing code at compile time,
/// so changing a value only takes effect in code that is recompiled.
/// </summary>
public sealed class EventConst
{
    public const string WATCH_VIDEO  = "watch_video";
    public const string WATCH_VIDEO_TRY = "watch_video_try";
    public const string Interstitial_try = "interstitial_try";
    public const string PLAY_VIDEO_PLATFORM = "play_video_platform";
    public const string PLAY_INTERSTITIAL_PLATFORM = "play_interstitial_platform";
    public const string BUY_SUCCESS_IAP = "buy_success_iap";
    /// <summary>
    /// The value reads "buy_iap_total", not the constant's name, so it doesn't collide with
    /// "buy_success_iap" above.
    /// </summary>
    public const string BUY_SUCCESS_IAP_TOTAL = "buy_iap_total";
    public const string GUIDE  			 = "guide";
    public const string CMD_VIDEO_SUCCESS  = "play_video_success";
    public const string GAME_OPEN  		= "game_open";
    public const string MAIN_WINDOW  	= "main_window";
    public const string WINDOW_MALL	    = "window_mall";
    public const string WINDOW_GIFT	    = "window_gift";
    public const string WINDOW_SPIN	    = "window_spin";
    public const string WINDOW_UNLOCK_STAGE	= "window_unlock_stage";
    public const string WINDOW_SIGN       = "window_sign";
    /// <summary>
    /// PLAY_GAME carries "start_game"; the other "play" constants below use a "level_" prefix
    /// instead.
    /// </summary>
    public const string PLAY_GAME   		= "start_game";
    public const string PLAY_ONELINE 	= "level_oneline";
    public const string PLAY_CONNECTLINE = "level_connectline";
    public const string PLAY_ROLLINGPAINT = "level_rollingpaint";
    public const string PLAY_ONELINEPAINT = "level_onelinepaint";
    public const string AD_PLACE 	= "ad_place";
    public const string PROPS 	    = "props";
    public const string PROPS_PURCAHSE = "props_purchase";
    public const string UNLCOK_STAGE 	= "unlock_stage";
    public const string UNLOCK_GAMETYPE 	= "unlock_gametype";
    public const string IAP_CLICK 	= "iap_click";
    public const string IAP_CLICK_SUCCESS 	= "iap_click_success";
    /// <summary>
    /// IPA_SUCCESS carries "iap_success", distinct from "iap_click_success" on the line above.
    /// </summary>
    public const string IPA_SUCCESS = "iap_success";
    public const string SHAREAPP    = "share_app";
    public const string RATEUS      = "rate_us";
    public const string INTERSTITIALAD_SUCCEED = "interstitial_ad_success";
    public const string BI_Video = "bi_video";
    /// <summary>
    /// LEVELBOX_NO_DOUBLE carries "level_reward", which doesn't reflect its name.
    /// </summary>
    public const string LEVELBOX_NO_DOUBLE = "level_reward";

    // 签到相关
    public const string SIGN_REWARD_NO_AD         = "sign_reward";
    /// <summary>
    /// The "_try" values pair with the same name without the suffix, as with the video, VIP and
    /// rank pairs.
    /// </summary>
    public const string SIGN_REWARD_NO_AD_TRY     = "sign_reward_try";

    // 每日任务
    public const string MISSION_REWARD = "mission_reward";

    //vip相关
    public const string VIP_WINDOW         = "vip_window";
    public const string VIP_BUY_TRY        = "vip_buy_try";
    public const string VIP_BUY            = "vip_buy";
    public const string VIP_DAILY_REWARD   = "vip_daily_reward";

    //rank相关
    public const string RANK_TRY         = "rank_try";
    public const string RANK_SUCCESS     = "rank_success";

    /// <summary>
    /// These two values are PascalCase, unlike the rest. "Guidance" is a different string from
    /// "guide", and ordinal string comparison is case-sensitive.
    /// </summary>
    public const string GUIDANCE = "Guidance";
    public const string FB_LOGIN = "FacebookLogin";

    public const string PLAY_ACTIVITY = "play_activity";
    public const string ACTIVITY_REWARD = "activity_reward";
    /// <summary>
    /// "sign_window" is separate from WINDOW_SIGN's "window_sign", so the two are not
    /// interchangeable.
    /// </summary>
    public const string SIGN_WINDOW = "sign_window";
    public const string SHARE_REWARD = "share_reward";
    public const string FRIEND_RANK_PAGE_SHOW = "friend_rank_page_show";
}
