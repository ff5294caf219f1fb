/*
 * At each round end, an enabled host on an opened cell closes the first opened cell that
 * GetNBCells8 returns. With no opened neighbour it closes its own cell instead and clears that
 * cell's canOpen. Actions stay locked until the custom effect completes, and the same callback
 * then runs CloseCell.
 */
using DG.Tweening;
using UnityEngine;

public class MonstorSkill10019 : MonstorSkill
{
    public MonstorSkill10019(int id) : base(id)
    {

    }

    public override void Init()
    {
        base.Init();
    }

    public override void OnRoundEnd()
    {
        base.OnRoundEnd();
        if (monstor.IsDisabled)
        {
            return;
        }

        if (!monstor.cell.isOpened)
        {
            return;
        }
        Cover();
    }

    void Cover()
    {
        var nbCells = Story.curStory.room.GetNBCells8(monstor.cell);
        Cell coverCell = null;
        foreach (var c in nbCells)
        {
            if (c.isOpened)
            {
                coverCell = c;
                break;
            }
        }

        if (coverCell == null)
        {
            coverCell = monstor.cell;
            // Clearing canOpen here keeps the host's own cell from being reopened by normal means.
            coverCell.canOpen = false;
        }
        Story.curStory.LockAction();
        var eft = OnCustomEffect(0, coverCell.position);
        eft.onComplete = () =>
        {
            Story.curStory.UnLockAction();
            Story.curStory.room.CloseCell(coverCell);
        };
    }
}
