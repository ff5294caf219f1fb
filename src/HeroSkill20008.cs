/*
 * Targeted area skill that covers the target and its eight neighbours. OnTargetChange moves the
 * highlight from the old area to the new one. OnUse clears the highlight and, for each covered
 * cell, opens it if closed. It then schedules a magic attack of config.param[0] on any monster
 * there, taking one round lock per attack until that attack runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroSkill20008 : HeroSkill
{
    public HeroSkill20008(int id)
        : base(id)
    {
        isActive = true;
        needTarget = true;
    }

    public override void Init()
    {
        base.Init();
    }

    public override void OnTargetChange(Cell oldTarget, Cell newTarget)
    {
        Room room = Story.curStory.room;
        if (oldTarget != null)
        {

            List<Cell> cells = GetTargetCells(oldTarget);
            foreach (var item in cells)
            {
                item.isHightLighted = false;
            }
        }
        if (newTarget != null)
        {

            List<Cell> cells = GetTargetCells(newTarget);
            foreach (var item in cells)
            {
                item.isHightLighted = true;
            }
        }
    }

    public override void OnUse(Actor actor)
    {
        base.OnUse(actor);

        Room room = Story.curStory.room;
        // The target cell itself is appended after its neighbours, so it is attacked as well.
        List<Cell> cells = GetTargetCells(target);
        foreach (var item in cells)
        {
            item.isHightLighted = false;

            // Each cell gets its own delay: 0.5 seconds when a closed non-transport cell is
            // opened, otherwise 0.
            float OpenTime = 0;
            if (!item.isOpened)
            {

                if (!item.isTransport)
                {
                    OpenTime = 0.5f;
                }
                room.OpenCell(item,checkTransport: true);
                CommonUtil.PlayOpenCellEffect(item.position);
            }

            // The monster is read from the cell after it has been opened.
            Monstor monstor = item.monstor;
            if (monstor != null)
            {
                Story.curStory.LockRound();
                TimerUtil.SetTimeOut(OpenTime, delegate (float dt)
                {
                    Story.curStory.hero.MagicAttackBegin(monstor, config.param[0], false);
                    Story.curStory.UnLockRound();
              
                });
            }
        }
    }

    /// <summary>
    /// Returns the neighbours from GetNBCells8 with the centre cell added last.
    /// </summary>
    List<Cell> GetTargetCells(Cell targt)
    {
        List<Cell> ret = Story.curStory.room.GetNBCells8(targt);
        ret.Add(targt);
        return ret;
    }
}
