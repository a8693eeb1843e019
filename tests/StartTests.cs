using Xunit;

public class StartTests
{
    [Fact]
    public void TheLoadingScreenLeadsToTheHomePageOnEveryStart()
    {
        using var game = new GamePlayer();
        string first = game.Play("print\nwait 5\nprint\n");
        string second = game.Play("wait 5\nprint\n");

        Assert.Contains("ProcessSlider", first);
        foreach (string screen in new[] { first, second })
        {
            string home = screen.Substring(screen.LastIndexOf("--- screen"));
            Assert.Contains("NormalRoot\n        Home_Page(Clone)", home);
            Assert.Contains("CashPanel_Page(Clone)", home);
            // Only the tutorial may stand over the home page.
            string popUps = home.Substring(home.IndexOf("PopUpRoot"));
            Assert.Matches(@"^PopUpRoot\n        Guidance_Page\(Clone\)\n(          .*\n)*$", popUps);
        }
        Assert.DoesNotContain("[Exception]", game.Errors);
    }
}
