/*
 * Plays whole runs in the game process to check the in-game shop, level-ups, the guide, death and
 * its revive costs, and hero levels at the top of their tables. Play drives a run as a user might,
 * tapping board cells by priority and closing pages until a test's condition holds. Tests that
 * restart call Dispose themselves before reusing the Prefs, so the first game's values are stored
 * by then.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class ShopLevelDieTests
{
    /// <summary>
    /// Cells skill_30001 to skill_30004 count as gold to pick up.
    /// </summary>
    static bool Gold(string cell) => Regex.IsMatch(cell, "^skill_3000[1-4]$");

    static bool Dead(string shown, Dictionary<(int x, int y), string> cells) => shown.Contains("PageDie:");

    /// <summary>
    /// Plays on as a user might until done: closes info pages, takes the first level-up choice,
    /// starts each new room, then picks up gold, fights monsters, opens cells and, with doors, goes
    /// down. Returns what show printed when done, or when another page is open or nothing is left.
    /// </summary>
    static string Play(Game game, Func<string, Dictionary<(int x, int y), string>, bool> done, bool doors = true)
    {
        // room starts at "1" because StartRun has already opened room 1, and a different roomIdx
        // marks a new room. Each of the 500 rounds takes one action; idle counts rounds in a row
        // with nothing to tap.
        string room = "1";
        for (int i = 0, idle = 0; i < 500; i++)
        {
            string shown = game.Do("show");
            var cells = Game.Cells(shown);
            if (done(shown, cells)) return shown;
            // Any line naming a page other than PageGame counts as an open page; its name is the
            // text before the first colon.
            var pages = shown.Split('\n').Where(l => l.StartsWith("Page") && !l.StartsWith("PageGame:")).Select(l => l.Substring(0, l.IndexOf(':'))).ToList();
            if (pages.Count > 0)
            {
                foreach (var page in pages)
                {
                    // Info pages close on touch, a level-up takes its first choice, and the shop
                    // and the guide close. Any other page, PageDie for one, ends play and is
                    // returned with what show printed.
                    if (page == "PageMonstorInfo" || page == "PageSkillInfo") game.Do($"click {page}.OnTouch");
                    else if (page == "PageLevelUp") game.Do("wait 0.6", "click PageLevelUp.buttons 0", "wait 0.5");
                    else if (page == "PageGameShop" || page == "PageUserGuid") game.Do($"click {page}.Close");
                    else return shown;
                }
                continue;
            }
            string hud = Game.Line(shown, "PageGame");
            if (hud == "")
            {
                game.Do("wait 1");
                continue;
            }
            string roomIdx = Regex.Match(hud, @"roomIdx=(\d+)").Groups[1].Value;
            // A new room's board is opened the same way StartRun opens the first: wait 4 s, close
            // the info pages, then tap an empty cell.
            if (roomIdx != room)
            {
                room = roomIdx;
                game.Do("wait 4", "click PageMonstorInfo.OnTouch", "click PageSkillInfo.OnTouch");
                var empty = game.Board().First(c => c.Value == "_").Key;
                game.Do($"tap {empty.x} {empty.y}", "wait 4");
                continue;
            }
            // Concat order sets the priority, since only the first target is tapped: gold, then
            // monsters, then unopened "+" cells, then, only when doors is true, the four listed
            // cells.
            var targets = cells.Where(c => Gold(c.Value)).Concat(cells.Where(c => c.Value.StartsWith("monster_")))
                .Concat(cells.Where(c => c.Value == "+"))
                .Concat(cells.Where(c => doors && new[] { "skill_30024", "skill_30053", "skill_30054", "skill_30023" }.Contains(c.Value)));
            if (!targets.Any())
            {
                // The sixth round in a row with nothing to tap returns; the five before it each
                // wait 3 s.
                if (++idle > 5) return shown;
                game.Do("wait 3");
                continue;
            }
            idle = 0;
            var t = targets.First().Key;
            game.Do($"tap {t.x} {t.y}", "wait 1.5");
        }
        throw new InvalidOperationException("play did not end");
    }

    [Fact]
    public void ShopSellsSlotsAndSkillsAndRefreshesByVideo()
    {
        using var game = new Game(42);
        game.StartRun();
        var shop = game.Board().First(c => c.Value == "skill_30025").Key;
        string tapShop = $"tap {shop.x} {shop.y}";

        // Buying with nothing selected shows a tip and leaves the shop open. Buying item 0 without
        // enough gold shows a tip and closes the shop.
        string shown = game.Do(tapShop, "wait 0.5", "click PageGameShop.OnBuy", "show");
        Assert.Contains("tip: Choose something to buy first.", shown);
        Assert.Contains("PageGameShop: [item0]", shown);
        shown = game.Do("click PageGameShop.OnSelected 0", "click PageGameShop.OnBuy", "show");
        Assert.Contains("tip: Not enough gold.", shown);
        Assert.DoesNotContain("PageGameShop:", shown);

        // Item 5, a slot sold for revive coins, costs 3 of the 30 coins. After this purchase the
        // reopened shop has no item0 until a reward video restocks it, with the slot entries then
        // at 50 gold and 5 coins.
        game.Do(tapShop, "wait 0.5", "click PageGameShop.OnSelected 5", "click PageGameShop.OnBuy");
        Assert.Equal("27", game.Shown("PageGame", "reivie"));
        Assert.DoesNotContain("[item0]", Game.Line(game.Do(tapShop, "wait 0.5", "show"), "PageGameShop"));
        shown = game.Do("click PageGameShop.ShowAds", "wait 1.5", "show", "click PageGameShop.Close");
        Assert.Contains("ads: reward video finished", shown);
        Assert.Contains("[item4] price=50 [item5] price=5", shown);

        // With doors off, play clears monsters and "+" cells, taps the two listed cells if any
        // remain, then gathers the leftover gold, so the shop is read with the run's full gold.
        Play(game, (s, cells) => !cells.Values.Any(v => v == "+" || v.StartsWith("monster_")), false);
        foreach (var item in new[] { "skill_30022", "skill_30055" })
        {
            var cell = game.Board().Where(c => c.Value == item).Select(c => c.Key).ToList();
            if (cell.Count > 0) game.Do($"tap {cell[0].x} {cell[0].y}", "wait 4");
        }
        Play(game, (s, cells) => !cells.Values.Any(Gold), false);
        string stock = Game.Line(game.Do(tapShop, "wait 0.5", "show"), "PageGameShop");
        var prices = Regex.Matches(stock, @"price=(\d+)").Select(m => int.Parse(m.Groups[1].Value)).ToList();
        int gold = int.Parse(Regex.Match(stock, @"goldText=(\d+)").Groups[1].Value);
        // The first of items 2 and 3 that the gold covers is bought; First throws if neither is
        // affordable.
        int pick = new[] { 2, 3 }.First(i => prices[i] <= gold);

        var before = game.Board();
        game.Do($"click PageGameShop.OnSelected {pick}", "click PageGameShop.OnBuy", "show", "wait 1.5");
        var after = game.Board();
        Assert.Equal((gold - prices[pick]).ToString(), game.Shown("PageGame", "gold"));
        // Exactly one cell changes, to a hero skill. It is at the least straight-line distance
        // from the shop among the cells that were empty ("_") or showed a number.
        var bought = after.Single(c => c.Value != before[c.Key]);
        Assert.StartsWith("skill_2", bought.Value);
        double Distance((int x, int y) c) => Math.Sqrt((c.x - shop.x) * (c.x - shop.x) + (c.y - shop.y) * (c.y - shop.y));
        Assert.Equal(before.Where(c => c.Value == "_" || char.IsDigit(c.Value[0])).Min(c => Distance(c.Key)), Distance(bought.Key));

        var b = bought.Key;
        // Holding the skill for 0.4 s, dragging it onto skill bar slot 3 and releasing there takes
        // it off the board.
        game.Do($"down {b.x} {b.y}", "wait 0.4", $"drag {b.x} {b.y}", "slot 3 enter", "slot 3 up", "wait 1");
        Assert.DoesNotContain(bought.Value, game.Board().Values);
    }

    /// <summary>
    /// Play stops one exp short (9/10), and opening a "+" cell brings up the level-up page at level
    /// 2 with 0/15. A click 0.6 s after the tap leaves the page open with attack still 3-6. A click
    /// a second later raises attack to 4-7 and closes the page.
    /// </summary>
    [Fact]
    public void LevelUpChoiceRaisesAttributeOnlyAfterMinShowTime()
    {
        using var game = new Game();
        game.StartRun();
        Play(game, (s, cells) => s.Contains("expText=9/10"));
        var cell = game.Board().First(c => c.Value == "+").Key;
        string shown = game.Do($"tap {cell.x} {cell.y}", "wait 0.6", "click PageLevelUp.buttons 0", "wait 1", "show");
        Assert.Contains("PageLevelUp: [button0] text=Attack +1", shown);
        Assert.Contains("level=2 expText=0/15", shown);
        Assert.Contains("attack=3-6", shown);
        shown = game.Do("click PageLevelUp.buttons 0", "wait 1", "show");
        Assert.DoesNotContain("PageLevelUp:", shown);
        Assert.Contains("attack=4-7", shown);
    }

    /// <summary>
    /// The guide appears between 0.5 s and 4 s after the run starts, together with the task panel.
    /// Its first page lacks btn_pre and its last lacks btn_next. After closing both, the help
    /// button reopens the guide at its first page, and after a restart a new run shows neither the
    /// guide nor the task.
    /// </summary>
    [Fact]
    public void GuideAndTaskPanelOnFirstRunAndGuideFromHelp()
    {
        var game = new Game();
        Assert.DoesNotContain("PageUserGuid:", game.Do("wait 1", "click PageStart.startBtn", "click PageHero.startBtn", "wait 0.5", "show"));
        string shown = game.Do("wait 3.5", "show");
        Assert.Contains("PageUserGuid: desc=Tap a cell next to an opened one", shown);
        Assert.DoesNotContain("[btn_pre]", shown);
        Assert.Contains("PageGame: taskInfoDesc=Find the keys", shown);

        shown = game.Do("click PageUserGuid.btn_next", "click PageUserGuid.NextPage", "show");
        Assert.Contains("PageUserGuid: desc=Tap a monster to fight it. Drag items into your skill bar or onto targets to use them. [btn_pre] [btn_next]", shown);
        shown = game.Do("wait 0.6", "click PageUserGuid.NextPage", "wait 0.6", "click PageUserGuid.NextPage", "show");
        Assert.Contains("PageUserGuid: desc=Every action costs a step. Find the keys and open the door before your steps run out. [btn_pre]\n", shown);
        Assert.Contains("PageUserGuid: desc=Tap a monster", game.Do("click PageUserGuid.btn_pre", "wait 0.6", "show"));

        shown = game.Do("click PageUserGuid.Close", "click PageGame.CloseTask", "show");
        Assert.DoesNotContain("PageUserGuid:", shown);
        Assert.DoesNotContain("taskInfoDesc", shown);
        Assert.Contains("PageUserGuid: desc=Tap a cell next to an opened one", game.Do("click PageGame.OnHelpBtnClick", "show"));
        // Disposed by hand rather than with using, so its values are stored before the second game
        // reads the same Prefs.
        game.Dispose();

        using var again = new Game(1, game.Prefs);
        shown = again.Do("wait 1", "click PageStart.startNew", "click PageHero.startBtn", "wait 4", "show");
        Assert.Contains("PageGame: gem=0", shown);
        Assert.DoesNotContain("PageUserGuid:", shown);
    }

    /// <summary>
    /// Revive prices show as price/coins. The first death costs 10 of 30 coins and revives at
    /// 10/50, and the second costs 20 of the 20 left. Declining ends the run with 25 depth exp and
    /// 1 gold exp, 26 of 50 from level 0, plus one revive coin (20 to 21). The new exp and coins
    /// are stored across the restart, and the ended run is no longer offered.
    /// </summary>
    [Fact]
    public void DeathRevivesForCoinsOrEndsInMetaExperienceThatIsStored()
    {
        var game = new Game();
        game.StartRun();
        string shown = Play(game, Dead);
        Assert.Contains("[btn_revive] revivePrice=10/30", shown);
        shown = game.Do("click PageDie.btn_revive", "show");
        Assert.DoesNotContain("PageDie:", shown);
        Assert.Contains("reivie=20", shown);
        Assert.Contains("bloodText=10/50", shown);

        Assert.Contains("[btn_revive] revivePrice=20/20", Play(game, Dead));
        shown = game.Do("click PageDie.OnNotReviveClick", "wait 6", "show");
        Assert.Contains("PageDie: depthExpAdd=+25 goldExpAdd=+1 reviveAdd=+1 depthExpDesc=Floors cleared: 2 goldExpDesc=Gold collected: 22 LevelVal=0 ExpVal=26/50 [btn_restart]", shown);
        shown = game.Do("click PageDie.OnReStartClick", "show");
        Assert.DoesNotContain("PageGame:", shown);
        Assert.Contains("PageHero: [hero0] name=Wanderer lv=0 expval=26/50", shown);
        Assert.Contains("revive=21 ", shown);
        game.Dispose();

        using var again = new Game(1, game.Prefs);
        shown = again.Do("wait 1", "click PageStart.startBtn", "show");
        Assert.DoesNotContain("startContinue", shown);
        Assert.Contains("PageHero: [hero0] name=Wanderer lv=0 expval=26/50", shown);
        Assert.Contains("revive=21 ", shown);
    }

    /// <summary>
    /// BuySlot finds the shop cell anew each time and buys item 5 for revive coins: 3 coins the
    /// first time (30 to 27) and 5 the second (17 to 12, after a 10-coin revive). With 12 coins the
    /// next death offers a video revive, which keeps the coins at 12. The death after that offers
    /// no revive, and quitting goes to the hero page and leaves no run to continue.
    /// </summary>
    [Fact]
    public void RevivePriceGrowsWithDeathsAndAVideoPaysWhenCoinsFallShort()
    {
        var game = new Game();
        game.StartRun();
        string BuySlot() => game.Do(Shop(), "wait 0.5", "click PageGameShop.OnSelected 5", "click PageGameShop.OnBuy", "show");
        string Shop()
        {
            var at = game.Board().First(c => c.Value == "skill_30025").Key;
            return $"tap {at.x} {at.y}";
        }
        BuySlot();

        Assert.Contains("[btn_revive] revivePrice=10/27", Play(game, Dead));
        Assert.Contains("reivie=17", game.Do("click PageDie.btn_revive", "wait 1.5", "show"));
        Assert.Contains("reivie=12", BuySlot());
        Assert.Contains("[btn_revive_ads]", Play(game, Dead, false));
        string shown = game.Do("click PageDie.btn_revive_ads", "wait 1.5", "show");
        Assert.Contains("ads: reward video finished", shown);
        Assert.DoesNotContain("PageDie:", shown);
        Assert.Contains("reivie=12", shown);
        Assert.Contains("bloodText=10/", shown);
        // The video revive also renews the shop's stock held back since the last purchase.
        Assert.Contains("[item5] price=8 ", game.Do(Shop(), "wait 0.5", "show", "click PageGameShop.Close"));

        shown = Play(game, Dead);
        Assert.DoesNotContain("btn_revive", shown);
        Assert.Contains("depthExpDesc=", shown);
        shown = game.Do("click PageDie.OnQuitClick", "show");
        Assert.Contains("PageHero:", shown);
        Assert.DoesNotContain("PageGame:", shown);
        game.Dispose();
        using var again = new Game(1, game.Prefs);
        Assert.DoesNotContain("startContinue", again.Do("wait 1", "show"));
    }

    /// <summary>
    /// Each case saves a run whose Hero record takes its level and two exp figures from the tuple,
    /// continues that run and opens one "+" cell for exp. From level 14 at 119/120 the hero reaches
    /// 15 at 0/135 with a level-up page. At 15 with 134/135 it stops at 135/135 with no page.
    /// </summary>
    [Fact]
    public void HeroLevelStopsWhereTheNextLevelNeedsNoExp()
    {
        foreach (var (saved, expected) in new[] { ("14|120|119", "level=15 expText=0/135"), ("15|135|134", "level=15 expText=135/135") })
        {
            var lv = saved.Split('|');
            using var game = new Game(1, Game.NewPrefs("playCount 1", "SaveStory 1", "HeroId 1001", "Depth 1", "StepVal 120", "StepMax 120", "gameGold 0",
                $"Hero 3|6|1|50|50|{lv[1]}|{lv[2]}|{lv[0]}|3|0|5|20|1|20003|0|0|20002|0|1"));
            game.Do("wait 1", "click PageStart.startContinue", "wait 4", "click PageMonstorInfo.OnTouch");
            var empty = game.Board().First(c => c.Value == "_").Key;
            game.Do($"tap {empty.x} {empty.y}", "wait 4");
            var cell = game.Board().First(c => c.Value == "+").Key;
            string shown = game.Do($"tap {cell.x} {cell.y}", "wait 1", "show");
            Assert.Contains(expected, shown);
            Assert.Equal(lv[0] == "14", shown.Contains("PageLevelUp:"));
        }
    }

    /// <summary>
    /// Starting at meta level 24 with 640 exp, two deaths, with the first revived and the second
    /// declined, raise the hero to 25. The summary then shows the level change and no ExpVal.
    /// Afterwards the hero page, also after a restart, shows no lv or expval.
    /// </summary>
    [Fact]
    public void MetaLevelStopsAtTheLastProficiencyRow()
    {
        var game = new Game(1, Game.NewPrefs("hero_lv_1001 24", "hero_exp_1001 640"));
        game.StartRun();
        Play(game, Dead);
        game.Do("click PageDie.btn_revive");
        Play(game, Dead);
        string shown = game.Do("click PageDie.OnNotReviveClick", "wait 8", "show");
        Assert.Contains("heroDstLevel=25 lvFrom=24 lvTo=25", shown);
        Assert.DoesNotContain("ExpVal=", shown);
        shown = game.Do("click PageDie.btn_herolvUp_ok", "click PageDie.OnReStartClick", "show");
        Assert.Contains("PageHero: [hero0] name=Wanderer [btn_info]", shown);
        game.Dispose();
        using var again = new Game(1, game.Prefs);
        Assert.Contains("PageHero: [hero0] name=Wanderer [btn_info]", again.Do("wait 1", "click PageStart.startBtn", "show"));
    }
}
