/*
 * On death, the host opens each unopened cell among its neighbours from GetNBCells8 and plays the
 * open-cell effect on it. An unopened neighbour that holds a monster is instead marked isTransport
 * and left closed.
 */
using UnityEngine;

public class MonstorSkill10015 : MonstorSkill
{
    public MonstorSkill10015(int id) : base(id)
    {
    }

    public override void Init()
    {
        base.Init();
    }

    public override void OnDie(Actor from)
    {
        base.OnDie(from);
        //爆炸弹
        var room = Story.curStory.room;
        var nb8Cells = room.GetNBCells8(monstor.cell);
        foreach (var cell in nb8Cells)
        {
            if (!cell.isOpened)
            {
                // Cells that are already opened are skipped entirely.
                if (room.GetMonstor(cell.idx) != null)
                {
                    cell.isTransport = true;
                }
                else
                {
                    room.OpenCell(cell, true);
                    CommonUtil.PlayOpenCellEffect(cell.position);
                }
            }
        }
    }
}
