/*
 * Drives the game as a separate process through Game. Each test types commands such as wait, click
 * Page.member and tap, then checks the lines that show prints for each page. A test that passes
 * the first Game's Prefs folder to a second Game is checking what was stored across a restart; the
 * others start from a new folder. The class needs no collection because each game keeps its state
 * in its own process and folder.
 */
using System.IO;
using System.Linq;
using Xunit;

public class OutsideRunTests
{
    /// <summary>
    /// A fresh title offers only startBtn, and a new player has 30 revive coins. Once a run exists,
    /// leaving it with the settings Back replaces startBtn with startNew and startContinue, and
    /// startNew opens the hero page.
    /// </summary>
    [Fact]
    public void TitleOffersStartThenNewAndContinue()
    {
        using var game = new Game();
        string title = Game.Line(game.Do("wait 1", "show"), "PageStart");
        Assert.Contains("[startBtn]", title);
        Assert.DoesNotContain("[startContinue]", title);
        Assert.Contains("PageShop: revive=30", game.Do("click PageStart.OpenShop", "show"));
        Assert.Contains("PageSetting: music:on", game.Do("click PageShop.Close", "click PageStart.OnBtnSettingClick", "show"));
        game.Do("click PageSetting.Close");
        game.StartRun();
        title = Game.Line(game.Do("click PageGame.OpenSettingList", "click PageSetting.Back", "show"), "PageStart");
        Assert.Contains("[startNew] startNewText=New Game [startContinue]", title);
        Assert.DoesNotContain("[startBtn]", title);
        Assert.Contains("PageHero:", game.Do("click PageStart.startNew", "show"));
    }

    /// <summary>
    /// The stored hero_lv_1001 5 and hero_exp_1001 60 show as lv=5 and expval=60/175 on the first
    /// hero. A run then starts in room 1 with 120 steps, 50/50 health and a 56-cell board.
    /// </summary>
    [Fact]
    public void HeroPageShowsStoredLevelAndStartsRun()
    {
        string prefs = Game.NewPrefs("hero_lv_1001 5", "hero_exp_1001 60");
        using var game = new Game(1, prefs);
        string hero = Game.Line(game.Do("wait 1", "click PageStart.startBtn", "show"), "PageHero");
        Assert.Contains("[hero0] name=Wanderer lv=5 expval=60/175", hero);
        Assert.Contains("[startBtn]", hero);
        string run = Game.Line(game.Do("click PageHero.startBtn", "wait 4", "show"), "PageGame");
        Assert.Contains("roomIdx=1 stepLeft=120 bloodText=50/50", run);
        Assert.Equal(56, game.Board().Count);
    }

    [Fact]
    public void ContinueAfterRestartBringsBackTheSavedRun()
    {
        // The first game is disposed before the file is edited, so its own stored values are
        // already written. The appended tab-separated lines then set depth, steps and gold.
        // Continuing, even with another seed, shows room 3, 77 steps and 42 gold.
        string prefs;
        using (var game = new Game())
        {
            prefs = game.Prefs;
            game.StartRun();
        }
        File.AppendAllLines(Path.Combine(prefs, "playerprefs.txt"), new[] { "Depth\t3", "StepVal\t77", "gameGold\t42" });
        using var again = new Game(2, prefs);
        string run = Game.Line(again.Do("wait 1", "click PageStart.startContinue", "wait 4", "show"), "PageGame");
        Assert.Contains("roomIdx=3 stepLeft=77 bloodText=50/50", run);
        Assert.Contains("gold=42", run);
    }

    /// <summary>
    /// The second hero costs 50 revive coins to unlock or 10 for a single run. With 30 coins the
    /// unlock fails, and a single run leaves 20 coins and starts at 40/40. That run is not offered
    /// for continue afterwards.
    /// </summary>
    [Fact]
    public void LockedHeroIsPaidInReviveCoins()
    {
        using var game = new Game();
        string shown = game.Do("wait 1", "click PageStart.startBtn", "click PageHero.heroRoot 1", "click PageHero.unlockBtn", "show");
        Assert.Contains("tip: Not enough revive coins.", shown);
        Assert.Contains("revive=30 [unlockBtn] unlockPriceText=50 [startOnceBtn] oncePriceText=10", Game.Line(shown, "PageHero"));
        string run = Game.Line(game.Do("click PageHero.startOnceBtn", "wait 4", "show"), "PageGame");
        Assert.Contains("reivie=20", run);
        Assert.Contains("bloodText=40/40", run);
        string title = Game.Line(game.Do("click PageGame.OpenSettingList", "click PageSetting.Back", "show"), "PageStart");
        Assert.Contains("[startBtn]", title);
        Assert.DoesNotContain("[startContinue]", title);
    }

