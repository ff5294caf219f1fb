/*
 * A targeted fire bomb that hits the target cell and the cells from GetNBCells4 around it. Moving
 * the target clears highlights on the old area and sets them on the new one. On use, each unopened
 * cell is either marked as transport with an effect when a monster hides there, or opened, and the
 * prop then leaves its cell.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 灼烧弹
/// </summary>
public class PropSkill30012 : PropSkill
{
    public PropSkill30012(int id) : base(id)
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
        List<Cell> cells = GetTargetCells(target);
        foreach (var item in cells)
        {
            item.isHightLighted = false;
            // Cells already opened are only un-highlighted and otherwise left alone.
            if (!item.isOpened)
            {
                Monstor monstor = room.GetMonstor(item.idx);
                if (monstor != null)
                {
                    item.isTransport = true;
                    OnCustomEffect(0, item.position);
                }
                else
                {
                    room.OpenCell(item, true);
                    CommonUtil.PlayOpenCellEffect(item.position, true);
                }
            }
        }
        room.SetSkill(cell, null);
        SkillFactory.BackToCache(this);
    }

    List<Cell> GetTargetCells(Cell targt)
    {
        List<Cell> cells = Story.curStory.room.GetNBCells4(targt);
        // The target itself is appended to its neighbours so it is hit too.
        cells.Add(targt);
        return cells;
    }
}
