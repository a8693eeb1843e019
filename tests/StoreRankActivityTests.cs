/*
 * Plays VIP, shop, rank and activity flows against a local server. StoreRankTests and
 * ActivityTests run the game as a child process, where the store answers unpaid. PaidStoreTests
 * runs the game in this process through InProcessGame and sets StandInStore.pays, so it joins the
 * "player" collection and runs one test at a time. PastTutorial is the prefs each class seeds, and
 * SetActivity arranges the server's activity timing before the game starts. Results are read from
 * printed screens, the store and ad lines the game prints, the server's admin state and, for paid
 * runs, the live singletons.
 */
using System;
using System.IO;
using fenvovia;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// VIP, the shop and the global rank played from the start with the server stand-in. The store
/// stand-in answers unpaid here: the game in a child process cannot make it pay.
/// </summary>
public class StoreRankTests
{
    /// <summary>
    /// Internal so the other classes can reuse it; 60 finished levels put the player above the 30
    /// the rank board needs.
    /// </summary>
    internal const string PastTutorial = "{\"Guidance\":5,\"settlementCount\":60}";

    [Fact]
    public void AVipPlanChosenAndContinuedIsRefusedByTheUnpaidStore()
    {
        using var server = new ServerProcess();
        using var game = new GamePlayer { ServerUrl = server.Url };
        game.SavePrefs(PastTutorial);
        // Choosing the month plan and continuing makes the store decline. The flow ends in the
        // network error tip, with no VIP on the server or the home page.
        string screen = game.Play("wait 3\nclick VIP_Button\nclick Month_Button\nclick Continue_Button\nwait 1\nprint PopUpRoot\nprint VIP_Button\n");

        Assert.Contains("* store: purchase of month_vip declined", screen);
        Assert.Contains("Lock_Page(Clone)\n    Image <TipBackground> size 560x152\n      Text \"Network error. Please try again later.\"", screen);
        Assert.Contains("\"VipUntil\":0,", server.Admin("/admin/state"));
        Assert.DoesNotContain("VipMark", screen);
        Assert.DoesNotContain("[Exception]", game.Errors);
    }

    [Fact]
    public void AVipOnceBoughtButNoLongerPaidIsToldAtTheStartAndMayRenew()
    {
        using var server = new ServerProcess();
        using var game = new GamePlayer { ServerUrl = server.Url };
        game.SavePrefs(PastTutorial);
        game.Play("wait 3\n");
        string prefs = Path.Combine(game.DataPath, "PlayerPrefs.json");
        // Marks the player as VIP in the saved prefs by inserting the pair right after the opening
        // brace. The comma after it means the file must already hold another property.
        File.WriteAllText(prefs, "{\"IsVip\":1," + File.ReadAllText(prefs).Substring(1));
        string screen = game.Play("wait 3\nprint PopUpRoot\nclick Reactive_Button\nwait 1\nprint PopUpRoot\n");

        Assert.Contains("VipTip_Page(Clone)\n    Mask #00000099\n    Panel\n      Disable\n        Text \"VIP expired\"", screen);
        // Only the screen after Reactive_Button is checked here: the tip has closed and the VIP
        // plans page is open.
        string renewed = screen.Substring(screen.LastIndexOf("--- screen"));
        Assert.Contains("Vip_Page(Clone)", renewed);
        Assert.DoesNotContain("VipTip_Page", renewed);
        // Told once: the player is now stored as not VIP.
        Assert.DoesNotContain("VipTip_Page", game.Play("wait 3\nprint PopUpRoot\n"));
        Assert.DoesNotContain("[Exception]", game.Errors);
    }

