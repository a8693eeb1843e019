using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Choosing a level and playing One-line and Fill levels by finger moves, from the start command.
/// </summary>
public class LevelPlayTests
{
    static string Moves(string panel, params int[] ids) => string.Join("", ids.Select(i => "move " + panel + "/" + i + "\n"));

    [Fact]
    public void AOneLineLevelIsDrawnInOneStrokeAndAHintIsUsed()
    {
        using var game = new GamePlayer();
        game.SavePrefs("{\"Guidance\": 5, \"item\": \"{\\\"item\\\":2}\"}");
        // Level 1 of the first stage: the house 0-1-2-3-4-2-0-4. Going back over 0-1 is refused;
        // the undo of 4-2 leaves point 2 marked, since 1-2 and 2-3 still reach it.
        string output = game.Play(string.Format(GamePlayer.Open, "OneLine")
            + "press BlockPanel/0\nmove BlockPanel/1\nmove BlockPanel/0\nprint LinePanel\n"
            + Moves("BlockPanel", 2, 3, 4, 2) + "release\nclick Restore_Button\nprint BlockPanel/2\n"
            + "press BlockPanel/4\n" + Moves("BlockPanel", 2, 0, 4) + "release\nwait 2\nprint PopUpRoot\n"
            + "click Next_Button\nwait 1\nprint Tip_Button\nclick Tip_Button\nprint OneLine_Page\n");
        string[] screens = GamePlayer.Screens(output);

        Assert.Single(Regex.Matches(screens[0], "Line #(?!CFCFCFFF)"));
        Assert.Matches("0:1\n *Line #(?!CFCFCFFF)", screens[0]);
        Assert.Contains("Bg #", screens[1]);
        Assert.Contains("Settlement_Page(Clone)", screens[2]);
        Assert.Contains("Level \"Level 1\"", screens[2]);
        Assert.Contains("Num \"2 x\"", screens[3]);
        Assert.Contains("Title \"Level 2\"", screens[4]);
        Assert.Contains("Num \"1 x\"", screens[4]);
        Assert.Contains("Text \"1\"", screens[4]);
        Assert.Contains("\"oneline_1_save\": \"{\\u0022m_keys\\u0022:[1]", File.ReadAllText(Path.Combine(game.DataPath, "PlayerPrefs.json")));
        Assert.DoesNotContain("[Exception]", game.Errors);
    }

    [Fact]
    public void AFillLevelIsFilledFromTheStartCellAndTheNextLevelOpens()
    {
        using var game = new GamePlayer();
        game.SavePrefs("{\"Guidance\": 5}");
        // Level 1 of the first stage: a 3x3 grid from cell 0. A stroke begun off the path draws
        // nothing; going back onto the path cuts it there.
        string output = game.Play(string.Format(GamePlayer.Open, "Fill")
            + "press Grid/4\nmove Grid/5\nrelease\nprint Grid\n"
            + "press Grid/0\n" + Moves("Grid", 1, 2, 5, 4, 1) + "print Grid\n"
            + Moves("Grid", 2, 5, 4, 3, 6, 7, 8) + "release\nwait 2\nprint PopUpRoot\nclick Next_Button\nwait 1\nprint NormalRoot\n");
        string[] screens = GamePlayer.Screens(output);

        Assert.DoesNotContain("Half", screens[0]);
        Assert.Contains("  0\n    Line\n      TerminalLine\n  1\n    Line\n      Half\n  2\n  3\n", screens[1]);
        Assert.Contains("Settlement_Page(Clone)", screens[2]);
        Assert.Contains("FillBlock_Play_Page(Clone)\n    Title \"Level 2\"", screens[3]);
        Assert.DoesNotContain("Settlement_Page", screens[3]);
        Assert.DoesNotContain("[Exception]", game.Errors);
    }

    [Fact]
    public void ALockedStageIsUnlockedWithGoldAndOnlyTheNextLevelOpens()
    {
        using var server = new ServerProcess();
        using var game = new GamePlayer { ServerUrl = server.Url };
        game.SavePrefs("{\"Guidance\": 5}");
        game.Play("wait 3\n");
        server.Admin("/admin/user", "{\"UserID\":\"10001\",\"Gold\":500}");
        // The second stage button sits at 360,730; its price is 300.
        string output = game.Play("wait 5\nclick Vip_Page/Panel/Close_Button\nwait 1\nclick OneLine_Button\nwait 1\n"
            + "click 360,730\nwait 1\nprint UnlockStage_Page\nclick Unlock_Button\nwait 1\nprint Content\nprint CashPanel_Page\n"
            + "click 360,730\nwait 1\nclick 445,985\nwait 1\nprint NormalRoot\n");
        string[] screens = GamePlayer.Screens(output);

        Assert.Contains("Gold \"300\"", screens[0]);
        Assert.Matches("Style \"Stage 2\"\n *Info \"0/2\"", screens[1]);
        Assert.Contains("Text \"200\"", screens[2]);
        // Level 1 is the one to play; a click on the locked level 2 leaves the grid open.
        Assert.Matches("LevelIndex_Page\\(Clone\\)\n    Title \"Stage 2\"(.*\n)*.*ToFinish\n *Text_99 \"1\"\n *LevelIndex_Button\\(Clone\\) \\[button\\]\n *Locked\n", screens[3]);
        Assert.Contains("\"oneline_2_save_open\": 1", File.ReadAllText(Path.Combine(game.DataPath, "PlayerPrefs.json")));
        Assert.DoesNotContain("[Exception]", game.Errors);
    }
}
