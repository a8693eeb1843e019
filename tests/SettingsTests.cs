/*
 * Drives a child game process, started past the tutorial, through the settings page, name changes,
 * languages, the back key, pause reminders, the debug window and the entry switch. It asserts on
 * the printed screens, the lines the game prints for outside services, and its error log. Each
 * test builds its game through PastTutorial or directly and disposes it with using.
 */
using System;
using Xunit;

/// <summary>
/// Settings, languages, the back key, reminders and the debug tools, played from the start by a
/// player past the tutorial.
/// </summary>
public class SettingsTests
{
    /// <summary>
    /// Returns an undisposed game whose saved prefs set Guidance to 5. The prefs argument is pasted
    /// after that pair, so it must be empty or begin with a comma.
    /// </summary>
    static GamePlayer PastTutorial(string prefs = "")
    {
        var game = new GamePlayer();
        game.SavePrefs("{\"Guidance\":5" + prefs + "}");
        return game;
    }

    [Fact]
    public void TheSettingsPageSwitchesSharesChangesTheAvatarAndSignsInAndOut()
    {
        using var game = PastTutorial();
        // Music and Vibration are toggled once each and Sound is left alone, which the On and Off
        // markers in the first screen check.
        string output = game.Play("wait 5\nclick Setting_Button\nclick Music\nclick Vibration\nclick Share_Button\nclick Rate_Button\n"
            + "click Contact_Button\nclick ChangePic_Button\nclick ImageIcon_3\nclick 360,100\nprint Setting_Page\n"
            + "click Facebook_Button\nwait 0.1\nprint background\nclick Facebook_Button\nprint Sure_Page\nclick Sure_Button\nprint background\n");
        string[] s = GamePlayer.Screens(output);

        Assert.Matches("Music \\[button\\]\n +Text \"Music\"\n +Off", s[0]);
        Assert.Matches("Sound \\[button\\]\n +Text \"Sound\"\n +On", s[0]);
        Assert.Matches("Vibration \\[button\\]\n +Text \"Vibration\"\n +Off", s[0]);
        Assert.Contains("ImageIcon <3>", s[0]);
        Assert.DoesNotContain("ChangeIconPanel", s[0]);
        Assert.Contains("Version \"Ver.1.0.0\"", s[0]);
        Assert.Contains("* share:", output);
        Assert.Contains("* store: the rating page is opened", output);
        Assert.Contains("* e-mail:", output);
        // Signed in: the profile picture is the avatar and the button offers to log out.
        Assert.Contains("ImageIcon <https://graph.facebook.com/", s[1]);
        Assert.Contains("Text \"Log Out\"", s[1]);
        Assert.Contains("Text \"Are you sure you want to log out?\"", s[2]);
        Assert.Contains("ImageIcon <1>", s[3]);
        Assert.Contains("Text \"Log In\"", s[3]);
        Assert.DoesNotContain("[Exception]", game.Errors);
    }

    [Fact]
    public void AnEmptyOrTooLongNameIsRefusedAndTheNameChangesOnceADay()
    {
        using var game = PastTutorial();
        // An empty name is refused and the panel stays open. Forty typed characters are cut to 30
        // with a warning. The accepted name then blocks a second change the same day.
        string[] s = GamePlayer.Screens(game.Play("wait 5\nclick Setting_Button\nclick ChangeName_Button\ntype InputField\nclick Continue_Button\n"
            + "print ChangeNamePanel\ntype InputField " + new string('n', 40) + "\nprint PopUpRoot\nclick Continue_Button\n"
            + "print background\nclick ChangeName_Button\nprint PopUpRoot\n"));
        string thirty = new string('n', 30);

        Assert.Contains("InputField [input \"\"]", s[0]);
        Assert.Contains("InputField [input \"" + thirty + "\"]", s[1]);
        Assert.Contains("Text \"A name can be at most 30 characters.\"", s[1]);
        Assert.Contains("userid_Name \"" + thirty + "\"", s[2]);
        Assert.DoesNotContain("ChangeNamePanel", s[2]);
        Assert.Contains("Text \"You can change your name only once a day.\"", s[3]);
        Assert.DoesNotContain("ChangeNamePanel", s[3]);

        // One day and one minute ago, written with DateTime's default string format, is past the
        // once-a-day limit, so a fresh game opens the name panel.
        using var later = PastTutorial(",\"LastChangeNameTime\":\"" + DateTime.Now.AddDays(-1).AddMinutes(-1) + "\"");
        Assert.Contains("ChangeNamePanel", later.Play("wait 5\nclick Setting_Button\nclick ChangeName_Button\nprint PopUpRoot\n"));
    }

