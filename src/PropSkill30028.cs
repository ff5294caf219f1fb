/*
 * A fire staff that burns every unopened cell in a straight line from its own cell toward the
 * target, out to the room's edge. GetTargetCells picks that line and drives both the highlight
 * shown while aiming and the cells hit on use. OnUse removes the prop, locks the round and
 * schedules one timer per cell; monster cells are marked as transport with an effect, other cells
 * are opened, and the last timer unlocks the round.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 火焰杖
/// </summary>
public class PropSkill30028 : PropSkill
{
    public PropSkill30028(int id) : base(id)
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
        if(oldTarget != null)
        {
            List<Cell> cells = GetTargetCells(oldTarget);
            foreach (var item in cells)
            {
                item.isHightLighted = false;
            }
        }
        if(newTarget != null)
        {
            List<Cell> cells = GetTargetCells(newTarget);
            foreach (var item in cells)
            {
                item.isHightLighted = true;
            }
        }
    }
    public override bool CanUse(Actor actor)
    {
        if (!base.CanUse(actor))
        {
            return false;
        }
        // A target on this cell, off its row and column, or a line with no unopened cells yields
        // an empty list, so use is refused.
        List<Cell> cells = GetTargetCells(target);
        if(cells.Count == 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns no target effect object; the visible per-cell effects come from OnCustomEffect in
    /// OnUse.
    /// </summary>
    public override EffectBase OnTargetEffect()
    {
        return null;
    }

    public override void OnUse(Actor actor)
    {
        base.OnUse(actor);
        Room room = Story.curStory.room;
        List<Cell> cells = GetTargetCells(target);
        room.SetSkill(cell, null);
        SkillFactory.BackToCache(this);
        Story.curStory.LockRound();
        // Delays grow by 0.1 s per cell, so three cells burn at 0, 0.1 and 0.2 s; only the
        // callback with last set unlocks the round, so it relies on CanUse having rejected an
        // empty list.
        for (int i = 0; i < cells.Count; i++)
        {
            bool last = i == cells.Count - 1;
            // Taken per iteration so each delayed callback works on its own cell.
            Cell tempCell = cells[i];
            TimerUtil.SetTimeOut(0.1f * i, dt =>
            {
                tempCell.isHightLighted = false;
                if (!tempCell.isOpened)
                {
                    Monstor monstor = room.GetMonstor(tempCell.idx);
                    if (monstor != null)
                    {
                        tempCell.isTransport = true;
                        OnCustomEffect(0, tempCell.position);
                    }
                    else
                    {
                        room.OpenCell(tempCell, true);
                        CommonUtil.PlayOpenCellEffect(tempCell.position, true);
                    }
                }
                if (last)
                {
                    Story.curStory.UnLockRound();
                }
            });
        }
       
    }

    List<Cell> GetTargetCells(Cell targt)
    {
        Room room = Story.curStory.room;
        List<Cell> cells = new List<Cell>();
        Vector2Int targtIdx = targt.idx;
        Vector2Int selfIdx = cell.idx;
        // A target on the staff's own cell gives no direction.
        if(targtIdx == selfIdx)
        {
            return cells;
        }
        // Same column: walk from the cell next to the staff toward the target's side up to the
        // edge, taking only unopened cells; with the staff at y 2 and the target at y 5, y runs
        // from 3 to Room.RowCnt - 1.
        if (targtIdx.x == selfIdx.x)
        {
            if (targtIdx.y > selfIdx.y)
            {
                for (int y = selfIdx.y + 1; y < Room.RowCnt; y++)
                {
                    Cell lineCell = room.GetCell(selfIdx.x, y);
                    if (!lineCell.isOpened)
                    {
                        cells.Add(lineCell);
                    }
                }
            }
            else
            {
                for (int y = selfIdx.y - 1; y >= 0; y--)
                {
                    Cell lineCell = room.GetCell(selfIdx.x, y);
                    if (!lineCell.isOpened)
                    {
                        cells.Add(lineCell);
                    }
                }
            }
            return cells;
        }
        if(targtIdx.y == selfIdx.y)
        {
            if (targtIdx.x > selfIdx.x)
            {
                for (int x = selfIdx.x + 1; x < Room.ColCnt; x++)
                {
                    Cell lineCell = room.GetCell(x, selfIdx.y);
                    if (!lineCell.isOpened)
                    {
                        cells.Add(lineCell);
                    }
                }
            }
            else
            {
                for (int x = selfIdx.x - 1; x >= 0; x--)
                {
                    Cell lineCell = room.GetCell(x, selfIdx.y);
                    if (!lineCell.isOpened)
                    {
                        cells.Add(lineCell);
                    }
                }
            }
            return cells;
        }
        // A diagonal target matches neither line and yields an empty list.
        return cells;
    }
}
