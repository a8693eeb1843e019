using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.Json;
using Xunit;

/// <summary>The flows that run on the server's answers, against the stand-in started on a free port.</summary>
public class ServerTests
{
    static string Saved(GamePlayer game, string key) =>
        JsonDocument.Parse(File.ReadAllText(Path.Combine(game.DataPath, "PlayerPrefs.json"))).RootElement.GetProperty(key).ToString();

    [Fact]
    public void CheckInKeepsTheUserShowsTheServersGoldAndTakesTheSettingsNameAndPicture()
    {
        using var server = new ServerProcess();
        using var game = new GamePlayer { ServerUrl = server.Url };
        // Progress on a daily goal (type 5), dropped at the first login of the day.
        game.SavePrefs("{\"Guidance\":5,\"AchieveData\":\"5:0:2:0\"}");
        game.Play("wait 4\n");
        string id = Saved(game, "CommonData_UserID");
        Assert.Contains("5:0:0:0", Saved(game, "AchieveData"));

        server.Admin("/admin/user", "{\"UserID\":\"" + id + "\",\"Gold\":750}");
        string home = game.Play("wait 4\nprint CashPanel_Page\nescape\nclick Setting_Button\nclick ChangeName_Button\ntype InputField Alice\n"
            + "click Continue_Button\nclick ChangePic_Button\nclick ImageIcon_3\n");

        Assert.Contains("Text \"750\"", home);
        Assert.Equal(id, Saved(game, "CommonData_UserID"));
        JsonElement users = JsonDocument.Parse(server.Admin("/admin/state")).RootElement.GetProperty("Users");
        Assert.Single(users.EnumerateObject());
        Assert.Equal("Alice", users.GetProperty(id).GetProperty("RankName").GetString());
        Assert.Equal("3", users.GetProperty(id).GetProperty("Picture").GetString());
        Assert.DoesNotContain("[Exception]", game.Errors);
    }

    [Fact]
    public void GoldChangedWhileTheServerIsUnreachableReachesItAtTheNextStart()
    {
        using var server = new ServerProcess();
        using var game = new GamePlayer { ServerUrl = server.Url };
        game.SavePrefs("{\"Guidance\":5}");
        game.Play("wait 4\n");
        game.ServerUrl = "http://127.0.0.1:" + GamePlayer.FreePort();
        game.Play("wait 4\nescape\nclick GM_Button\nclick AddGold500_Button\nwait 1\n");
        game.ServerUrl = server.Url;

        Assert.Contains("Text \"500\"", game.Play("wait 4\nprint CashPanel_Page\n"));
        Assert.Contains("\"Gold\":500", server.Admin("/admin/state"));
    }

    [Fact]
    public void ADayChangeOnTheServersClockReachesTheGameAtItsMidnight()
    {
        using var server = new ServerProcess();
        using var game = new GamePlayer { ServerUrl = server.Url };
        game.SavePrefs("{\"Guidance\":5}");
        server.Admin("/admin/config", "{\"m_nUnlockSign\":0}");
        long midnight = (DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 86400 + 1) * 86400000;
        server.Admin("/admin/clock", "{\"now\":" + (midnight - 60000) + "}");

        // Today's sign-in is claimed and the window opened again; the clock passes midnight while
        // the game waits for its own midnight, a minute of frames on.
        string screens = PlayAround(game,
            "wait 5\nclick Sign_Button\nwait 1\nclick Day1\nwait 1\nclick Confirm_Button\nwait 1\nclick Sign_Button\nwait 1\nprint Days\n",
            () => server.Admin("/admin/clock", "{\"addSeconds\":60}"),
            "wait 60\nprint Days\n");

        Assert.Matches(@"Day2 \[button, off\] <Blue>[\s\S]*--- screen[\s\S]*Day2 \[button, off\] <Pink>", screens);
        // The sign-in reward was sent by GoldManager.
        Assert.Contains("\"Gold\":30", server.Admin("/admin/state"));
    }

    /// <summary>
    /// Plays the first commands up to their last print, runs between while the game waits for
    /// more, then plays the rest.
    /// </summary>
    static string PlayAround(GamePlayer game, string first, Action between, string rest)
    {
        ProcessStartInfo psi = GamePlayer.Start("Example.dll", "");
        psi.RedirectStandardInput = true;
        psi.Environment["UNITY_PERSISTENT_DATA_PATH"] = game.DataPath;
        psi.Environment["GAME_SERVER_URL"] = game.ServerUrl;
        psi.Environment.Remove("UNITY_RESOURCES_PATH");
        using Process p = Process.Start(psi);
        p.StandardInput.Write(first);
        p.StandardInput.Flush();
        var output = new StringBuilder();
        string line;
        while ((line = p.StandardOutput.ReadLine()) != null && !line.StartsWith("--- screen"))
        {
            output.AppendLine(line);
        }
        output.AppendLine(line);
        between();
        p.StandardInput.Write(rest);
        p.StandardInput.Close();
        output.Append(p.StandardOutput.ReadToEnd());
        p.WaitForExit();
        return output.ToString();
    }
}
