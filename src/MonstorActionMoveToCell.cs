/*
 * Moves a monster in the room by emptying the cell it stands on and placing it on the target cell,
 * at zero cost.
 */
using UnityEngine;

/// <summary>
/// 怪物位置移动
/// </summary>
public class MonstorActionMoveToCell : ActionBase {
    private Monstor _monstor;

    private Cell _cell;

    public MonstorActionMoveToCell(Monstor monstor, Cell cell)
    {
        _monstor = monstor;
        _cell = cell;

    }

    public override ActionResult Perform()
    {
        Room room = Story.curStory.room;

        room.SetMonstor(_monstor.cell, null);
        room.SetMonstor(_cell, _monstor);

        return new ActionResult(0, 0.2f);
    }
}
