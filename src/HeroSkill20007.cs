/*
 * Active skill that adds buff config.param[0] to a monster on a chosen cell and plays a custom
 * effect there.
 */
using UnityEngine;

public class HeroSkill20007 : HeroSkill
{
    public HeroSkill20007(int id)
        : base(id)
    {
        isActive = true;
    }

    public override void Init()
    {
        base.Init();
    }

    public override void OnUse(Actor actor)
    {
        base.OnUse(actor);
        Room room = Story.curStory.room;

        // 优先全黑 怪物洞口
        Cell pick = room.RandomCellWithNotOpened(Room.CellContentType.eMonstor);
        if (pick == null)
        {
            // 随机 传送未开
            pick = room.RandomCellWithTransport(Room.CellContentType.eMonstor);
            if (pick == null)
            {
                // 随机 开 怪
                pick = room.RandomCellWithOpened(Room.CellContentType.eMonstor);
            }
        }
        else
        {
            pick.isTransport = true;
        }

        if (pick != null)
        {
            // The buff needs a monster on the cell, but the effect plays whenever some cell was
            // picked.
            Monstor m = room.GetMonstor(pick.idx);
            if (m != null)
            {
                m.AddBuff(config.param[0]);
            }

            OnCustomEffect(0, pick.position);
        }
    }

}
