/*
 * A targeted prop that opens a cell if needed and adds buff config.param[0] to a monster on it.
 * CanUse needs an openable target; an opened target must hold a monster that lacks that buff,
 * while an unopened one is always accepted.
 */
using UnityEngine;

/// <summary>
/// 甜蜜时刻
/// </summary>
public class PropSkill30031 : PropSkill
{
    public PropSkill30031(int id) : base(id)
    {
        isActive = true;
        needTarget = true;
    }
    public override void Init()
    {
        base.Init();
    }
    public override bool CanUse(Actor actor)
    {
        if (!base.CanUse(actor))
        {
            return false;
        }
        if (!target.canOpen)
        {
            return false;
        }
        Room room = Story.curStory.room;
        if (target.isOpened)
        {
            Monstor monstor = room.GetMonstor(target.idx);
            if (monstor == null)
            {
                return false;
            }
            if(monstor.GetBuff(config.param[0]) != null)
            {
                return false;
            }
        }
        else
        {
            return true;
        }
        return true;
    }

    public override void OnUse(Actor actor)
    {
        base.OnUse(actor);
        Room room = Story.curStory.room;
        if (!target.isOpened)
        {
            room.OpenCell(target, true);
            CommonUtil.PlayOpenCellEffect(target.position, true);
        }
        // After opening, the cell may hold no monster; then only the cell is opened and the prop
        // is still used up.
        Monstor monstor = room.GetMonstor(target.idx);
        if(monstor != null)
        {
            monstor.AddBuff(config.param[0]);
        }

        Story.curStory.room.SetSkill(cell, null);
        SkillFactory.BackToCache(this);
    }
}
