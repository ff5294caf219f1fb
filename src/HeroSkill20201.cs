using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// At room start, places skills on random opened empty cells. param[0] is the count and the rest
/// are the pool of skill ids.
/// </summary>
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
        int num = allId[0];
        allId.RemoveAt(0);
        // Picks without repeats, and stops on an empty pool or when no empty cell is left.
        while (num > 0 && allId.Count > 0)
        {
            Cell idx = Story.curStory.room.RandomCellWithOpened(Room.CellContentType.eNone);
            if (idx == null)
            {
                break;
            }
            int num2 = Random.Range(0, allId.Count);
            idx.skill = SkillFactory.Create(allId[num2]);
            Story.curStory.room.AddBeginSkill(idx.skill);
            allId.RemoveAt(num2);
            num--;

        }
    }
}