    [Fact]
    public void TheShopShowsItsPacksAndGivesVideoCoinsUpToTheDailyLimit()
    {
        using var server = new ServerProcess();
        using var game = new GamePlayer { ServerUrl = server.Url };
        game.SavePrefs(PastTutorial);
        // One video coin claim, then four more; the fifth reaches the daily limit.
        string screen = game.Play("wait 3\nclick Mall_Button\nwait 1\nprint Item2\n"
            + "click Item6/Buy_Button\nwait 1\nprint Item6\nprint CashPanel_Page\n"
            + "click Item6/Buy_Button\nwait 1\nclick Item6/Buy_Button\nwait 1\nclick Item6/Buy_Button\nwait 1\nclick Item6/Buy_Button\nwait 1\nprint Item6\nprint CashPanel_Page\n");

        Assert.Contains("Item2\n  title_Text \"2000 Gold\"\n  title_Text_small \"+20%\"\n  Buy_Button [button]\n    Panel\n      Text \"$4.99\"\n      hot_Image", screen);
        Assert.Contains("          Text \"4\"", screen);
        // Each video gives 60 gold, so five give 5 × 60 = 300, as checked below.
        Assert.Contains("Text \"60\"", screen);
        // The fifth video of the day is the last: the button gives way to the countdown to tomorrow.
        string last = screen.Substring(screen.LastIndexOf("Item6"));
        Assert.Matches("gray_Image #808080FF\n    Text \"Next \\d\\d:\\d\\d:\\d\\d\"", last);
        Assert.DoesNotContain("Buy_Button", last);
        Assert.Contains("Text \"300\"", last);
        Assert.DoesNotContain("[Exception]", game.Errors);
    }

    [Fact]
    public void TheGlobalBoardComesFromTheServerWithTheOwnRowAndIsLockedBelowTheUnlockCount()
    {
        using var server = new ServerProcess();
        // A check-in with an empty ID, then a rank entry for user 10001 at level 80 named Ann,
        // puts a rival on the board above both players made below.
        server.Admin("/checkin", "{\"UserID\":\"\"}");
        server.Admin("/notify", "{\"UserID\":\"10001\",\"items\":{\"Rank\":\"{\\\"level\\\":80,\\\"isVip\\\":1,\\\"userLogo\\\":\\\"2\\\",\\\"userName\\\":\\\"Ann\\\"}\"}}");
        using var locked = new GamePlayer { ServerUrl = server.Url };
        // 29 finished levels is one below the unlock count, so this player only gets the tip.
        locked.SavePrefs("{\"Guidance\":5,\"settlementCount\":29}");
        using var game = new GamePlayer { ServerUrl = server.Url };
        game.SavePrefs("{\"Guidance\":5,\"settlementCount\":30,\"SettingUserName\":\"Me\"}");

        string tip = locked.Play("wait 3\nclick Rank_Button\nprint PopUpRoot\n");
        string screen = game.Play("wait 3\nprint Rank_Button\nclick Rank_Button\nwait 1\nprint Rank_Page\n");

        Assert.Contains("Text \"Pass 30 levels to unlock.\"", tip);
        Assert.DoesNotContain("Rank_Page", tip);
        // The player's own rank is 2 because Ann's level 80 is above this player's 30.
        Assert.Contains("Rank_Button [button]\n  Text \"Rank\"\n  Panel\n    light <Light>\n  Rank \"2\"", screen);
        // The rival's row comes first with a blue background, and the player's own row second with
        // the highlight colour. Since the own row is in the list, no separate SelfRank row is
        // shown.
        Assert.Contains("Item(Clone)\n          BlueBg #3A6FD8FF\n          Medal <1>\n          Head <2>\n          Name \"Ann\"\n          Vip\n          Level \"80\"\n"
            + "        Item(Clone)\n          OriginBg #F0A030FF\n          Medal <2>\n          Head <1>\n          Name \"Me\"\n          Level \"30\"\n", screen);
        Assert.DoesNotContain("SelfRank", screen);
        Assert.DoesNotContain("[Exception]", locked.Errors + game.Errors);
    }

    [Fact]
    public void EntriesOnTheSameLevelAndDateAreTiedInTheBoardsOrder()
    {
        var entry = new RankModel { level = 30, activeDate = "2026-12-01 10:00:00" };
        var other = new RankModel { level = 30, activeDate = "2026-12-01 10:00:00" };

        // Equal level and date compare as 0, and an entry compares as 0 with itself, so sorting
        // keeps such entries tied.
        Assert.Equal(0, entry.CompareTo(other));
        Assert.Equal(0, entry.CompareTo(entry));
    }
}

