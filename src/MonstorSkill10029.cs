/*
 * Whenever a cell opens or closes, or the host is enabled, disabled or dies, every cell in the
 * room is marked dirty rather than only nearby ones. Opening a cell also plays a custom effect
 * there and holds the round lock until that effect completes.
 */
using UnityEngine;

public class MonstorSkill10029 : MonstorSkill
{
    public MonstorSkill10029(int id) : base(id)
    {
    }

    public override void OnOpenCell(Cell openedCell)
    {
        base.OnOpenCell(openedCell);
        // Dirtying is done before the effect starts, so it does not wait for the lock to be
        // released.
        Story.curStory.room.SetAllCellDirty();
        Story.curStory.LockRound();
        var eft = OnCustomEffect(0, openedCell.position);
        eft.onComplete = () =>
        {
            Story.curStory.UnLockRound();
        };
    }

    public override void OnCloseCell(Cell closeCell)
    {
        base.OnCloseCell(closeCell);
        Story.curStory.room.SetAllCellDirty();
    }

    public override void OnHostEnable()
    {
        base.OnHostEnable();
        Story.curStory.room.SetAllCellDirty();
    }

    public override void OnHostDisable()
    {
        base.OnHostDisable();
        Story.curStory.room.SetAllCellDirty();
    }

    public override void OnDie(Actor from)
    {
        base.OnDie(from);
        Story.curStory.room.SetAllCellDirty();
    }
}
