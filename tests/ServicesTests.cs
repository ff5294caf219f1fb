/*
 * Checks the facebook, analytics and ads lines the game process prints. It also checks, from
 * outside, that a published message is handled on a later frame.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class ServicesTests
{
    /// <summary>
    /// Start-up output is gathered in 0.1 s waits, at most 51 of them, until the login appears.
    /// Facebook must initialise before activating the app, analytics must enable collection before
    /// logging in, and the login must be logged once.
    /// </summary>
    [Fact]
    public void StartInitialisesFacebookAndLogsFirebaseLogin()
    {
        using var game = new Game();
        string output = game.Do("wait 0.1");
        for (int i = 0; i < 50 && !output.Contains("analytics: login"); i++) output += game.Do("wait 0.1");
        Assert.True(output.IndexOf("facebook: initialised") < output.IndexOf("facebook: app activated"));
        Assert.True(output.IndexOf("analytics: collection enabled=True") < output.IndexOf("analytics: login"));
        Assert.Single(Regex.Matches(output, "analytics: login"));
    }

    /// <summary>
    /// Before any run, the hero page video is not loaded, so clicking it logs NotLoad. Ending the
    /// run destroys the banner, and the next run shows the banner again without loading another
    /// video.
    /// </summary>
    [Fact]
    public void RunShowsBannerAsksForVideoAndLogsPageAndRoomEvents()
    {
        using var game = new Game();
        game.Do("wait 1", "click PageStart.startBtn");
        string ads = game.Do("click PageHero.ShowAds");
        Assert.Contains("analytics: GetCoinByAdsClick\nanalytics: GetCoinByAdsNotLoad", ads);

        string first = game.Do("click PageHero.startBtn");
        Assert.Contains("ads: banner shown\nads: rewardVideo loaded", first);
        Assert.Contains("analytics: Room1", first);

        game.Do("wait 4", "click PageUserGuid.Close");
        string end = game.Do("click PageGame.OpenSettingList", "click PageSetting.Escape");
        Assert.Contains("ads: banner destroyed", end);

        string second = game.Do("click PageHero.startBtn");
        Assert.Contains("ads: banner shown", second);
        Assert.DoesNotContain("rewardVideo loaded", second);
    }

    /// <summary>
    /// Pressing and releasing the shop cell opens no shop within the same batch of commands, but
    /// the shop is open after 0.02 s more. The loop then opens "+" cells, closing info pages, for
    /// up to 30 rounds until a level-up shows.
    /// </summary>
    [Fact]
    public void PublishedMessagesOpenShopAndLevelUpOnNextFrame()
    {
        using var game = new Game();
        game.StartRun();
        var shop = game.Board().First(c => c.Value == "skill_30025").Key;
        Assert.DoesNotContain("PageGameShop:", game.Do($"down {shop.x} {shop.y}", $"up {shop.x} {shop.y}", "show"));
        Assert.Contains("PageGameShop:", game.Do("wait 0.02", "show"));
        game.Do("wait 0.1", "click PageGameShop.Close");

        string shown = "";
        for (int i = 0; i < 30 && !shown.Contains("PageLevelUp:"); i++)
        {
            foreach (var info in new[] { "PageSkillInfo", "PageMonstorInfo" })
            {
                if (shown.Contains(info + ":")) game.Do($"click {info}.OnTouch", "wait 0.5");
            }
            var cell = game.Board().First(c => c.Value.StartsWith("+")).Key;
            shown = game.Do($"tap {cell.x} {cell.y}", "wait 1", "show");
        }
        Assert.Contains("PageLevelUp:", shown);
        Assert.Equal("2", game.Shown("PageGame", "level"));
    }
}
