using Xunit;

public class StartTests
{
    [Fact]
    public void TheLoadingScreenLeadsToTheHomePageOnEveryStart()
    {
        using var game = new GamePlayer();
        string first = game.Play("print\nwait 5\nprint\n");
        // The second start plays the tutorial's four steps into the first Line level and goes back.
        string[] second = GamePlayer.Screens(game.Play("wait 5\nprint\n" + GamePlayer.Tutorial + "escape\nwait 1\nescape\nwait 1\nescape\nwait 1\nprint Modes\n"));

        Assert.Contains("ProcessSlider", first);
        // The home page lists every mode again after the tutorial.
        Assert.Matches("Line_Button.*\n.*\n +Fill_Button.*\n.*\n +Rolling_Button.*\n.*\n +OneLine_Button", second[1]);
        foreach (string home in new[] { first.Substring(first.LastIndexOf("--- screen")), second[0] })
        {
            Assert.Contains("NormalRoot\n        Home_Page(Clone)", home);
            Assert.Contains("CashPanel_Page(Clone)", home);
            // Only the tutorial may stand over the home page.
            string popUps = home.Substring(home.IndexOf("PopUpRoot"));
            Assert.Matches(@"^PopUpRoot\n        Guidance_Page\(Clone\)\n(          .*\n)*$", popUps);
        }
        Assert.DoesNotContain("[Exception]", game.Errors);
    }
}
