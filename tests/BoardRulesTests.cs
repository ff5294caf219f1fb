/*
 * Runs the game's own classes without a scene or view: Actor's attack maths, Room's neighbour
 * counts and unlocking, the hero's sums over opened items, Story's action queue and locks, and
 * SkillFactory's pooling. The constructor loads GameState, makes sure a hero exists and sets the
 * steps to 120. xUnit makes a new instance per test, so this runs before each one. The "Game
 * state" collection keeps these tests from running in parallel with others in that collection,
 * because they share Story.curStory.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The rules the board jobs rest on, run on the game's own classes.</summary>
[Collection("Game state")]
public class BoardRulesTests
{
    public BoardRulesTests()
    {
        GameState.Load();
        if (Story.curStory.hero == null) Story.curStory.hero = Hero.Create(1001);
        Story.curStory.step.Init = 120;
    }

    /// <summary>An actor with a fixed attack and no view, to run Actor's attacks on.</summary>
    class Fighter : Actor
    {
        /// <summary>
        /// blood starts at 20 and attack is fixed. hitRate and avoidRate are set directly, and each
        /// listed skill id is made by SkillFactory.
        /// </summary>
        public Fighter(int attack, int tempDefence = 0, int avoid = 0, params int[] skills)
        {
            _blood.Init = 20;
            attackMin = attackMax = attack;
            hitRate = 1000;
            avoidRate = avoid;
            this.tempDefence = tempDefence;
            foreach (int id in skills) _skills.Add(SkillFactory.Create(id));
        }
    }

    [Fact]
    public void AttacksLoseDamageToTheDefencePoolUnlessRealMissOnAvoidAndMagicIsCapped()
    {
        var hero = new Fighter(5);
        var target = new Fighter(1, tempDefence: 3);
        // The 5 damage first drains the defence pool: 3 absorbed, 2 taken, so 20 becomes 18 and
        // the pool 0. With a pool of 7 all 5 are absorbed, leaving 2.
        hero.RegularAttackBegin(target);
        Assert.Equal(18, target.bloodValue);
        Assert.Equal(0, target.tempDefence);
        target.tempDefence = 7;
        hero.RegularAttackBegin(target);
        Assert.Equal(18, target.bloodValue);
        Assert.Equal(2, target.tempDefence);
        // With skill 10023, the 5 damage skips the pool and goes to HP: 18 to 13, pool still 2.
        new Fighter(5, skills: 10023).RegularAttackBegin(target);
        Assert.Equal(13, target.bloodValue);
        Assert.Equal(2, target.tempDefence);

        var dodger = new Fighter(1, avoid: 1000);
        // An avoid rate of 1000 makes the plain attack miss and leaves HP at 20. Skill 10022 and a
        // direct physical attack of 4 still land: 20 to 15 to 11.
        hero.RegularAttackBegin(dodger);
        Assert.True(dodger.attackTempOnceIsMiss);
        Assert.Equal(20, dodger.bloodValue);
        new Fighter(5, skills: 10022).RegularAttackBegin(dodger);
        Assert.Equal(15, dodger.bloodValue);
        hero.PhysicalAttackBegin(dodger, 4);
        Assert.Equal(11, dodger.bloodValue);

        var capped = new Fighter(1, tempDefence: 5, skills: 10005);
        // With skill 10005, the magic attack of 10 takes only 3 HP (20 to 17) and leaves the
        // defence pool at 5.
        hero.MagicAttackBegin(capped, 10);
        Assert.Equal(17, capped.bloodValue);
        Assert.Equal(5, capped.tempDefence);
        hero.PhysicalAttackBegin(capped, 30, true);
        Assert.True(capped.IsDead);
    }

    [Fact]
    public void NeighbourNumbersCountClosedMonstersAndTrapsAndOpeningUnlocksTheFourSides()
    {
        var room = new Room();
        room.SetMonstor(new Vector2Int(1, 1), Monstor.Create(1001));
        room.SetSkill(new Vector2Int(0, 0), SkillFactory.Create(30030));
        room.SetSkill(new Vector2Int(2, 0), SkillFactory.Create(30006));
        // A corner cell has 3 neighbours in eight directions and an inner cell has 8. GetNBCells4
        // gives only the four sides.
        Assert.Equal(3, room.GetNBCells8(room.GetCell(0, 0)).Count);
        Assert.Equal(8, room.GetNBCells8(room.GetCell(3, 3)).Count);
        Assert.Equal(new[] { (2, 3), (3, 2), (3, 4), (4, 3) }, room.GetNBCells4(room.GetCell(3, 3)).Select(c => (c.idx.x, c.idx.y)).OrderBy(c => c));
        // (0,1) touches the monster at (1,1) and the 30030 skill at (0,0), which gives 2.
        Assert.Equal(2, room.getNb(room.GetCell(0, 1)));

        // Opening (1,0) counts 2 around it, because the 30006 at (2,0) is not counted. It unlocks
        // its four side cells but not the diagonal (0,1).
        room.OpenCellWithNotAutoChangeDoor(room.GetCell(1, 0), false);
        Assert.Equal(2, room.GetCell(1, 0).monstorNum);
        Assert.True(room.GetCell(0, 0).canOpenReal && room.GetCell(2, 0).canOpenReal && room.GetCell(1, 1).canOpenReal);
        Assert.False(room.GetCell(0, 1).canOpenReal);
        room.OpenCellWithNotAutoChangeDoor(room.GetCell(1, 1), false);
        // After the monster cell is opened, the count on (1,0) drops to 1, so only closed cells
        // count.
        Assert.Equal(1, room.GetCell(1, 0).monstorNum);

        room.OpenCellWithNotAutoChangeDoor(room.GetCell(2, 4), false);
        room.GetCell(3, 3).IsHoll = true;
        // (3,4) is openable through (2,4). A cell marked IsHoll unlocks none of its own sides when
        // opened.
        room.OpenCellWithNotAutoChangeDoor(room.GetCell(3, 3), false);
        Assert.True(room.GetCell(3, 4).canOpenReal);
        Assert.False(room.GetCell(3, 2).canOpenReal || room.GetCell(4, 3).canOpenReal);
    }

    [Fact]
    public void TheHeroAddsUpOrTakesTheLargestValueOfTheRoomsOpenedItems()
    {
        var room = Story.curStory.room;
        // Swaps in an empty room and restores the shared one in finally, so later tests see the
        // room they expect.
        Story.curStory.room = new Room();
        try
        {
            var hero = Story.curStory.hero;
            foreach (var idx in new[] { new Vector2Int(0, 0), new Vector2Int(2, 0) })
            {
                Story.curStory.room.SetSkill(idx, SkillFactory.Create(30038));
                Story.curStory.room.OpenCellWithNotAutoChangeDoor(Story.curStory.room.GetCell(idx), false);
            }
            // Two opened 30038 items add up to 2, while eMax takes only the larger single value,
            // 1.
            Assert.Equal(2, hero.CacAttributeValue(ActorAttributeChangeType.eRealDamage));
            Assert.Equal(1, hero.CacAttributeValue(ActorAttributeChangeType.eRealDamage, ActorAttributeOverrideType.eMax));
        }
        finally
        {
            Story.curStory.room = room;
        }
    }

    [Fact]
    public void QueuedActionsWaitForLocksAndTheRoundEndsOnlyAfterItsLocks()
    {
        var story = new Story { hero = Story.curStory.hero };
        int ran = 0;
        story.LockAction();
        story.SetNextAction(new ActionCallFun(() => ran++));
        // While the action lock is held, the queued action stays unrun and IsActioning stays true.
        // Unlocking lets the next loop run it.
        story.LoopFunc(0);
        Assert.Equal(0, ran);
        Assert.True(story.IsActioning);
        story.UnLockAction();
        story.LoopFunc(0);
        Assert.Equal(1, ran);

        story.SetNextAction(new HeroActionUseSkill(SkillFactory.Create(30013)));
        story.SetNextAction(new ActionCallFun(() => ran++));
        // The key-use action takes one loop of its own, so the action queued after it runs on the
        // following loop.
        story.LoopFunc(0);
        Assert.Equal(1, ran);
        story.LoopFunc(0);
        Assert.Equal(2, ran);

        story.RoundBegin();
        story.LockRound();
        story.RoundEnd(true);
        story.SetNextAction(new ActionCallFun(() => ran++));
        // While a round lock is held, the round stays ending and a newly queued action waits.
        // After unlocking, one loop runs it and clears both flags.
        story.LoopFunc(0);
        Assert.True(story.IsRoundEnding);
        Assert.Equal(2, ran);
        story.UnLockRound();
        story.LoopFunc(0);
        Assert.False(story.IsRoundEnding || story.IsActioning);
        Assert.Equal(3, ran);

        story.RoundBegin();
        // With no round lock held, RoundEnd(false) leaves the story not actioning.
        story.RoundEnd(false);
        Assert.False(story.IsActioning);
    }

    [Fact]
    public void TheSkillFactoryMakesEachIdsClassAndReusesPooledSkills()
    {
        // Reads every Id="digits" attribute from the Skill config text.
        var ids = Regex.Matches(Resources.Load<TextAsset>("Config/Skill").text, "Id=\"(\\d+)\"").Select(m => int.Parse(m.Groups[1].Value));
        foreach (int id in ids)
        {
            var skill = SkillFactory.Create(id);
            Assert.EndsWith(id.ToString(), skill.GetType().Name);
            Assert.Equal(id, skill.id);
            // The id's ten-thousands digit picks the type: 1 is eMonstor, 2 is eHero, 3 is eProps,
            // so 30013 gives index 2.
            Assert.Equal(new[] { SkillType.eMonstor, SkillType.eHero, SkillType.eProps }[id / 10000 - 1], skill.skillType);
            skill.cd = 2;
            SkillFactory.BackToCache(skill);
            var again = SkillFactory.Create(id);
            // A pooled skill comes back as the same object. Its cd of 2 is kept only for monster
            // skills and reset to 0 for the rest.
            Assert.Same(skill, again);
            Assert.Equal(skill.skillType == SkillType.eMonstor ? 2 : 0, again.cd);
        }
    }
}
