/*
 * Drives a running game through text commands sent with Game.Do (tap, down, up, drag, click, slot,
 * wait, show) and checks the board cells and PageGame values printed back by "show". Find, Hp,
 * Gold and Exp read that text. Popups clears info pages and level-up choices that would block the
 * board. Explore opens closed cells one by one, and Play picks a target each turn by a fixed
 * priority, room after room. Each test makes its own Game from a number, uses it inside a using
 * block, and starts the run before it taps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>The board jobs (J12-J21) run from the start as a player runs them.</summary>
public class BoardJobsTests
{
    /// <summary>
    /// Returns the keys of matching cells sorted by y, then by x, so callers can rely on [0] being
    /// the same cell each time. The list is empty when nothing matches, and indexing [0] then
    /// throws.
    /// </summary>
    static List<(int x, int y)> Find(Dictionary<(int x, int y), string> board, Func<string, bool> match)
    {
        return board.Where(c => match(c.Value)).Select(c => c.Key).OrderBy(c => c.y).ThenBy(c => c.x).ToList();
    }

    /// <summary>
    /// bloodText has the form current/max, and only the part before the slash is read, so "42/50"
    /// gives 42. Parsing fails if the value is absent.
    /// </summary>
    static int Hp(string shown) => int.Parse(Game.Value(shown, "PageGame", "bloodText").Split('/')[0]);

    static int Gold(string shown) => int.Parse(Game.Value(shown, "PageGame", "gold"));

    /// <summary>
    /// Reads only the gained part of expText, so "1/10" gives 1.
    /// </summary>
    static int Exp(string shown) => int.Parse(Game.Value(shown, "PageGame", "expText").Split('/')[0]);

    /// <summary>Closes an info page, takes the attack level-up (else the first); true if one was open.</summary>
    static bool Popups(Game g, string shown)
    {
        // Info pages are checked before level-up. The leading newline and trailing colon match
        // only a line that begins with that page name. Only one page is closed per call, because
        // callers read "show" again and call this once more.
        foreach (var page in new[] { "PageSkillInfo", "PageMonstorInfo" })
        {
            if (shown.Contains("\n" + page + ":")) return g.Do($"click {page}.OnTouch") != null;
        }
        string levelUp = shown.Split('\n').FirstOrDefault(l => l.StartsWith("PageLevelUp:"));
        if (levelUp == null) return false;
        // Splitting on "[button" and dropping the head leaves one piece per option. FindIndex
        // gives -1 when no option mentions Attack, and Math.Max turns that into 0. For example,
        // "[button HP] [button Attack]" yields index 1.
        int pick = Math.Max(0, levelUp.Split("[button").Skip(1).ToList().FindIndex(o => o.Contains("Attack")));
        g.Do("wait 0.6", $"click PageLevelUp.buttons {pick}", "wait 1");
        return true;
    }

    /// <summary>
    /// Returns the text that Do produced for the tap and the wait. Tests append a separate "show"
    /// to it before they read values.
    /// </summary>
    static string Tap(Game g, (int x, int y) c, string wait = "wait 2") => g.Do($"tap {c.x} {c.y}", wait);

    /// <summary>Opens the first openable cell, row by row, until the board matches or taps run out.</summary>
    static Dictionary<(int x, int y), string> Explore(Game g, Func<Dictionary<(int x, int y), string>, bool> until, int taps = 80)
    {
        // Reads the board again on every pass, since each tap and popup changes it. Closing a
        // popup restarts the pass without using up a tap.
        while (true)
        {
            string shown = g.Do("show");
            if (Popups(g, shown)) continue;
            var board = Game.Cells(shown);
            var closed = Find(board, v => v == "+");
            // until is tested before the budget. Because taps is post-decremented, at most that
            // many taps happen: with taps = 2 it taps twice, then returns on the third read. The
            // board returned is the last one read.
            if (until(board) || closed.Count == 0 || taps-- == 0) return board;
            // Only plain "+" cells are tapped. Locked "#" cells and tagged "+T" cells are not
            // matched.
            Tap(g, closed[0]);
        }
    }

    /// <summary>
    /// Skill ids that Play reaches for when HP is below half.
    /// </summary>
    static readonly string[] Heals = { "30006", "30014", "30015", "30016", "30017", "30018", "30019" };
    /// <summary>
    /// Skill ids that Play taps before any fight or cell opening.
    /// </summary>
    static readonly string[] Pickups = { "30001", "30002", "30003", "30004", "30058", "30026", "30008", "30034", "30035", "30036", "30037" };

    /// <summary>
    /// Plays room after room until stop holds: heals when low, picks up, fights (never the archer
    /// 1022), opens cells, opens the door with a key and takes the exit; revives when dead.
    /// </summary>
    static string Play(Game g, Func<string, bool> stop, int revives = 5)
    {
        // Holds one entry per chosen target, the cell coordinates followed by its text. It is used
        // to notice when Play keeps hitting the same few cells.
        var log = new List<string>();
        // Caps the run at 1500 reads of the screen. Running past the cap throws at the end of the
        // method.
        for (int i = 0; i < 1500; i++)
        {
            string shown = g.Do("show");
            if (shown.Contains("\nPageDie:"))
            {
                // revives is post-decremented, so the default 5 allows five revivals. A revive
                // also needs the button to be shown, and the assert fails otherwise.
                Assert.True(revives-- > 0 && shown.Contains("[btn_revive]"), "the hero died");
                g.Do("click PageDie.btn_revive", "wait 2");
                continue;
            }
            if (Popups(g, shown)) continue;
            // stop is checked only after death and popups are handled, so it always sees a screen
            // with no such page open.
            if (stop(shown)) return shown;
            var b = Game.Cells(shown);
            // While PageGame shows a desc value, the first empty cell is tapped with a longer wait
            // instead of a target being chosen. This throws if no empty cell is on the board.
            if (Game.Value(shown, "PageGame", "desc") != null)
            {
                Tap(g, Find(b, v => v == "_")[0], "wait 4");
                continue;
            }
            // top is the maximum HP, the part of bloodText after the slash.
            int hp = Hp(shown), top = int.Parse(Game.Value(shown, "PageGame", "bloodText").Split('/')[1]);
            // Compares only the text before "(", so "skill_30008(2/2)" still counts as id 30008.
            List<(int x, int y)> Of(params string[] ids) => Find(b, v => ids.Any(id => v.Split('(')[0] == "skill_" + id));
            var heals = Of(Heals);
            var boss = Find(b, v => v.StartsWith("monster_1056"));
            var monsters = Find(b, v => v.StartsWith("monster_") && !v.StartsWith("monster_1022"));
            var plus = Find(b, v => v == "+");
            var exit = Of("30023");
            var door = Of("30024", "30053", "30054");
            var keys = Of("30013");
            // Priority, checked in order: heal when HP is below half (top 50 heals at 24 or less);
            // then pickups; then the boss while HP is at least 30% (top 50 needs 15); then other
            // monsters while HP is at least 40%, or when the last four targets hold fewer than 3
            // distinct entries, which breaks a loop of retaps; then closed cells; then the exit,
            // only with no boss present; then a door while a key exists; then the boss or monsters
            // at any HP; and last the exit list.
            var next = hp < top / 2 && heals.Count > 0 ? heals
                : Of(Pickups).Count > 0 ? Of(Pickups)
                : boss.Count > 0 && hp * 10 >= top * 3 ? boss
                : monsters.Count > 0 && (hp * 10 >= top * 4 || log.Count > 3 && log.TakeLast(4).Distinct().Count() < 3) ? monsters
                : plus.Count > 0 ? plus
                : exit.Count > 0 && boss.Count == 0 ? exit
                : door.Count > 0 && keys.Count > 0 ? door
                : boss.Count > 0 ? boss
                : monsters.Count > 0 ? monsters
                : exit;
            // An empty choice means no listed target is left on the board, and the run fails here
            // rather than tapping nothing.
            Assert.NotEmpty(next);
            log.Add(next[0] + b[next[0]]);
            // This is a reference comparison, so it holds only when the chosen list is the exit
            // list itself. That gives the room change a longer wait.
            Tap(g, next[0], next == exit ? "wait 8" : "wait 2");
        }
        throw new Exception("played too long");
    }

    [Fact]
    public void EnterRoomShowsItsLayoutThenStartsOnAnEmptyCell()
    {
        using var g = new Game(1);
        // Goes from the start page through hero choice to the first room, and closes the guide
        // page.
        g.Do("wait 1", "click PageStart.startBtn", "click PageHero.startBtn", "wait 4", "click PageUserGuid.Close");
        var preview = g.Board();
        // Before the first tap the whole layout is shown: no locked or closed cells.
        Assert.DoesNotContain(preview.Values, v => v[0] == '#' || v[0] == '+');
        Tap(g, Find(preview, v => v.StartsWith("monster_"))[0], "wait 0.1");
        Assert.Contains("nameInfo=Cave Rat", g.Do("show"));
        g.Do("click PageMonstorInfo.OnTouch");
        Tap(g, Find(preview, v => v.StartsWith("skill_"))[0], "wait 0.1");
        Assert.Contains("PageSkillInfo: nameInfo=Key", g.Do("show"));
        g.Do("click PageSkillInfo.OnTouch");
        // Viewing the info pages leaves the previewed layout unchanged.
        Assert.Equal(preview, g.Board());

        Tap(g, Find(preview, v => v == "_")[0], "wait 0.1");
        var board = g.Board();
        while (!board.Values.Any(v => v == "#")) board = Game.Cells(g.Do("wait 0.1", "show"));
        // Each locked cell lies at a distance of at least 4 from the point (3, 3.5). For example,
        // (0,0) is about 4.61 away and passes, while (3,0) is 3.5 away and would fail.
        Assert.All(Find(board, v => v == "#"), c => Assert.True(Math.Sqrt((c.x - 3) * (c.x - 3) + (c.y - 3.5) * (c.y - 3.5)) >= 4));
        string shown = g.Do("wait 4", "show");
        var open = Find(Game.Cells(shown), v => v[0] != '#' && v[0] != '+');
        Assert.Contains(open.Count, new[] { 4, 6 });
        // The open cells fill their bounding box exactly, such as 2 by 2 for 4 cells or 2 by 3 for
        // 6 cells.
        Assert.Equal(open.Count, (open.Max(c => c.x) - open.Min(c => c.x) + 1) * (open.Max(c => c.y) - open.Min(c => c.y) + 1));
        Assert.Contains(open, c => Game.Cells(shown)[c] == "skill_30025");
        Assert.DoesNotContain("touch disabled", shown);
    }

    [Fact]
    public void OpenCellShowsItsNumberSpendsAStepAndGivesExp()
    {
        using var g = new Game(1);
        g.StartRun();
        var before = g.Board();
        var cell = Find(before, v => v == "+")[0];
        string shown = Tap(g, cell) + g.Do("show");
        var after = Game.Cells(shown);
        // An opened cell shows either empty or its neighbour count, from 1 to 8.
        Assert.Matches("^(_|[1-8])$", after[cell]);
        // One opening spends a step, taking it from 120 to 119, and gives 1 exp.
        Assert.Equal("119", Game.Value(shown, "PageGame", "stepLeft"));
        Assert.Equal("1/10", Game.Value(shown, "PageGame", "expText"));
        // Opening turns at least one formerly locked neighbour into a closed, openable cell.
        Assert.Contains(Find(before, v => v == "#"), c => after[c] == "+");

        // Tapping a locked cell only shows a tip and spends no step.
        shown = Tap(g, Find(after, v => v == "#")[0], "wait 0.5") + g.Do("show");
        Assert.Contains("tip: This cell cannot be opened yet.", shown);
        Assert.Equal("119", Game.Value(shown, "PageGame", "stepLeft"));
    }

    [Fact]
    public void LongPressTagsAClosedCellAndATapUntagsIt()
    {
        using var g = new Game(1);
        g.StartRun();
        var cell = Find(g.Board(), v => v == "+")[0];
        // A 0.4 wait between down and up makes a long press, which tags the cell as "+T".
        g.Do($"down {cell.x} {cell.y}", "wait 0.4", $"up {cell.x} {cell.y}", "wait 1");
        Assert.Equal("+T", g.Board()[cell]);
        Tap(g, cell, "wait 1");
        Assert.Equal("+", g.Board()[cell]);
        // Neither tagging nor untagging spends a step.
        Assert.Equal("120", g.Shown("PageGame", "stepLeft"));
    }

    [Fact]
    public void AttackAMonsterWithAmbushMissCounterAndLoot()
    {
        using var g = new Game(1);
        g.StartRun();
        var cell = Find(Explore(g, b => b.Values.Any(v => v.StartsWith("monster_"))), v => v.StartsWith("monster_"))[0];
        string shown = g.Do("show");
        // The monster hits the hero when it is revealed, so HP is below 50.
        Assert.True(Hp(shown) < 50, "the revealed monster ambushes");

        // The first attack misses, the monster strikes back, and it stays on its cell.
        string miss = Tap(g, cell) + g.Do("show");
        Assert.Contains("Miss", miss);
        Assert.True(Hp(miss) < Hp(shown), "the monster strikes back");
        Assert.StartsWith("monster_", Game.Cells(miss)[cell]);

        // The second attack kills it and leaves a skill on its cell. HP is unchanged, exp rises,
        // and one step is spent.
        string kill = Tap(g, cell) + g.Do("show");
        Assert.StartsWith("skill_", Game.Cells(kill)[cell]);
        Assert.Equal(Hp(miss), Hp(kill));
        Assert.True(Exp(kill) > Exp(miss), "the kill gives exp");
        Assert.Equal(int.Parse(Game.Value(miss, "PageGame", "stepLeft")) - 1, int.Parse(Game.Value(kill, "PageGame", "stepLeft")));
    }

    [Fact]
    public void UseItemsOnTheBoard()
    {
        using (var g = new Game(1))
        {
            g.StartRun();
            // An until that never holds opens every reachable closed cell, up to the 80-tap
            // budget.
            var board = Explore(g, b => false);
            string before = g.Do("show");
            string after = Tap(g, Find(board, v => v == "skill_30002")[0]) + g.Do("show");
            Assert.InRange(Gold(after) - Gold(before), 5, 10);
            var heals = Find(board, v => v == "skill_30006");
            after = Tap(g, heals[0]) + g.Do("show");
            // The heal gives 10 HP, capped at 50.
            Assert.Equal(Math.Min(50, Hp(before) + 10), Hp(after));
            Assert.Equal("_", Game.Cells(after)[heals[0]]);
            // At full HP the second heal is refused and stays on the board.
            after = Tap(g, heals[1], "wait 0.5") + g.Do("show");
            Assert.Contains("tip: Your HP is already full.", after);
            Assert.Equal("skill_30006", Game.Cells(after)[heals[1]]);
        }
        using (var g = new Game(3))
        {
            g.StartRun();
            var board = Explore(g, b => false);
            string before = g.Do("show");
            // Using the 30008 item drops its uses from 2/2 to 1/2. Together with 30026 the result
            // is +3 exp and a net +10 steps.
            string after = Tap(g, Find(board, v => v == "skill_30008(2/2)")[0]) + Tap(g, Find(board, v => v == "skill_30026")[0]) + g.Do("show");
            Assert.Equal(Exp(before) + 3, Exp(after));
            Assert.Contains("skill_30008(1/2)", after);
            Assert.Equal(int.Parse(Game.Value(before, "PageGame", "stepLeft")) + 10, int.Parse(Game.Value(after, "PageGame", "stepLeft")));

            // Plays until the 30011 skill is on the board and no desc text is shown.
            before = Play(g, s => s.Contains("skill_30011") && !s.Contains(" desc="));
            var shield = Find(Game.Cells(before), v => v == "skill_30011")[0];
            after = Tap(g, shield, "wait 0.5") + g.Do("show");
            Assert.Equal(int.Parse(Game.Value(before, "PageGame", "defend")) + 3, int.Parse(Game.Value(after, "PageGame", "defend")));
            // After use, the cell shows a cooldown of 5, and tapping it again gives the cooling
            // tip.
            Assert.Equal("cd5", Game.Cells(after)[shield]);
            Assert.Contains("tip: This skill is cooling down.", Tap(g, shield, "wait 0.5") + g.Do("show"));
        }
    }

    [Fact]
    public void SelectATargetedItemOrSkillThenAimAtACell()
    {
        using var g = new Game(2);
        g.StartRun();
        var board = Explore(g, b => b.Values.Contains("skill_30010") && b.Values.Any(v => v.StartsWith("monster_")));
        var map = Find(board, v => v == "skill_30010")[0];
        var closed = Find(board, v => v == "+");
        // Two taps on the map select and then clear it, so the next tap is an ordinary opening:
        // one step is spent and the map stays.
        g.Do($"tap {map.x} {map.y}", $"tap {map.x} {map.y}");
        string before = g.Do("show");
        string after = Tap(g, closed[0]) + g.Do("show");
        Assert.Equal(int.Parse(Game.Value(before, "PageGame", "stepLeft")) - 1, int.Parse(Game.Value(after, "PageGame", "stepLeft")));
        Assert.Equal("skill_30010", Game.Cells(after)[map]);

        // One tap selects the map, and a press on a closed cell aims it there. The map is used up,
        // the cell opens, and no step is spent.
        g.Do($"tap {map.x} {map.y}", $"down {closed[1].x} {closed[1].y}", $"up {closed[1].x} {closed[1].y}", "wait 2");
        before = after;
        after = g.Do("show");
        Assert.Equal("_", Game.Cells(after)[map]);
        Assert.DoesNotContain("+", Game.Cells(after)[closed[1]]);
        Assert.Equal(Game.Value(before, "PageGame", "stepLeft"), Game.Value(after, "PageGame", "stepLeft"));

        var monster = Find(Game.Cells(after), v => v.StartsWith("monster_"))[0];
        // slot 1 selects a skill and the tap aims it at the monster. The monster is gone and the
        // cooldown shows 4.
        after = g.Do("slot 1", $"tap {monster.x} {monster.y}", "wait 2", "show");
        Assert.DoesNotContain("monster_", Game.Cells(after)[monster]);
        Assert.Equal("4", Game.Value(after, "PageGame", "cdText"));
    }

    [Fact]
    public void HeroSkillFromASlotCoolsDownWithSteps()
    {
        using var g = new Game(1);
        g.StartRun();
        // Using slot 0 hides the slot at once. After a second wait it shows a cooldown of 6, and a
        // step has been spent.
        Assert.StartsWith("slots: hidden skill_20002", Game.Line(g.Do("slot 0", "show"), "slots"));
        string shown = g.Do("wait 1", "show");
        Assert.StartsWith("slots: cd6 skill_20002", Game.Line(shown, "slots"));
        Assert.Equal("6", Game.Value(shown, "PageGame", "cdText"));
        Assert.Equal("119", Game.Value(shown, "PageGame", "stepLeft"));
        // Two openings lower the cooldown from 6 to 4, one per step. Four more clear it, after
        // which the slot order changes.
        Explore(g, b => false, 2);
        Assert.Equal("4", g.Shown("PageGame", "cdText"));
        Assert.Contains("tip: This skill is cooling down.", g.Do("slot 0", "show"));
        Explore(g, b => false, 4);
        Assert.Null(g.Shown("PageGame", "cdText"));
        Assert.StartsWith("slots: skill_20003 skill_20002", Game.Line(g.Do("wait 1", "show"), "slots"));
    }

    /// <summary>
    /// Long-presses the source, drags it to the target, releases it, waits 3 and returns the "show"
    /// output.
    /// </summary>
    static string Drag(Game g, (int x, int y) from, (int x, int y) to) =>
        g.Do($"down {from.x} {from.y}", "wait 0.4", $"drag {to.x} {to.y}", $"up {to.x} {to.y}", "wait 3", "show");

    /// <summary>
    /// v[0] == '+' also catches tagged "+T" cells, so the room counts as cleared only when every
    /// closed cell has been opened.
    /// </summary>
    static string ClearRoom(Game g) => Play(g, s => Find(Game.Cells(s), v => v[0] == '+' || v.StartsWith("monster_")).Count == 0);

    [Fact]
    public void DragAKeyOnTheChestASkillIntoASlotAndAnItemToAnEmptyCell()
    {
        using var g = new Game(15);
        g.StartRun();
        var board = Game.Cells(ClearRoom(g));
        var chest = Find(board, v => v == "skill_30022")[0];
        var key = Find(board, v => v == "skill_30013").Last();
        // Dropping the key on the chest uses up the key and turns the chest cell into skill 20004.
        board = Game.Cells(Drag(g, key, chest));
        Assert.Equal("_", board[key]);
        Assert.Equal("skill_20004", board[chest]);

        string before = g.Do("show");
        var next = Find(board, v => v == "_").First(c => Math.Abs(c.x - chest.x) + Math.Abs(c.y - chest.y) == 1);
        // Drags the new skill off the chest, over a side neighbour, and into slot 2 by entering
        // and releasing there.
        g.Do($"down {chest.x} {chest.y}", "wait 0.4", $"drag {next.x} {next.y}", "slot 2 enter", "slot 2 up", "wait 1");
        Assert.Equal("_", g.Board()[chest]);
        string after = g.Do("slot 2", "wait 1", "show");
        // The slotted skill adds 3 defence and starts a cooldown of 6.
        Assert.Equal("6", Game.Value(after, "PageGame", "cdText"));
        Assert.Equal(int.Parse(Game.Value(before, "PageGame", "defend")) + 3, int.Parse(Game.Value(after, "PageGame", "defend")));

        var item = Find(board, v => v == "skill_30016")[0];
        // The chest cell is empty by now, so dragging item 30016 onto it moves the item there.
        board = Game.Cells(Drag(g, item, chest));
        Assert.Equal("skill_30016", board[chest]);
        Assert.Equal("_", board[item]);
    }

    [Fact]
    public void OpenTheDoorWithAKeyThenTheExitLeadsOneDeeper()
    {
        using var g = new Game(1);
        g.StartRun();
        var board = Game.Cells(ClearRoom(g));
        var door = Find(board, v => v == "skill_30024")[0];
        board = Game.Cells(Drag(g, Find(board, v => v == "skill_30013")[0], door));
        // The key turns the door into the exit, skill 30023, on the same cell.
        Assert.Equal("skill_30023", board[door]);
        string before = g.Do("show");
        string after = Tap(g, door, "wait 8") + g.Do("show");
        Assert.Equal("2", Game.Value(after, "PageGame", "roomIdx"));
        // Entering the next room adds stepAppend to the remaining steps. The new room is shown
        // whole, like the first preview.
        Assert.Equal(int.Parse(Game.Value(before, "PageGame", "stepLeft")) + int.Parse(Game.Value(before, "PageGame", "stepAppend")), int.Parse(Game.Value(after, "PageGame", "stepLeft")));
        Assert.DoesNotContain(Game.Cells(after).Values, v => v[0] == '#' || v[0] == '+');
    }

    [Fact]
    public void InfoPagesOpenOnALongPressAndCloseOnATouch()
    {
        using var g = new Game(1);
        g.StartRun();
        var board = Explore(g, b => b.Values.Any(v => v.StartsWith("monster_")));
        var monster = Find(board, v => v.StartsWith("monster_"))[0];
        var item = Find(board, v => v.StartsWith("skill_"))[0];
        // A long press on a monster opens its info page, and a touch closes it.
        g.Do($"down {monster.x} {monster.y}", "wait 0.4", $"up {monster.x} {monster.y}", "wait 0.2");
        Assert.NotNull(g.Shown("PageMonstorInfo", "nameInfo"));
        g.Do("click PageMonstorInfo.OnTouch");
        Assert.DoesNotContain("PageMonstorInfo:", g.Do("show"));
        g.Do($"down {item.x} {item.y}", "wait 0.4", $"up {item.x} {item.y}", "wait 0.2");
        Assert.NotNull(g.Shown("PageSkillInfo", "nameInfo"));
        g.Do("click PageSkillInfo.OnTouch");
        Assert.DoesNotContain("PageSkillInfo:", g.Do("show"));
        // A long press on a hero slot also opens the skill info page.
        Assert.Contains("PageSkillInfo: nameInfo=Fire Bolt", g.Do("slot 1 down", "wait 0.6", "slot 1 up", "show"));
        Assert.DoesNotContain("PageSkillInfo:", g.Do("click PageSkillInfo.OnTouch", "show"));
    }

    /// <summary>Runs of several rooms, each in a class of its own so that they run side by side.</summary>
    public class BossRun
    {
        [Fact]
        public void StepsAtZeroBringTheBossWhoDropsARevivalCoin()
        {
            using var g = new Game(7);
            g.StartRun();
            // Until the steps run out, no boss cell may appear. Once they reach 0, the boss is on
            // the board.
            string shown = Play(g, s =>
            {
                if (Game.Value(s, "PageGame", "stepLeft") == "0") return true;
                Assert.DoesNotContain(Game.Cells(s).Values, v => v.StartsWith("monster_1056"));
                return false;
            });
            Assert.Contains(Game.Cells(shown).Values, v => v.StartsWith("monster_1056"));

            // The run continues until the 30058 drop appears, and tapping it raises the reivie
            // count by one.
            shown = Play(g, s => Game.Cells(s).Values.Contains("skill_30058"));
            string after = Tap(g, Find(Game.Cells(shown), v => v == "skill_30058")[0]) + g.Do("show");
            Assert.Equal(int.Parse(Game.Value(shown, "PageGame", "reivie")) + 1, int.Parse(Game.Value(after, "PageGame", "reivie")));
        }
    }

    public class ArcherRun
    {
        [Fact]
        public void TheRoomChangesWhileTheArcherShootsAtTheLeavingHero()
        {
            using var g = new Game(2);
            g.StartRun();
            // Play never targets the archer, so this waits for a board that shows the exit and an
            // archer together.
            string shown = Play(g, s => Game.Cells(s).Values.Contains("skill_30023") && Game.Cells(s).Values.Any(v => v.StartsWith("monster_1022")));
            // The longer wait lets the room change finish while the archer acts. Afterwards the
            // room index is one higher and touch works again.
            string after = Tap(g, Find(Game.Cells(shown), v => v == "skill_30023")[0], "wait 10") + g.Do("show");
            Assert.Equal(int.Parse(Game.Value(shown, "PageGame", "roomIdx")) + 1, int.Parse(Game.Value(after, "PageGame", "roomIdx")));
            Assert.DoesNotContain("touch disabled", after);
        }
    }

    /// <summary>Room's layout and door rules, which need the scene, run from the start.</summary>
    public class RoomRules
    {
        [Fact]
        public void TheFirstRoomIsLaidOutFromItsRow()
        {
            using var g = new Game(1);
            g.Do("wait 1", "click PageStart.startBtn", "click PageHero.startBtn", "wait 4", "click PageUserGuid.Close");
            // Drops any ":" or "(" suffix, so only the plain type and id remain for counting.
            var shown = g.Board().Values.Where(v => v != "_").Select(v => v.Split(':', '(')[0]).ToList();
            Assert.InRange(shown.Count(v => v.StartsWith("monster_")), 3, 5);
            // Substring(8) skips "monster_". Every monster id lies between 1001 and 1005.
            Assert.All(shown.Where(v => v.StartsWith("monster_")), v => Assert.InRange(int.Parse(v.Substring(8)), 1001, 1005));
            Assert.Single(shown, "skill_30024");
            Assert.Single(shown, "skill_30013");
            Assert.Contains("skill_30006", shown);
            Assert.InRange(shown.Count(v => v == "skill_30022"), 0, 1);
            Assert.InRange(shown.Count(v => v == "skill_30055"), 0, 1);
            var props = new[] { 30001, 30002, 30005, 30006, 30008, 30009, 30010, 30016, 30020, 30026, 30013, 30022, 30024, 30055 };
            // Substring(6) skips "skill_". Every item shown must be in the props list.
            Assert.All(shown.Where(v => v.StartsWith("skill_")), v => Assert.Contains(int.Parse(v.Substring(6)), props));
        }

        [Fact]
        public void TheDoorComesToTheFirstEmptyCellOpenedFromFortyOpenedCells()
        {
            using var g = new Game(7);
            g.StartRun();
            int opened = 0;
            Explore(g, b =>
            {
                // Counts every cell that is neither locked nor closed, on each read, so opened
                // holds the count on the board where the door first appears.
                opened = b.Values.Count(v => v[0] != '#' && v[0] != '+');
                return b.Values.Contains("skill_30024");
            });
            Assert.Equal(41, opened);
        }
    }
}
