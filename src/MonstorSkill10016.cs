/*
 * After each attack the host wanders up to speed steps along a random path of four-way neighbours.
 * Each step goes to an opened, non-hole cell with no skill or monster that is not already on the
 * path. The path field is consumed one cell per Move, and Callback chains the next move until the
 * path is empty. The round is locked before the first move and unlocked after the last, and at
 * that point any XianjinPropSkill on an opened neighbouring cell is used on the host.
 */
using System.Collections.Generic;
using UnityEngine;

public class MonstorSkill10016 : MonstorSkill
{
    public MonstorSkill10016(int id) : base(id)
    {

    }

    public override void Init()
    {
        base.Init();
    }

    List<Cell> path = new List<Cell>();
    public override void OnAttackToEnd(Actor attackTo)
    {
        base.OnAttackToEnd(attackTo);
        // The field outlives a single call, so it must be emptied before a new walk is planned.
        path.Clear();
        var from = monstor.cell;
        for (int i = 0; i < monstor.speed; i++)
        {
            var targetCells = GetTargetCells(from, ref path);
            if (targetCells.Count == 0)
            {
                break;
            }
            int idx = Random.Range(0, targetCells.Count);
            from = targetCells[idx];
            path.Add(from);
        }

        // No reachable cell means no lock is taken, so nothing needs releasing.
        if (path.Count == 0)
        {
            return;
        }

        Story.curStory.LockRound();
        monstor.Move(monstor.cell, path[0], 0.2f, Callback);
        // Removing the head after starting the move leaves path[0] as the next destination for
        // Callback.
        path.RemoveAt(0);
    }

    void Callback()
    {
        if (path.Count == 0)
        {
            Story.curStory.UnLockRound();
            var room = Story.curStory.room;
            var nb8Cells = room.GetNBCells8(monstor.cell);
            foreach (var cell in nb8Cells)
            {
                var skill = room.GetSkill(cell.idx);
                if (skill != null && skill.id == CommonUtil.XianjinPropSkill && cell.isOpened)
                {
                    skill.OnUse(monstor);
                }
            }
        }
        else
        {
            monstor.Move(monstor.cell, path[0], 0.2f, Callback);
            path.RemoveAt(0);
        }
    }

    /// <summary>
    /// The host's current cell is excluded because it still holds the host during planning.
    /// </summary>
    List<Cell> GetTargetCells(Cell fromCell, ref List<Cell> pathSoFar)
    {
        var targets = new List<Cell>();
        var room = Story.curStory.room;
        var nbCells = room.GetNBCells4(fromCell);
        foreach (var cell in nbCells)
        {
            if (cell.isOpened && !cell.IsHoll
                && room.GetSkill(cell.idx) == null && room.GetMonstor(cell.idx) == null
                && !pathSoFar.Contains(cell))
            {
                targets.Add(cell);
            }
        }
        return targets;
    }
}
