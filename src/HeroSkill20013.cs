/*
 * Targeted skill that strikes the monster on the target cell and then moves it elsewhere. OnUse
 * marks a closed target as a transport, locks the round, and after 0.5 seconds unlocks, opens the
 * cell and calls StrikeAndMove. StrikeAndMove deals a magic attack of config.param[0]. A surviving
 * monster that does not refuse debuffs is then moved to a random empty cell, unopened ones first.
 * If it lands on an unopened cell, each opened neighbour's monstorNum rises by one.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class HeroSkill20013 : HeroSkill
{
    public HeroSkill20013(int id)
        : base(id)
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
        if (!target.isOpened)
        {
            if (!target.canOpen)
            {
                return false;
            }
        }
        else
        {
            Monstor m = Story.curStory.room.GetMonstor(target.idx);
            if (m == null)
            {
                return false;
            }

        }
        return true;
    }


    public override void OnUse(Actor actor)
    {
        base.OnUse(actor);

        Room room = Story.curStory.room;
        if (!target.isOpened)
        {
            target.isTransport = true;
        }

        Story.curStory.LockRound();
        // target is copied into targ, so the delayed callback acts on the cell chosen now even if
        // target changes before the timer fires.
        Cell targ = target;
        TimerUtil.SetTimeOut(0.5f, delegate (float dt)
        {
            Story.curStory.UnLockRound();
            room.OpenCell(targ,checkTransport: true);
            CommonUtil.PlayOpenCellEffect(targ.position);
            StrikeAndMove(targ);
        });

    }

    void StrikeAndMove(Cell targ)
    {
        Room room = Story.curStory.room;
        Monstor monstor = room.GetMonstor(targ.idx);
        if (monstor != null)
        {
            Story.curStory.hero.MagicAttackBegin(monstor, config.param[0], false);

            // Only a monster that is not IsDead when MagicAttackBegin returns gets moved.
            if (!monstor.IsDead)
            {
                if (!monstor.IsRefuseDBuff())
                {
                    // An unopened empty cell is preferred; an opened empty cell is the fallback,
                    // and with neither the monster stays put.
                    Cell dest = room.RandomCellWithNotOpened(Room.CellContentType.eNone);
                    if (dest == null)
                    {
                        dest = room.RandomCellWithOpened(Room.CellContentType.eNone);
                    }
                    if (dest != null)
                    {
                        monstor.Move(targ, dest, 0.5f, delegate
                        {
                            // An opened destination needs no count change; for a closed one, its
                            // opened neighbours get monstorNum raised so their counts include the
                            // monster now hidden beside them.
                            if (!dest.isOpened)
                            {
                                List<Cell> neighbours = room.GetNBCells8(dest);
                                foreach (var it in neighbours)
                                {
                                    if (it.isOpened)
                                    {
                                        it.monstorNum++;
                                    }
                                }
                            }
                        });
                    }
                }
            }

        }
    }

}
