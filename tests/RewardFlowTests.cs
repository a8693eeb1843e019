/*
 * Plays sign-in, mail and achievement rewards in a child game process against a local server. Each
 * test starts its own server and game, seeds the prefs, and runs one command script. It then
 * checks the printed screens in print order, the server's stored user and the saved PlayerPrefs
 * file.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Daily sign-in, mail and achievements, played from the start with the server stand-in by a
/// player past the tutorial who has finished 20 levels (sign-in and achievements unlocked).
/// </summary>
public class RewardFlowTests
{
    /// <summary>
    /// A prefs fragment without braces, so each test can wrap it in braces and append further keys
    /// after a comma.
    /// </summary>
    const string Player = "\"Guidance\":5,\"settlementCount\":20";

    /// <summary>The screens the commands printed, in order, without their indentation.</summary>
    static string[] UnindentedScreens(string output) => GamePlayer.Screens(Regex.Replace(output, "\n +", "\n"));

    /// <summary>
    /// Single throws unless the server holds exactly one user, so each call also checks that no
    /// second account was made.
    /// </summary>
    static JsonNode OnlyUser(ServerProcess server) => JsonNode.Parse(server.Admin("/admin/state"))["Users"].AsObject().Single().Value;

    [Fact]
    public void TodaysSignInAndItsAdBonusAreClaimedOnceAndClearTheBadge()
    {
        using var server = new ServerProcess();
        using var game = new GamePlayer { ServerUrl = server.Url };
        game.SavePrefs("{" + Player + "}");
        // Seven prints give s[0] to s[6]: the badge, the reward, gold after the claim, gold after
        // the ad bonus, the badge again, the reopened sign-in window, and gold after tapping the
        // taken day.
        string[] s = UnindentedScreens(game.Play(
            "wait 3\nprint Sign_Button\nclick Sign_Button\nwait 1\nclick Day1\nwait 0.5\nprint Reward_Page\nclick Confirm_Button\nwait 1\nprint CashPanel_Page\n" +
            "click Sign_Button\nwait 1\nclick AD_Button\nwait 0.5\nclick Confirm_Button\nwait 1\nprint CashPanel_Page\nprint Sign_Button\n" +
            "click Sign_Button\nwait 1\nclick Day1\nwait 1\nprint PopUpRoot\nprint CashPanel_Page\n"));

        Assert.Contains("New <New>", s[0]);
        Assert.Contains("Gold <Gold>\nText \"x30\"", s[1]);
        Assert.Contains("Text \"30\"", s[2]);
        // The ad bonus adds another 30 to the 30 already claimed, making 60.
        Assert.Contains("Text \"60\"", s[3]);
        Assert.DoesNotContain("New", s[4]);
        // Today is taken: its tile is off, the countdown replaces the ad button, nothing more is given.
        Assert.Contains("Day1 [button, off] <Purple>", s[5]);
        Assert.Contains("Time_Button\nText \"Next reward ", s[5]);
        Assert.DoesNotContain("Reward_Page", s[5]);
        Assert.Contains("Text \"60\"", s[6]);
        Assert.Equal(60, (int)OnlyUser(server)["Gold"]);
        Assert.Equal(1, (int)OnlyUser(server)["SignCount"]);
        Assert.DoesNotContain("[Exception]", game.Errors);
    }

    [Fact]
    public void MailGivesItsGoldThenItsHintsAndIsMarkedReadOnTheServer()
    {
        using var server = new ServerProcess();
        // The admin call answers with the new mail as JSON; its _id is later looked for in the
        // user's ReadMail list.
        string id = (string)JsonNode.Parse(server.Admin("/admin/mail", "{\"title\":\"Hello\",\"content\":\"A gift\",\"coin\":100,\"tool\":2}"))["_id"];
        using var game = new GamePlayer { ServerUrl = server.Url };
        game.SavePrefs("{" + Player + "}");
        string[] s = UnindentedScreens(game.Play(
            "wait 3\nprint Email_Button\nclick Email_Button\nwait 0.5\nprint Email_Page\nclick ButtonGet\nwait 0.5\nprint Reward_Page\n" +
            "click Confirm_Button\nwait 0.5\nprint Reward_Page\nclick Confirm_Button\nwait 0.5\nprint Email_Button\nprint CashPanel_Page\n"));

        Assert.Contains("Count \"1\"", s[0]);
        // The mail body follows the title after a newline and two full-width spaces.
        Assert.Contains("Text \"Hello\\n　　A gift\"", s[1]);
        Assert.Contains("ImageGold\nText \"x100\"", s[1]);
        Assert.Contains("ImageItem\nText \"x2\"", s[1]);
        Assert.Contains("Gold <Gold>\nText \"x100\"", s[2]);
        Assert.Contains("Item <Hit>\nText \"x2\"", s[3]);
        Assert.DoesNotContain("Count", s[4]);
        Assert.Contains("Text \"100\"", s[5]);
        Assert.Contains(id, OnlyUser(server)["ReadMail"].ToJsonString());
        // The hint count is saved as a JSON string nested inside the prefs JSON, hence the escaped
        // quotes.
        Assert.Contains("\"item\": \"{\\u0022item\\u0022:2}\"", File.ReadAllText(Path.Combine(game.DataPath, "PlayerPrefs.json")));
        Assert.DoesNotContain("[Exception]", game.Errors);
    }

    [Fact]
    public void FinishedAchievementsAreClaimedOneDoubledByAnAdThenAllAndTheBadgeClears()
    {
        using var server = new ServerProcess();
        using var game = new GamePlayer { ServerUrl = server.Url };
        // Twelve Fill and ten Line levels finished, nothing claimed yet.
        game.SavePrefs("{" + Player + ",\"AchieveData\":\"1:0:12:0#2:0:10:0\"}");
        string[] s = UnindentedScreens(game.Play(
            "wait 3\nclick Achieve_Button\nwait 0.5\nprint Achievement_Page\nclick GetButton\nwait 0.5\nprint Reward_Page\n" +
            "click AD_Button\nwait 0.5\nprint Reward_Page\nclick Confirm_Button\nwait 1\nprint Achieve_Button\n" +
            "click GetAll_Button\nwait 2.5\nprint Reward_Page\nclick Double/Confirm_Button\nwait 1\nprint Achievement_Page\nprint Achieve_Button\nprint CashPanel_Page\n"));

        // Twelve finished Fill levels show as 10/10, capped at the goal.
        Assert.Contains("Text \"Finish 10 Fill levels\"\nProgress \"10/10\"\nReward \"x50\"\nGetButton [button]\n", s[0]);
        Assert.Contains("Text \"Finish 10 Draw Line levels\"\nProgress \"10/10\"\nReward \"x50\"\nGetButton [button]\n", s[0]);
        Assert.Contains("Gold <Gold>\nText \"x50\"", s[1]);
        Assert.Contains("AD_Button [button]\nText \"x2\"", s[1]);
        Assert.Contains("Gold <Gold>\nText \"x100\"", s[2]);
        // The Line one is still to claim.
        Assert.Contains("New <New>", s[3]);
        Assert.Contains("Gold <Gold>\nText \"x50\"", s[4]);
        // After claiming, Fill keeps the 2 levels past its goal (12 − 10), while Line, with
        // exactly 10, shows 0.
        Assert.Contains("Progress \"2/10\"\nReward \"x50\"\nGetButton [button, off]", s[5]);
        Assert.Contains("Progress \"0/10\"\nReward \"x50\"\nGetButton [button, off]", s[5]);
        Assert.Contains("GetAll_Button [button, off]", s[5]);
        Assert.DoesNotContain("New", s[6]);
        // 150 gold is the first reward doubled by the ad (50 × 2 = 100) plus the Line reward of 50
        // from Get All.
        Assert.Contains("Text \"150\"", s[7]);
        Assert.Equal(150, (int)OnlyUser(server)["Gold"]);
        // The last field of each #-separated entry turns from 0 to 1 once claimed.
        Assert.Contains("1:0:12:1#2:0:10:1", File.ReadAllText(Path.Combine(game.DataPath, "PlayerPrefs.json")));
        Assert.DoesNotContain("[Exception]", game.Errors);
    }
}
