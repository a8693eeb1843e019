using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Hit-line and Line levels played through the start: swipes and finger strokes, the skip by video
/// and the continue window after a restart.
/// </summary>
public class HitLineAndLineTests
{
    /// <summary>A player past the tutorial whose last level was level 1 of the given stage.</summary>
    static GamePlayer Returning(int type, int style)
    {
        var game = new GamePlayer();
        game.SavePrefs("{\"Guidance\": 5, \"CommonData_UserData\": \"{}\", \"CommonData_LastPlayInfo\": \"{\\\"type\\\":" + type
            + ",\\\"levelStyle\\\":" + style + ",\\\"level\\\":1}\"}");
        return game;
    }

    /// <summary>The start up to the continue window, taken: the VIP offer comes first and is closed.</summary>
    const string Continue = "wait 3\nclick Vip_Page/Panel/Close_Button\nwait 1\nclick LastPlay_Page/Panel/OK_Button\nwait 0.5\n";

    /// <summary>What a printed cell of the Line board shows, e.g. "Point <Line_1> Line <Line_1>".</summary>
    static string Cell(string screen, int id)
    {
        Match m = Regex.Match(screen, "\n( *)" + id + " <Cell>\n((\\1 .*\n)*)");
        return Regex.Replace(m.Groups[2].Value.Trim(), "\\s+", " ");
    }

    [Fact]
    public void ALineCannotCrossAnotherOrEnterItsEnds()
    {
        using var game = Returning(1, 1);
        // Level 1 (3x3): line 1 joins 0 and 4, line 2 joins 2 and 8, line 3 joins 3 and 7.
        string screen = game.Play(Continue
            + "press Board/0\nmove Board/1\nmove Board/4\nrelease\n"
            // Line 2 tries 1 (on line 1) and 4 (an end of line 1), then goes round by 5.
            + "press Board/2\nmove Board/1\nmove Board/5\nmove Board/4\nmove Board/8\nrelease\n"
            // Line 3 may not step onto 4, an end of line 1.
            + "press Board/3\nmove Board/4\nrelease\nprint Board\n");

        Assert.Equal("Line <Line_1>", Cell(screen, 1));
        Assert.Equal("Point <Line_1> Line <Line_1>", Cell(screen, 4));
        Assert.Equal("Line <Line_2>", Cell(screen, 5));
        Assert.Equal("Point <Line_2> Line <Line_2>", Cell(screen, 8));
        Assert.Equal("Point <Line_3> Line <Line_3>", Cell(screen, 3));
        Assert.Equal("", Cell(screen, 6));
        Assert.DoesNotContain("[Exception]", game.Errors);
    }
}
