/*
 * Keeps neighbouring cell state in step with the host: on open, enable, disable, death, entering
 * or exiting, it passes the relevant cell to SetDirtyNBCells9. When a cell closes, each neighbour
 * from GetNBCells8 is marked dirty and each opened one has its monstorNum lowered. Then the closed
 * cell and its four-way neighbours are checked, and any unopened one with no opened four-way
 * neighbour has canOpen cleared.
 */
using UnityEngine;

public class MonstorSkill10017 : MonstorSkill
{
    public MonstorSkill10017(int id) : base(id)
    {
    }

    public override void Init()
    {
        base.Init();
    }

    public override void OnOpenCell(Cell openedCell)
    {
        base.OnOpenCell(openedCell);
        SetDirtyNBCells9(openedCell);
    }

    public override void OnCloseCell(Cell closeCell)
    {
        base.OnCloseCell(closeCell);
        var nb8Cells = Story.curStory.room.GetNBCells8(closeCell);
        foreach (var nbCell in nb8Cells)
        {
            nbCell.IsDirty = true;
            if (nbCell.isOpened)
            {
                // The guard keeps monstorNum from going below zero.
                if (nbCell.monstorNum > 0)
                {
                    nbCell.monstorNum--;
                }
            }
        }

        nb8Cells = Story.curStory.room.GetNBCells4(closeCell);
        // The closed cell itself is checked too, since it may no longer touch any opened cell.
        nb8Cells.Add(closeCell);
        foreach (var nbCell in nb8Cells)
        {
            if (!nbCell.isOpened)
            {
                var nb4Cells = Story.curStory.room.GetNBCells4(nbCell);
                var noneOpened = true;
                foreach (var nb4Cell in nb4Cells)
                {
                    if (nb4Cell.isOpened)
                    {
                        noneOpened = false;
                        break;
                    }
                }
                if (noneOpened)
                {
                    // This only ever clears canOpen; a cell that still touches an opened cell
                    // keeps its current value.
                    nbCell.canOpen = false;
                }
            }
        }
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

    public override void OnEnterCell(Cell enterCell)
    {
        base.OnEnterCell(enterCell);
        SetDirtyNBCells9(enterCell);
    }

    public override void OnExitCell(Cell exitCell)
    {
        base.OnExitCell(exitCell);
        SetDirtyNBCells9(exitCell);
    }
}