    [Fact]
    public void AChosenLanguageChangesTheLookedUpTextsAndIsKeptAfterARestart()
    {
        using var game = PastTutorial();
        string[] s = GamePlayer.Screens(game.Play("wait 5\nclick Setting_Button\nprint Facebook_Button\nclick Language_Button\nclick Japanese\n"
            + "print Language_Page\nclick Language_Page/Panel/Close_Button\nprint Facebook_Button\n"));
        // The second start shows the VIP offer first; the back key closes it.
        string second = game.Play("wait 5\nescape\nclick Setting_Button\nprint Facebook_Button\n");

        Assert.Contains("Text \"Log In\"", s[0]);
        // Choosing Japanese moves the Select marker off English.
        Assert.Matches("Japanese \\[button\\]\n +Text \"日本語\"\n +Select", s[1]);
        Assert.DoesNotMatch("English \\[button\\]\n +Text \"English\"\n +Select", s[1]);
        Assert.Contains("Text \"ログイン\"", s[2]);
        // The second start still looks up Japanese text, so the choice was kept across the
        // restart.
        Assert.Contains("Text \"ログイン\"", second);
        Assert.DoesNotContain("[Exception]", game.Errors);
    }

    [Fact]
    public void TheBackKeyClosesOnlyTheTopWindow()
    {
        using var game = PastTutorial();
        // Each escape removes only the topmost window: first the logout confirmation, then the
        // language page over settings, then settings itself.
        string[] s = GamePlayer.Screens(game.Play("wait 5\nclick Setting_Button\nclick Facebook_Button\nwait 0.1\nclick Facebook_Button\nescape\n"
            + "print PopUpRoot\nclick Language_Button\nescape\nprint PopUpRoot\nescape\nprint\n"));

        // Closing the confirm window any other way than OK does not log out.
        Assert.DoesNotContain("Sure_Page", s[0]);
        Assert.Contains("Text \"Log Out\"", s[0]);
        Assert.DoesNotContain("Language_Page", s[1]);
        Assert.Contains("Setting_Page", s[1]);
        Assert.DoesNotContain("Setting_Page", s[2]);
        Assert.Contains("Home_Page", s[2]);
        Assert.DoesNotContain("[Exception]", game.Errors);
    }

    [Fact]
    public void PausingSchedulesTheTwoRemindersAndResumingCancelsThem()
    {
        using var game = PastTutorial();
        string output = game.Play("wait 5\npause\nresume\n");

        // 21600 s is six hours. The daily reminder's delay is parsed from the output and checked
        // against one day, 86400 s.
        Assert.Matches(@"\* notification 1 in 21600 s: .* / You're full of energy!", output);
        var daily = System.Text.RegularExpressions.Regex.Match(output, @"\* notification 2 in (\d+) s: .* / A new day has begun!");
        Assert.True(daily.Success && int.Parse(daily.Groups[1].Value) <= 86400);
        // The cancel line must come after the daily reminder was scheduled, matching pause and
        // then resume.
        Assert.True(output.IndexOf("* notification 1 cancelled") > daily.Index);
        Assert.Contains("* notification 2 cancelled", output);
    }

    [Fact]
    public void TheGMWindowAddsAndClearsGoldShowsFpsAndTheLogAndWipesSavedData()
    {
        using var game = PastTutorial();
        // 99B sets the gold to 999999999, and 500 more gives 1000000499. Clear sets it to 0, and
        // Debug makes the log label show in the later full print.
        string[] s = GamePlayer.Screens(game.Play("wait 5\nclick GM_Button\nclick AddGold99B_Button\nwait 1\nprint CashPanel_Page\nclick AddGold500_Button\nwait 2\nprint\nclick Clear_Button\nclick Debug_Button\n"
            + "click GM_Page/Panel/Close_Button\nclick Setting_Button\nclick Share_Button\nprint\nclick Close_Button\nclick GM_Button\n"
            + "click ClearLocalData_Button\n"));
        string next = game.Play("wait 5\nprint\n");

        // The coin bar ends its count on the exact gold, however large.
        Assert.Contains("Text \"999999999\"", s[0]);
        Assert.Matches("Gold <GoldBar>\n.*\n +Text \"1000000499\"", s[1]);
        // The frame counter must read from 50 to 60.
        Assert.Matches("Fps \"(5\\d|60)\"", s[1]);
        Assert.Matches("Gold <GoldBar>\n.*\n +Text \"0\"", s[2]);
        Assert.Contains("[gui label] \"content parse error\"", s[2]);
        // The wiped save starts the tutorial again.
        Assert.Contains("Guidance_Page", next);
        Assert.DoesNotContain("[Exception]", game.Errors);
    }

    [Fact]
    public void TheEntrySwitchOpensTheTestMenuWhoseButtonsAskForTheirDemoScenes()
    {
        using var game = new GamePlayer();
        // The --entry argument starts the test menu instead of the loading screen, which is why
        // ProcessSlider never appears.
        string output = game.Play("wait 0.1\nprint\ngui AnalyticsEntry\ngui Push\ngui Social\nprint\n", "--entry");

        Assert.DoesNotContain("ProcessSlider", output);
        // The menu stays, since no demo scene is in this build; each button asked for its own.
        foreach (string button in new[] { "AnalyticsEntry", "Push", "Social" })
        {
            // Split gives one more piece than there are matches, so 2 means the button label shows
            // in both printed screens, the menu having stayed.
            Assert.Equal(2, output.Split("[gui button] \"" + button + "\"").Length - 1);
        }
        foreach (string scene in new[] { "'AnalyticsEntry'", "'PushDemo'", "'SocialDemo'" })
        {
            // Each button's scene name, quoted, appears in the error log.
            Assert.Contains(scene, game.Errors);
        }
    }
}