/// <summary>
/// The store stand-in made to pay by the test, with the start run in this process.
/// </summary>
[Collection("player")]
public class PaidStoreTests
{
    [Fact]
    public void APaidVipPlanAddsDaysOnTheServerGivesTheDailyGoldAndMarksTheHomePage()
    {
        using var server = new ServerProcess();
        // InProcessGame runs the start in this process with the given server and prefs. pays is
        // set before Play, so the purchases in the script succeed.
        using var game = new InProcessGame(server.Url, StoreRankTests.PastTutorial);
        StandInStore.pays = true;
        string screen = game.Play("click VIP_Button\nclick Year_Button\nclick Continue_Button\nwait 1\nprint PopUpRoot\nwait 2\nprint PopUpRoot\nclick Confirm_Button\nwait 1\nprint\nclick VIP_Button\nprint Vip_Page\n");

        Assert.Contains("* store: year_vip paid", screen);
        Assert.Contains("VipTip_Page(Clone)\n    Mask #00000099\n    Panel\n      Enable\n        Text \"VIP\"", screen);
        Assert.Contains("Gold <Gold>\n        Text \"x300\"", screen);
        // A VIP sees the daily gold, taken today, instead of the plans.
        Assert.Matches("\n    DailyReward\n      Text \"300 Gold every day\"\n      Time\n        Text \"Next reward \\d\\d:\\d\\d:\\d\\d\"\n    Owned_Button", screen);
        // Split on the screen marker: [^1] is the Vip_Page print, so [^2] is the full print taken
        // after Confirm.
        string home = screen.Split("--- screen")[^2];
        Assert.Contains("VipMark <VipCrown>", home);
        Assert.Contains("Gold <GoldBar>\n            Icon <Gold>\n            Text \"300\"", home);
        Assert.DoesNotContain("Vip_Page", home);
        Assert.True(VipController.Instance.IsVip);
        long until = long.Parse(System.Text.RegularExpressions.Regex.Match(server.Admin("/admin/state"), "\"VipUntil\":(\\d+)").Groups[1].Value);
        // A year plan puts VipUntil between 364 and 365 days ahead of now, in milliseconds.
        Assert.InRange(until - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), 364 * 86400000L, 365 * 86400000L);
    }

    [Fact]
    public void PaidShopPacksAddTheirGoldAndRemoveAdsRemovesThemForGood()
    {
        using var server = new ServerProcess();
        using var game = new InProcessGame(server.Url, StoreRankTests.PastTutorial);
        StandInStore.pays = true;
        string screen = game.Play("click Mall_Button\nclick Item0/Buy_Button\nwait 1\nprint CashPanel_Page\nclick Item5/Buy_Button\nwait 1\nprint Item5\n");

        Assert.Contains("* store: coins_300 paid", screen);
        Assert.Contains("Text \"300\"", screen);
        Assert.Contains("* store: remove_ads paid", screen);
        Assert.Contains("Item5\n  Name \"No Ads\"\n  gray_Image #808080FF\n", screen);
        // Remove-ads is stored both on the live user data and on the server.
        Assert.Equal(1, ServerGameData.Instance.user.isRemoveAD);
        Assert.Contains("\"isRemoveAD\":1,", server.Admin("/admin/state"));
        // Ads removed is no subscription: the player is not VIP.
        Assert.False(VipController.Instance.IsVip);
    }
}

/// <summary>The random-level activity played from the start with the server stand-in.</summary>
public class ActivityTests
{
    /// <summary>
    /// Goes from the home page through Fill, its first style and its first level list, where the
    /// activity button is printed.
    /// </summary>
    const string LevelPage = "click Fill_Button\nwait 1\nclick Content/LevelStyle_Button\nwait 1\nclick Content/LevelIndex_Button\nwait 1\n";

    /// <summary>
    /// Sets the server's activity so that the round now is round 499 (a round's number seeds its
    /// levels), begun at least two hours ago, with its play ending in the given whole hours.
    /// </summary>
    static void SetActivity(ServerProcess server, int endsInHours)
    {
        // Whole hours since the Unix epoch. Dividing by the wanted round number gives the round
        // length, so length = hour / round.
        long hour = DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 3600;
        // With a negative end, round 498 is used when fewer than two hours of round 499 have
        // passed, giving a longer length and a later position. For example, hour 499000 with
        // endsInHours 2 gives length 1000, played 0, playHours 2 and rewardHours 998. With
        // endsInHours -1, 499000 % 1000 is 0, so round 498 gives length 1002, played 4, playHours
        // 3 and rewardHours 999.
        int round = endsInHours > 0 || hour % (hour / 499) >= 2 ? 499 : 498;
        long length = hour / round, played = hour % length;
        // playHours and rewardHours always add up to length, and play runs endsInHours past the
        // hours already played.
        server.Admin("/admin/activity", "{\"playHours\":" + (played + endsInHours) + ",\"rewardHours\":" + (length - played - endsInHours) + "}");
    }

