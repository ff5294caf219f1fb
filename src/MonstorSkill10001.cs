/*
 * Monster skill that runs on death: when the config.param[0] random check hits, it creates a new
 * monster with the same id. The clone goes on a random opened empty cell with custom effect 0; if
 * there is no such cell, it is created but never placed.
 */
using UnityEngine;

public class MonstorSkill10001 : MonstorSkill
{
    //分裂：死亡时有概率激活。有一定概率在地图上复制一个此种类魔物
    public MonstorSkill10001(int id)
        : base(id)
    {

    }

    public override void Init()
    {
        base.Init();

    }

    public override void OnDie(Actor from)
    {
        base.OnDie(from);
        if (CommonUtil.IsRandomHit(config.param[0]))
        {
            Room room = Story.curStory.room;
            Monstor clone = Monstor.Create(monstor.id);
            Cell freeCell = Story.curStory.room.RandomCellWithOpened(Room.CellContentType.eNone);
            if (freeCell != null)
            {
                room.SetMonstor(freeCell, clone);
                OnCustomEffect(0, freeCell.position);
            }
        }
    }
}
