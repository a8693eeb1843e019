using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Hit-line and Line levels played from the start command: swipes and finger strokes, the skip by
/// video and the continue window after a restart.
/// </summary>
public class HitLineAndLineTests
{
    /// <summary>A second start: the VIP offer comes first, then the continue window, taken.</summary>
    const string Continue = "wait 3\nclick Vip_Page/Panel/Close_Button\nwait 1\nprint LastPlay_Page\nclick LastPlay_Page/Panel/OK_Button\nwait 1\nprint HitLine_Page\n";
    const string Right = "swipe 300,640 600,640\nwait 0.5\n", Up = "swipe 360,500 360,800\nwait 0.5\n";

    static string Stroke(params int[] ids) => "press Board/" + ids[0] + "\n" + string.Join("", ids.Skip(1).Select(i => "move Board/" + i + "\n")) + "release\n";

    /// <summary>What a printed cell of the Line board shows, e.g. "Point <Line_1> Line <Line_1>".</summary>
    static string Cell(string screen, int id)
    {
        Match m = Regex.Match(screen, "\n( *)" + id + " <Cell>\n((\\1 .*\n)*)");
        return Regex.Replace(m.Groups[2].Value.Trim(), "\\s+", " ");
    }

    static string Prefs(GamePlayer game) => File.ReadAllText(Path.Combine(game.DataPath, "PlayerPrefs.json"));

    [Fact]
    public void ANewPlayerIsLedIntoALineLevelAndDrawsItToTheSettlement()
    {
        using var game = new GamePlayer();
        // The tutorial: home, the Line mode, its first stage, its first level. Level 1 (3x3): line 1
        // joins 0 and 4, line 2 joins 2 and 8, line 3 joins 3 and 7; one stroke is undone.
        string output = game.Play(GamePlayer.Tutorial + Stroke(0, 1, 4) + Stroke(8, 5, 2) + Stroke(7, 6) + "click Restore_Button\nprint Board\n"
            + Stroke(7, 6, 3) + "wait 2\nprint PopUpRoot\n");
        string[] screens = GamePlayer.Screens(output);

        Assert.Equal("Point <Line_3>", Cell(screens[0], 7));
        Assert.Equal("Line <Line_2>", Cell(screens[0], 5));
        Assert.Contains("Settlement_Page(Clone)", screens[1]);
        // Four strokes, the undone one included, are the level's result.
        Assert.Contains("\"line_1_save\": \"{\\u0022m_keys\\u0022:[1],\\u0022m_values\\u0022:[4]}\"", Prefs(game));
        Assert.DoesNotContain("[Exception]", game.Errors);
    }

    [Fact]
    public void ALineCannotCrossAnotherOrEnterItsEnds()
    {
        using var game = new GamePlayer();
        game.SavePrefs("{\"Guidance\": 5}");
        // Line 2 tries 1 (on line 1) and 4 (an end of line 1), then goes round by 5; line 3 may
        // not step onto 4 either.
        string screen = game.Play(string.Format(GamePlayer.Open, "Line") + Stroke(0, 1, 4) + Stroke(2, 1, 5, 4, 8) + Stroke(3, 4) + "print Board\n");

        Assert.Equal("Line <Line_1>", Cell(screen, 1));
        Assert.Equal("Point <Line_1> Line <Line_1>", Cell(screen, 4));
        Assert.Equal("Line <Line_2>", Cell(screen, 5));
        Assert.Equal("Point <Line_2> Line <Line_2>", Cell(screen, 8));
        Assert.Equal("Point <Line_3> Line <Line_3>", Cell(screen, 3));
        Assert.DoesNotContain("[Exception]", game.Errors);
    }

    [Fact]
    public void AHitLineLevelIsPaintedBySwipesAndContinuedAfterARestart()
    {
        using var game = new GamePlayer();
        game.SavePrefs("{\"Guidance\": 5}");
        // Level 1 of the first stage is one row of three cells from the left one: up meets a
        // wall, right paints the row.
        string output = game.Play(string.Format(GamePlayer.Open, "Rolling") + Up + "print LineRoot\n" + Right + "print LineRoot\nwait 2\nprint PopUpRoot\n");
        string second = game.Play(Continue);
        string[] screens = GamePlayer.Screens(output).Concat(GamePlayer.Screens(second)).ToArray();

        Assert.DoesNotContain("Line(Clone)", screens[0]);
        Assert.Contains("Line(Clone) <Line_4>", screens[1]);
        Assert.Matches("Settlement_Page\\(Clone\\)(.*\n)* *Level \"Level 1\"", screens[2]);
        Assert.Contains("Title \"Rolling Paint\"", screens[3]);
        Assert.Matches("HitLine_Page\\(Clone\\)(.*\n)* *Title \"Level 2\"", screens[4]);
        Assert.DoesNotContain("[Exception]", game.Errors);
    }

    [Fact]
    public void SkipsByVideoMoveOnAndAfterAStageTheContinueWindowOpensTheNext()
    {
        using var game = new GamePlayer();
        game.SavePrefs("{\"Guidance\": 5, \"rolling_2_save_open\": 1}");
        // The first stage has three levels; the last one's settlement has no Next button.
        string skip = "click Skip_Button\nwait 2\nprint PopUpRoot\nclick Next_Button\nwait 1\n";
        string output = game.Play(string.Format(GamePlayer.Open, "Rolling") + skip + skip + skip);
        string second = game.Play(Continue + "print LevelText\n");
        string[] screens = GamePlayer.Screens(output).Concat(GamePlayer.Screens(second)).ToArray();

        for (int level = 1; level <= 3; level++)
        {
            Assert.Contains("Level \"Level " + level + "\"", screens[level - 1]);
        }
        Assert.Contains("Next_Button [button]", screens[1]);
        Assert.DoesNotContain("Next_Button [button]", screens[2]);
        Assert.Contains("rolling_1_save\": \"{\\u0022m_keys\\u0022:[1,2,3]", Prefs(game));
        Assert.Matches("HitLine_Page\\(Clone\\)(.*\n)* *Title \"Level 1\"", screens[4]);
        Assert.Contains("Text \"Stage 2\"", screens[5]);
        Assert.DoesNotContain("[Exception]", game.Errors);
    }
}
