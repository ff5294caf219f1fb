/*
 * After an attack with isTuxi set, the host marks its own cell and each neighbour returned by
 * GetNBCells8 as IsBroken.
 */
using UnityEngine;

public class MonstorSkill10028 : MonstorSkill
{
    public MonstorSkill10028(int id) : base(id)
    {
    }

    public override void OnAttackToEnd(Actor attackTo)
    {
        base.OnAttackToEnd(attackTo);
        if (monstor.isTuxi)
        {
            var nb8Cells = Story.curStory.room.GetNBCells8(monstor.cell);
            foreach (var cell in nb8Cells)
            {
                cell.IsBroken = true;
            }
            monstor.cell.IsBroken = true;
        }
    }
}
