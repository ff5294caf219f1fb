/*
 * Implements prop skills that sit on room cells. Each class overrides hooks of the Skill base,
 * reached through PropSkill, to change hero stats, hit monsters, open cells or place new skills.
 * Active props do their work inside OnUse. They call base.OnUse, apply an effect to the hero, the
 * room or the target cell of Story.curStory, then clear or replace themselves on their cell and
 * return to SkillFactory's cache, where a later Create can reuse the instance. Numbers come from
 * config.param, indexed differently by each class. Some effects finish in a DOTween or timer
 * callback, and the round is kept locked by LockRound until that callback calls UnLockRound.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Multi-use active prop. Each use grants hero experience of param[0]. param[1] sets the number of
/// uses, and param[2] is the chance, rolled through CommonUtil.IsRandomHit, of dropping one of the
/// hero's boxDropFirst skills into an empty opened cell.
/// </summary>
public class PropSkill30036 : PropSkill
{
    /// <summary>
    /// Uses left. Init resets it from config.param[1], so an instance handed out again by
    /// SkillFactory.Create starts with the full count.
    /// </summary>
    int use_cnt;
    public PropSkill30036(int id) : base(id)
    {
        // Setting isActive lets Skill.CanUse pass its first check; without it Use would always
        // return false.
        isActive = true;
    }
    public override void Init()
    {
        base.Init();
        use_cnt = config.param[1];
    }
    public override void OnUse(Actor actor)
    {
        base.OnUse(actor);
        Hero hero = Story.curStory.hero;
        Room room = Story.curStory.room;
        hero.AddExp(config.param[0], cell);
        // Example: param[1] = 3 allows three uses. After the third decrement use_cnt is 0, so the
        // prop is removed from the room and pooled.
        use_cnt--;
        if (use_cnt <= 0)
        {
            Story.curStory.room.SetSkill(cell, null);
            SkillFactory.BackToCache(this);
        }
        else
        {
            // While uses remain, the cell is flagged dirty and the view cell plays the use
            // animation, passing this skill.
            cell.IsDirty = true;
            App.Instance.pageScene.GetViewCell(cell).PlayUseAnim(this);
        }
        // The drop roll runs even on the use that just pooled this instance. It still works
        // because BackToCache leaves config and cell in place.
        if (CommonUtil.IsRandomHit(config.param[2]))
        {
            var addCell = room.RandomCellWithOpened(Room.CellContentType.eNone);
            if (addCell != null)
            {
                // Copies the config list, so the removals below do not alter
                // hero.config.boxDropFirst itself.
                var heroFirstSkill = new List<int>(hero.config.boxDropFirst);
                // Walks backwards so that RemoveAt never shifts an index the loop has yet to
                // visit.
                for (int i = heroFirstSkill.Count - 1; i >= 0; i--)
                {
                    if (Story.curStory.hero.GetSkill(heroFirstSkill[i]) != null)
                    {
                        heroFirstSkill.RemoveAt(i);
                    }
                }
                // When the hero already owns every candidate, nothing drops. The return skips only
                // the drop, because the use count was already handled above.
                if (heroFirstSkill.Count == 0)
                {
                    return;
                }
                // Integer Random.Range excludes its upper bound, so any index from 0 to Count-1
                // can be picked.
                var dropId = heroFirstSkill[Random.Range(0, heroFirstSkill.Count)];
                var newSkill = SkillFactory.Create(dropId);
                Story.curStory.room.SetSkill(addCell, newSkill);
                // Plays config.effects[0], if one exists, at the cell that received the drop.
                OnCustomEffect(0, addCell.position);
            }
        }
    }

    public override int GetLeftUseCnt()
    {
        return use_cnt;
    }
    /// <summary>
    /// Read from config on each call rather than stored, so it always matches the configured number
    /// of uses.
    /// </summary>
    public override int GetMaxUseCnt()
    {
        return config.param[1];
    }
}

/// <summary>
/// Same multi-use flow as PropSkill30036. In addition, each use has a param[2] chance of calling
/// hero.AddBlood with param[3].
/// </summary>
public class PropSkill30037 : PropSkill
{
    //获得机会经验药水
    int use_cnt;
    public PropSkill30037(int id) : base(id)
    {
        isActive = true;
    }
    public override void Init()
    {
        base.Init();
        use_cnt = config.param[1];
    }
    public override void OnUse(Actor actor)
    {
        base.OnUse(actor);
        Hero hero = Story.curStory.hero;
        Room room = Story.curStory.room;
        hero.AddExp(config.param[0], cell);
        // The bonus roll comes before the count drops, so the last use can also trigger it.
        if (CommonUtil.IsRandomHit(config.param[2]))
        {
            hero.AddBlood(config.param[3], cell);
        }
        use_cnt--;
        if (use_cnt <= 0)
        {
            Story.curStory.room.SetSkill(cell, null);
            SkillFactory.BackToCache(this);
        }
        else
        {
            cell.IsDirty = true;
            App.Instance.pageScene.GetViewCell(cell).PlayUseAnim(this);
        }
    }

    public override int GetLeftUseCnt()
    {
        return use_cnt;
    }
    public override int GetMaxUseCnt()
    {
        return config.param[1];
    }
}

public class PropSkill30038 : PropSkill
{
    //双头药水
    public PropSkill30038(int id) : base(id)
    {
    }
    public override void Init()
    {
        base.Init();
    }
    /// <summary>
    /// Passive modifier. It contributes param[0] to eAttackMin, param[1] to eAttackMax and a fixed
    /// 1 to eRealDamage; every other type falls through to the base implementation.
    /// </summary>
    public override int GetAttributeChangeValue(ActorAttributeChangeType changeType)
    {
        if (changeType == ActorAttributeChangeType.eAttackMin)
        {
            return config.param[0];
        }
        else if (changeType == ActorAttributeChangeType.eAttackMax)
        {
            return config.param[1];
        }
        else if (changeType == ActorAttributeChangeType.eRealDamage)
        {
            return 1;
        }
        return base.GetAttributeChangeValue(changeType);
    }
}

/// <summary>
/// Adds no behaviour over PropSkill and does not set isActive.
/// </summary>
public class PropSkill30039 : PropSkill
{
    //魔法地刺药水
    public PropSkill30039(int id) : base(id)
    {
    }
    public override void Init()
    {
        base.Init();
    }
}

public class PropSkill30040 : PropSkill
{
    //生命果
    public PropSkill30040(int id) : base(id)
    {
        isActive = true;
    }
    public override void Init()
    {
        base.Init();
    }
    /// <summary>
    /// One-shot use: calls AddBloodTop on the hero with param[0], clears its cell through
    /// Room.SetSkill, then returns to the pool.
    /// </summary>
    public override void OnUse(Actor actor)
    {
        base.OnUse(actor);
        Story.curStory.hero.AddBloodTop(config.param[0], cell);
        Story.curStory.room.SetSkill(cell, null);
        SkillFactory.BackToCache(this);
    }
}

public class PropSkill30041 : PropSkill
{
    //怪物魔核
    public PropSkill30041(int id) : base(id)
    {
    }
    public override void Init()
    {
        base.Init();
    }
    /// <summary>
    /// Passive modifier that contributes param[0] to eDefence only.
    /// </summary>
    public override int GetAttributeChangeValue(ActorAttributeChangeType changeType)
    {
        if (changeType == ActorAttributeChangeType.eDefence)
        {
            return config.param[0];
        }
        return base.GetAttributeChangeValue(changeType);
    }
}

public class PropSkill30042 : PropSkill
{
    public PropSkill30042(int id) : base(id)
    {
        // Flags this prop so that monster skills cannot disable it.
        cannotDisableByMonstor = true;
    }
    public override void Init()
    {
        base.Init();
    }
    /// <summary>
    /// Runs after an attack on this prop ends. If the attacking monster has isTuxi set, the prop is
    /// removed from its cell, a monster built from param[0] is put in the same cell, effect 0 plays
    /// there, and the prop is pooled.
    /// </summary>
    public override void OnAttackFromEnd(Actor attackFrom)
    {
        base.OnAttackFromEnd(attackFrom);
        var monstor = attackFrom as Monstor;
        if (monstor.isTuxi)
        {
            Story.curStory.room.SetSkill(cell, null);
            Story.curStory.room.SetMonstor(cell, Monstor.Create(config.param[0]));
            OnCustomEffect(0, cell.position);
            SkillFactory.BackToCache(this);
        }
    }
}

public class PropSkill30043 : PropSkill
{
    public PropSkill30043(int id) : base(id)
    {
        isActive = true;
        needTarget = true;
    }
    public override void Init()
    {
        base.Init();
    }
    /// <summary>
    /// The base checks cover activity, cooldown, target presence and isUsing. On top of those, the
    /// target must be opened or flagged isTransport and must hold a monster.
    /// </summary>
    public override bool CanUse(Actor actor)
    {
        if (!base.CanUse(actor))
        {
            return false;
        }
        if (!target.isOpened && !target.isTransport)
        {
            return false;
        }
        if (target.monstor == null)
        {
            return false;
        }
        return true;
    }
    public override void OnUse(Actor actor)
    {
        base.OnUse(actor);
        // Applies buff param[0] to the target monster.
        target.monstor.AddBuff(config.param[0]);
        // A target that was only flagged isTransport is opened afterwards and plays the open
        // effect.
        if (target.isTransport)
        {
            Story.curStory.room.OpenCell(target, true);
            CommonUtil.PlayOpenCellEffect(target.position);
        }
        cell.skill = null;
        SkillFactory.BackToCache(this);
    }
}

public class PropSkill30044 : PropSkill
{
    public PropSkill30044(int id) : base(id)
    {
        isActive = true;
    }
    public override void Init()
    {
        base.Init();
    }
    /// <summary>
    /// Usable only when the passed actor reports a debuff through HasDBuff. Otherwise it shows
    /// language tip 70083 and refuses.
    /// </summary>
    public override bool CanUse(Actor actor)
    {
        if (!base.CanUse(actor)) {
            return false;
        }
        if (actor.HasDBuff()) {
            return true;
        }
        CommonUtil.ShowFlyTips(LanguageConfig.Language(70083));
        return false;
    }
    public override void OnUse(Actor actor)
    {
        base.OnUse(actor);
        // Clears debuffs on the story hero; the check in CanUse was made on the passed actor.
        Story.curStory.hero.RemoveAllDBuff();
        cell.skill = null;
        SkillFactory.BackToCache(this);
    }
}

public class PropSkill30045 : PropSkill
{
    //(魔法武器)
    public PropSkill30045(int id) : base(id)
    {
        isActive = true;
        needTarget = true;
    }
    public override void Init()
    {
        base.Init();
    }
    public override bool CanUse(Actor actor)
    {
        if (!base.CanUse(actor))
        {
            return false;
        }
        if (!target.isOpened && !target.isTransport)
        {
            return false;
        }
        if (target.monstor == null)
        {
            return false;
        }
        return true;
    }
    public override void OnUse(Actor actor)
    {
        base.OnUse(actor);
        // The monster's tempDefence becomes the damage. Example: tempDefence 5 is zeroed and then
        // passed as 5 to MagicAttackBegin.
        var hurt = target.monstor.tempDefence;
        target.monstor.tempDefence = 0;
        // The LockRound and UnLockRound pair brackets the attack so it runs entirely inside a
        // locked round.
        Story.curStory.LockRound();
        Story.curStory.hero.MagicAttackBegin(target.monstor, hurt, false);
        Story.curStory.UnLockRound();
        if (target.isTransport)
        {
            Story.curStory.room.OpenCell(target, true);
            CommonUtil.PlayOpenCellEffect(target.position);
        }
        cell.skill = null;
        SkillFactory.BackToCache(this);
    }
}

public class PropSkill30046 : PropSkill
{
    //(魔法武器)
    public PropSkill30046(int id) : base(id)
    {
        isActive = true;
        needTarget = true;
    }
    public override void Init()
    {
        base.Init();
    }
    public override bool CanUse(Actor actor)
    {
        if (!base.CanUse(actor))
        {
            return false;
        }
        if (!target.isOpened && !target.isTransport)
        {
            return false;
        }
        if (target.monstor == null)
        {
            return false;
        }
        return true;
    }
    public override void OnUse(Actor actor)
    {
        base.OnUse(actor);
        Story.curStory.LockRound();
        // Magic attack of param[0] on the target, then buff param[1] on the acting actor, both
        // inside the locked round.
        Story.curStory.hero.MagicAttackBegin(target.monstor, config.param[0], false);
        actor.AddBuff(config.param[1]);
        Story.curStory.UnLockRound();
        if (target.isTransport)
        {
            Story.curStory.room.OpenCell(target, true);
            CommonUtil.PlayOpenCellEffect(target.position);
        }
        cell.skill = null;
        SkillFactory.BackToCache(this);
    }
}

public class PropSkill30047 : PropSkill
{
    //(魔法武器)
    public PropSkill30047(int id) : base(id)
    {
        isActive = true;
        needTarget = true;
    }
    public override void Init()
    {
        base.Init();
    }
    public override bool CanUse(Actor actor)
    {
        if (!base.CanUse(actor))
        {
            return false;
        }
        if (!target.isOpened && !target.isTransport)
        {
            return false;
        }
        if (target.monstor == null)
        {
            return false;
        }
        return true;
    }
    public override void OnUse(Actor actor)
    {
        base.OnUse(actor);
        Story.curStory.LockRound();
        // Heals the hero by param[0], with the monster's cell passed to AddBlood, before dealing
        // the same amount through MagicAttackBegin.
        Story.curStory.hero.AddBlood(config.param[0], target.monstor.cell);
        Story.curStory.hero.MagicAttackBegin(target.monstor, config.param[0], false);
        Story.curStory.UnLockRound();
        if (target.isTransport)
        {
            Story.curStory.room.OpenCell(target, true);
            CommonUtil.PlayOpenCellEffect(target.position);
        }
        cell.skill = null;
        SkillFactory.BackToCache(this);
    }
}

public class PropSkill30048 : PropSkill
{
    public PropSkill30048(int id) : base(id)
    {
        isActive = true;
    }
    public override void Init()
    {
        base.Init();
    }
    public override void OnUse(Actor actor)
    {
        base.OnUse(actor);
        // One-shot use that applies buff param[0] to the hero.
        Story.curStory.hero.AddBuff(config.param[0]);
        cell.skill = null;
        SkillFactory.BackToCache(this);
    }
}

/// <summary>
/// Inherits PropSkill30048 unchanged; only the id, and so the config row and its buff, differ.
/// </summary>
public class PropSkill30049 : PropSkill30048
{
    public PropSkill30049(int id) : base(id)
    {
    }
}

public class PropSkill30050 : PropSkill
{
    public PropSkill30050(int id) : base(id)
    {
        isActive = true;
    }
    public override void OnUse(Actor actor)
    {
        // Calls Hero.OnCd with param[0] before base.OnUse runs, the reverse of the order the other
        // props use.
        Story.curStory.hero.OnCd(config.param[0]);
        base.OnUse(actor);
        cell.skill = null;
        SkillFactory.BackToCache(this);
    }
}

public class PropSkill30051 : PropSkill
{
    public PropSkill30051(int id) : base(id)
    {
        isActive = true;
        needTarget = true;
    }
    /// <summary>
    /// Highlights the target together with its GetNBCells8 neighbours. The old group is cleared
    /// before the new one is set, so cells that belong to both groups end up highlighted.
    /// </summary>
    public override void OnTargetChange(Cell oldTarget, Cell newTarget)
    {
        Room room = Story.curStory.room;

        if (oldTarget != null)
        {
            var nbs = GetTargetCells(oldTarget);
            foreach (var nb in nbs)
            {
                nb.isHightLighted = false;
            }
        }
        if (newTarget != null)
        {
            var nbs = GetTargetCells(newTarget);
            foreach (var nb in nbs)
            {
                nb.isHightLighted = true;
            }
        }
    }
    /// <summary>
    /// Appends the target to the list returned by GetNBCells8 and returns that same list.
    /// </summary>
    List<Cell> GetTargetCells(Cell targt)
    {
        var cells = Story.curStory.room.GetNBCells8(targt);
        cells.Add(targt);
        return cells;
    }
    public override void OnUse(Actor actor)
    {
        base.OnUse(actor);
        Room room = Story.curStory.room;

        var nbs = GetTargetCells(target);
        foreach (var nb in nbs)
        {
            // The highlight is cleared here because OnUse does not reassign target.
            nb.isHightLighted = false;
            // Closed cells that hold a monster are only flagged isTransport and play effect 0.
            // Closed cells without a monster are opened through the room. Cells that are already
            // open are left alone.
            if (!nb.isOpened)
            {
                if (nb.monstor != null)
                {
                    nb.isTransport = true;
                    OnCustomEffect(0, nb.position);
                }
                else
                {
                    room.OpenCell(nb, true);
                    CommonUtil.PlayOpenCellEffect(nb.position);
                }
            }
        }
        cell.skill = null;
        SkillFactory.BackToCache(this);
    }
}

public class PropSkill30052 : PropSkill
{
    public PropSkill30052(int id) : base(id)
    {
        isActive = true;
    }
    public override void Init()
    {
        base.Init();
    }
    /// <summary>
    /// Replaces itself in its cell with a skill whose id is drawn uniformly from param. Example: a
    /// param array of 4 entries gives each entry a one-in-four chance, since Random.Range excludes
    /// Length.
    /// </summary>
    public override void OnUse(Actor actor)
    {
        base.OnUse(actor);
        var index = UnityEngine.Random.Range(0, config.param.Length);
        var skillID = config.param[index];
        cell.skill = SkillFactory.Create(skillID);
        SkillFactory.BackToCache(this);
    }
}

/// <summary>
/// Reuses PropSkill30024 behaviour under its own id and config row.
/// </summary>
public class PropSkill30053 : PropSkill30024
{
    public PropSkill30053(int id) : base(id)
    {
    }
}

/// <summary>
/// Reuses PropSkill30024 behaviour under its own id and config row.
/// </summary>
public class PropSkill30054 : PropSkill30024
{
    public PropSkill30054(int id) : base(id)
    {
    }
}

public class PropSkill30055 : PropSkill
{
    /// <summary>
    /// Non-draggable prop. On use it replaces itself with skill param[0]. With chance param[1], it
    /// also flies an icon of skill param[2] to the nearest empty opened cell and places that skill
    /// there.
    /// </summary>
    public PropSkill30055(int id) : base(id)
    {
        isActive = true;
        _canDrag = false;
    }
    public override void OnUse(Actor actor)
    {
        base.OnUse(actor);
        var newSkill = SkillFactory.Create(config.param[0]);
        Story.curStory.room.SetSkill(cell, newSkill);
        if (CommonUtil.IsRandomHit(config.param[1]))
        {
            // When no empty opened cell exists, the bonus is silently skipped.
            var minDst = Story.curStory.room.MinDistanceCellWithOpened(cell, Room.CellContentType.eNone);
            if (minDst != null)
            {
                var viewDst = minDst.position;
                var flyIcon = EffectFactory.CreateIcon(SkillConfig.Get(config.param[2]).icon);
                flyIcon.transform.position = cell.position;
                // The round stays locked until the 0.3 s tween completes. The callback captures
                // minDst and reads config, both of which are still usable after this instance is
                // pooled below.
                Story.curStory.LockRound();
                flyIcon.transform.DOMove(viewDst, 0.3f).onComplete = () =>
                {
                    Story.curStory.UnLockRound();
                    var skill = SkillFactory.Create(config.param[2]);
                    Story.curStory.room.SetSkill(minDst, skill);
                    EffectFactory.BackIcon(flyIcon);
                    CommonUtil.PlayOpenCellEffect(viewDst);
                };
            }
        }
        // The open-cell effect plays on the prop's own cell at once, with false as the second
        // argument, while the bonus flight may still be running.
        CommonUtil.PlayOpenCellEffect(cell.position, false);
        SkillFactory.BackToCache(this);
    }
    public override void OnOpenCell(Cell openedCell)
    {
        base.OnOpenCell(openedCell);
        //检测两边的邻居，如果他们只有我是开启的，则关闭他们的开启权限
        var nbs = Story.curStory.room.GetNBCells4(cell);
        // openedCell is not consulted; the scan is always made around this prop's own cell.
        foreach (var nb in nbs)
        {
            if (!nb.isOpened)
            {
                var nbs2 = Story.curStory.room.GetNBCells4(nb);
                // isClose starts true and flips on the first opened neighbour other than this
                // cell. Example: a closed cell whose only opened neighbour is this one gets
                // canOpen set to false.
                bool isClose = true;
                foreach (var nb2 in nbs2)
                {
                    if (nb2.isOpened && nb2 != cell)
                    {
                        isClose = false;
                        break;
                    }
                }
                if (isClose)
                {
                    nb.canOpen = false;
                }
            }
        }
    }
}

public class PropSkill30056 : PropSkill
{
    public PropSkill30056(int id) : base(id)
    {
        isActive = true;
        _canDrag = false;
    }
    public override void OnUse(Actor actor)
    {
        // Removes itself, and with chance param[0] puts skill param[1] in the same cell. It then
        // sets canOpen to true on every closed 4-neighbour, the reverse of what
        // PropSkill30055.OnOpenCell does.
        base.OnUse(actor);
        Story.curStory.room.SetSkill(cell, null);
        if (CommonUtil.IsRandomHit(config.param[0]))
        {
            var newSkill = SkillFactory.Create(config.param[1]);
            Story.curStory.room.SetSkill(cell, newSkill);
        }
        var nbs = Story.curStory.room.GetNBCells4(cell);
        foreach (var nb in nbs)
        {
            if (!nb.isOpened)
            {
                nb.canOpen = true;
            }
        }
        SkillFactory.BackToCache(this);
        CommonUtil.PlayOpenCellEffect(cell.position, false);
    }
}

public class PropSkill30057 : PropSkill
{
    public PropSkill30057(int id) : base(id)
    {
        isActive = true;
        needTarget = true;
    }

    /// <summary>
    /// The target must have canOpen set. An opened target must also hold a monster, while any
    /// closed target passes.
    /// </summary>
    public override bool CanUse(Actor actor)
    {
        if (!base.CanUse(actor))
        {
            return false;
        }
        if (!target.canOpen)
        {
            return false;
        }
        var room = Story.curStory.room;
        if (target.isOpened)
        {
            var monstor = room.GetMonstor(target.idx);
            if (monstor == null)
            {
                return false;
            }
        }
        else
        {
            return true;
        }
        return true;
    }

    public override void OnUse(Actor actor)
    {
        base.OnUse(actor);

        var room = Story.curStory.room;
        // Detaches and pools before the tween starts. The target is copied to targ so the callback
        // still acts on this target if the pooled instance is reinitialised or retargeted in the
        // meantime.
        Story.curStory.room.SetSkill(cell, null);
        SkillFactory.BackToCache(this);
        var eft = EffectFactory.CreateIcon(config.icon);
        eft.transform.position = cell.position;
        Story.curStory.LockRound();
        var targ = target;
        // Flight time scales with grid distance at 0.04 s per unit of distance between the cell
        // indices. Example: cells three apart in a straight line give 0.12 s.
        eft.transform.DOMove(target.position, 0.04f * Vector2.Distance(cell.idx, target.idx)).onComplete = () =>
        {
            Story.curStory.UnLockRound();
            EffectFactory.BackIcon(eft);
            var delay = 0f;
            // A closed target that is not a transport waits 0.2 s before the attack. Transport
            // targets and opened targets attack with no delay.
            if (!targ.isOpened)
            {
                if (!targ.isTransport)
                {
                    delay = 0.2f;
                }
                room.OpenCell(targ, true);
                CommonUtil.PlayOpenCellEffect(targ.position);
            }
            var monstor = room.GetMonstor(targ.idx);
            if (monstor != null)
            {
                // A second lock spans the timer and is released only after PhysicalAttackBegin has
                // run with param[0].
                Story.curStory.LockRound();
                TimerUtil.SetTimeOut(delay, (dt) =>
                {
                    Story.curStory.hero.PhysicalAttackBegin(monstor, config.param[0], false);
                    Story.curStory.UnLockRound();
                });
            }
        };
    }
}

public class PropSkill30058 : PropSkill
{
    public PropSkill30058(int id) : base(id)
    {
        isActive = true;
    }
    public override void OnUse(Actor actor)
    {
        base.OnUse(actor);
        // Plays an ExpEffect flying from the prop's cell to pageGame.reivie. The reviveCoin gain
        // of param[0] is applied only in the effect's onComplete callback.
        Vector3 fromViewPos = cell.position;
        Vector3 dstViewpos = App.Instance.pageGame.reivie.transform.position;
        ExpEffect ep = EffectFactory.Create("Effect/ExpEffect") as ExpEffect;
        ep.Play(fromViewPos, dstViewpos, null);
        ep.onComplete = () =>
        {
            DataModel.Instance.reviveCoin += config.param[0];
        };
        cell.skill = null;
        SkillFactory.BackToCache(this);
    }
}
