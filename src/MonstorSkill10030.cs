/*
 * Passes the affected cell to SetDirtyNBCells9 whenever a cell opens or closes, and the host's own
 * cell when the host is enabled, disabled or dies. Unlike MonstorSkill10017 it does no extra work
 * on close and ignores entering or exiting cells.
 */
using UnityEngine;

public class MonstorSkill10030 : MonstorSkill
{
    public MonstorSkill10030(int id) : base(id)
    {
    }

    public override void OnOpenCell(Cell openedCell)
    {
        base.OnOpenCell(openedCell);
        SetDirtyNBCells9(openedCell);
    }

    public override void OnCloseCell(Cell closeCell)
    {
        base.OnCloseCell(closeCell);
        SetDirtyNBCells9(closeCell);
    }

    public override void OnHostEnable()
    {
        base.OnHostEnable();
        SetDirtyNBCells9(monstor.cell);
    }

    public override void OnHostDisable()
    {
        base.OnHostDisable();
        SetDirtyNBCells9(monstor.cell);
    }

    public override void OnDie(Actor from)
    {
        base.OnDie(from);
        SetDirtyNBCells9(monstor.cell);
    }
}
