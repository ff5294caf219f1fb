/*
 * Passive skill that, when a room begins, places skills on random opened empty cells.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroSkill20201 : HeroSkill
{
    public HeroSkill20201(int id)
        : base(id)
    {
    }

    public override void OnRoomBegin()
    {
        base.OnRoomBegin();
        List<int> allId = new List<int>(config.param);
        // config.param holds a count followed by candidate ids; each placement takes a distinct
        // id, for example param {2, 7, 8, 9} places two of 7, 8 and 9, and placement stops when no
        // empty cell is left.
        int count = allId[0];
        allId.RemoveAt(0);
        while (count > 0 && allId.Count > 0)
        {
            Cell emptyCell = Story.curStory.room.RandomCellWithOpened(Room.CellContentType.eNone);
            if (emptyCell == null)
            {
                break;
            }
            int pick = Random.Range(0, allId.Count);
            emptyCell.skill = SkillFactory.Create(allId[pick]);
            Story.curStory.room.AddBeginSkill(emptyCell.skill);
            allId.RemoveAt(pick);
            count--;

        }
    }
}