    /// <summary>
    /// Before any run, the shop's video is not ready. After a run has started, the hero page video
    /// adds 20 coins (30 to 50), exactly the 50 needed to unlock the second hero, which leaves 0.
    /// The unlock, the coins and the stored run all survive the restart.
    /// </summary>
    [Fact]
    public void RewardVideoPaysReviveCoinsAndUnlocksHeroAfterRestart()
    {
        string prefs;
        using (var game = new Game())
        {
            prefs = game.Prefs;
            Assert.Contains("tip: The video is not ready yet. Try again later.", game.Do("wait 1", "click PageStart.OpenShop", "click PageShop.ShowAds", "show"));
            game.Do("click PageShop.Close");
            game.StartRun();
            game.Do("click PageGame.OpenSettingList", "click PageSetting.Back", "click PageStart.startNew", "click PageHero.ShowAds", "wait 2");
            Assert.Contains("revive=50", Game.Line(game.Do("show"), "PageHero"));
            string hero = Game.Line(game.Do("click PageHero.heroRoot 1", "click PageHero.unlockBtn", "show"), "PageHero");
            Assert.Contains("revive=0 ", hero);
            Assert.Contains("[startBtn] desc=Strikes from afar", hero);
        }
        using var again = new Game(1, prefs);
        Assert.Contains("[startContinue]", Game.Line(again.Do("wait 1", "show"), "PageStart"));
        string after = Game.Line(again.Do("click PageStart.startNew", "click PageHero.heroRoot 1", "show"), "PageHero");
        Assert.Contains("revive=0 ", after);
        Assert.Contains("[startBtn] desc=Strikes from afar", after);
    }

    /// <summary>
    /// Item 0's info page shows only while it is held down and hides on release; the test expects
    /// no info page for item 1.
    /// </summary>
    [Fact]
    public void HeroItemInfoShowsWhilePressed()
    {
        using var game = new Game();
        string shown = game.Do("wait 1", "click PageStart.startBtn", "click PageHero.OnItemTouchDown 0", "show");
        Assert.Contains("PageSkillInfo: nameInfo=Healing Potion Desc=Restores HP.", shown);
        Assert.DoesNotContain("PageSkillInfo", game.Do("click PageHero.OnItemTouchUp 0", "show"));
        Assert.DoesNotContain("PageSkillInfo", game.Do("click PageHero.OnItemTouchDown 1", "show"));
    }

    /// <summary>
    /// Switching music and effects off stops the music ("music: none"). Both switches are stored,
    /// and switching music on again after a restart resumes music/bgm1.
    /// </summary>
    [Fact]
    public void AudioSwitchesAreStoredAndStopOrResumeMusic()
    {
        string prefs;
        using (var game = new Game())
        {
            prefs = game.Prefs;
            string shown = game.Do("wait 1", "click PageStart.OnBtnSettingClick", "click PageSetting.music", "click PageSetting.effect", "show");
            Assert.Contains("music:off musicText=Music effect:off", shown);
            Assert.Contains("music: none", shown);
        }
        using var again = new Game(1, prefs);
        string after = again.Do("wait 1", "click PageStart.OnBtnSettingClick", "show");
        Assert.Contains("music:off musicText=Music effect:off", after);
        Assert.Contains("music: none", after);
        Assert.Contains("music: music/bgm1", again.Do("click PageSetting.music", "show"));
    }

    /// <summary>
    /// The settings Back returns to the title and keeps the run, which can be continued; the board
    /// is not shown meanwhile. Escape ends the run and goes to the hero page, after which the title
    /// offers startBtn again.
    /// </summary>
    [Fact]
    public void EscapeEndsRunBackKeepsIt()
    {
        using var game = new Game();
        game.StartRun();
        string title = game.Do("click PageGame.OpenSettingList", "click PageSetting.Back", "show");
        Assert.Contains("[startContinue]", Game.Line(title, "PageStart"));
        Assert.DoesNotContain("PageGame:", title);
        Assert.DoesNotContain("row 0", title);
        game.Do("click PageStart.startContinue", "wait 4");
        string hero = game.Do("click PageGame.OpenSettingList", "click PageSetting.Escape", "show");
        Assert.Contains("PageHero:", hero);
        Assert.DoesNotContain("PageGame:", hero);
        Assert.Contains("[startBtn]", Game.Line(game.Do("click PageHero.Back", "show"), "PageStart"));
    }
}
