/*
 * A targeted throwable that opens a chosen cell and lets the hero strike any monster there. CanUse
 * accepts an openable cell that is either unopened or holds a monster. OnUse removes the prop,
 * flies an effect to the target with the round locked, and on arrival opens the cell and schedules
 * the hero's physical attack with config.param[0].
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 寻宝图
/// </summary>
public class PropSkill30010 : PropSkill
{
    public PropSkill30010(int id) : base(id)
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
        if (!target.canOpen)
        {
            return false;
        }
        Room room = Story.curStory.room;
        // An opened cell is only worth targeting when a monster stands on it; an unopened openable
        // cell is always accepted.
        if(target.isOpened)
        {
            Monstor monstor = room.GetMonstor(target.idx);
            if(monstor == null)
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
        Room room = Story.curStory.room;
        Story.curStory.room.SetSkill(cell, null);
        SkillFactory.BackToCache(this);
        EffectBase eft = OnCustomEffect(0, cell.position);
        Story.curStory.LockRound();
        // The callback reads targ, the cell held when OnUse ran, rather than the target field at
        // callback time.
        Cell targ = target;
        // Flight time scales with grid distance at 0.04 s per unit, so cells 3 apart take 0.12 s.
        eft.transform.DOMove(target.position, 0.04f * Vector2.Distance(cell.idx, target.idx), false).onComplete = () =>
        {
            Story.curStory.UnLockRound();
            eft.Back();
            float attackDelay = 0;
            if (!targ.isOpened)
            {
                if (!targ.isTransport)
                {
                    // A freshly opened non-transport cell waits 0.2 s before the attack; otherwise
                    // the attack is queued with no delay.
                    attackDelay = 0.2f;
                }
                room.OpenCell(targ, true);
                CommonUtil.PlayOpenCellEffect(targ.position, true);
            }
            Monstor monstor = room.GetMonstor(targ.idx);
            if(monstor != null)
            {
                Story.curStory.LockRound();
                TimerUtil.SetTimeOut(attackDelay, dt =>
                {
                    Story.curStory.hero.PhysicalAttackBegin(monstor, config.param[0], false);
                    Story.curStory.UnLockRound();
                });
            }
        };
        
    }
}
