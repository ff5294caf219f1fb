/*
 * A prop that, on use, adds buff config.param[0] to a random monster and then removes itself. It
 * looks first for an unopened monster cell, which it marks as transport, then for a transport
 * monster cell, then for an opened one; if none exists, only the removal happens.
 */
using UnityEngine;

/// <summary>
/// 随机灼烧
/// </summary>
public class PropSkill30029 : PropSkill
{
    public PropSkill30029(int id) : base(id)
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
        Cell monstorCell = room.RandomCellWithNotOpened(Room.CellContentType.eMonstor);
        if (monstorCell == null)
        {
            monstorCell = room.RandomCellWithTransport(Room.CellContentType.eMonstor);
            if (monstorCell == null)
            {
                monstorCell = room.RandomCellWithOpened(Room.CellContentType.eMonstor);
            }
        }
        else
        {
            monstorCell.isTransport = true;
        }
        if (monstorCell != null)
        {
            Monstor monstor = room.GetMonstor(monstorCell.idx);
            if(monstor != null)
            {
                monstor.AddBuff(config.param[0]);
            }
            OnTargetEffect();
        }
        Story.curStory.room.SetSkill(cell, null);
        SkillFactory.BackToCache(this);
    }
}