    [Fact]
    public void TheActivityFromTheServerIsPlayedLevelByLevelAndRanked()
    {
        using var server = new ServerProcess();
        // The round is two hours from the end of its play time, so the activity is open.
        SetActivity(server, 2);
        using var game = new GamePlayer { ServerUrl = server.Url };
        game.SavePrefs(StoreRankTests.PastTutorial);
        // Round 499 begins with a Hit-line level, which a video may skip.
        string screen = game.Play("wait 3\n" + LevelPage + "print Activity_Button\nclick Activity_Button\nwait 1\nprint NormalRoot\n"
            + "click Skip_Button\nwait 2\nprint Settlement_Page/Panel/Level\nclick Next_Button\nwait 1\nclick ActivityRank_Button\nwait 1\nprint ActivityRank_Page\n"
            + "click Tip_Button\nprint Tip_Page\nclick Tip_Page/Panel/Close_Button\nwait 1\nprint PopUpRoot\n");

        Assert.Contains("Activity_Button [button]\n  Panel\n    light\n  Start \"Event on\"", screen);
        Assert.Contains("NormalRoot\n  HitLine_Page(Clone)", screen);
        Assert.Contains("* ad: video played (skip_rollingpaint)", screen);
        Assert.Contains("Level \"Level 1\"", screen);
        // The player's own row shows first place, level 1 after one cleared level, and 500 gold
        // shown for that place.
        Assert.Matches("Item\\(Clone\\)\n          OriginBg #F0A030FF\n          Medal <1>\n          Head <1>\n          Name \"[^\"]*_ayer_10001\"\n          Level \"1\"\n          Gold\n            Icon <Gold1>\n            Text \"500\"", screen);
        Assert.Contains("PlayView\n      Rank \"Rank:1\"\n      Level \"Level:1\"\n      Play_Button [button]", screen);
        Assert.Contains("Tip_Page(Clone)\n  Mask #00000099\n  Panel\n    Text \"Clear the event's random levels", screen);
        Assert.DoesNotContain("Tip_Page", screen.Substring(screen.LastIndexOf("--- screen")));
        // The server records one cleared activity level for the user.
        Assert.Contains("\"ActivityScore\":1,", server.Admin("/admin/state"));
        Assert.DoesNotContain("[Exception]", game.Errors);
    }

    [Fact]
    public void AtTheEndOfTheActivityItsGoldIsClaimedOnce()
    {
        using var server = new ServerProcess();
        // Play ended an hour ago, so the activity is in its reward time.
        SetActivity(server, -1);
        using var game = new GamePlayer { ServerUrl = server.Url };
        game.SavePrefs(StoreRankTests.PastTutorial);
        // The player took part while the activity ran, two hours ago by the server's clock.
        server.Admin("/admin/clock", "{\"addHours\":-2}");
        game.Play("wait 3\n");
        server.Admin("/admin/clock", "{\"addHours\":2}");
        // The VIP and sign-in windows open at this start are closed before going to the level
        // page.
        string screen = game.Play("wait 3\nclick Vip_Page/Panel/Close_Button\nwait 1\nclick Sign_Page/Panel/Close_Button\nwait 1\n" + LevelPage
            + "print Activity_Button\nclick Activity_Button\nwait 1\nprint ActivityRank_Page\nclick Claim_Button\nwait 1\nprint Reward_Page\nclick Confirm_Button\nwait 1\n"
            + "print ActivityRank_Page\nprint CashPanel_Page\nprint Activity_Button\n");

        Assert.Contains("Activity_Button [button]\n  Panel\n    light\n  End \"Event prize\"", screen);
        Assert.DoesNotContain("PlayView", screen);
        Assert.Contains("Claim_Button [button]", screen);
        Assert.Contains("Gold <Gold>\n      Text \"x500\"", screen);
        // Only what follows the last rank page print, after the claim, is checked here.
        string after = screen.Substring(screen.LastIndexOf("ActivityRank_Page(Clone)"));
        Assert.DoesNotContain("Claim_Button", after);
        Assert.Contains("Gold <GoldBar>\n    Icon <Gold>\n    Text \"500\"", after);
        // After the claim, the button drops back to the plain Event state.
        Assert.Contains("Activity_Button [button]\n  Panel\n    light\n  Show \"Event\"", after);
        Assert.DoesNotContain("[Exception]", game.Errors);
    }
}
