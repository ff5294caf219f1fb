/*
 * Targeted skill that adds buff config.param[0] to the monster on the target cell, opening the
 * cell first when it is closed. CanUse accepts closed cells that can be opened, and opened cells
 * that hold a monster.
 */
using UnityEngine;
using DG.Tweening;

public class HeroSkill20010 : HeroSkill
{
    public HeroSkill20010(int id)
        : base(id)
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
        if (!target.isOpened)
        {
            if (!target.canOpen)
            {
                return false;
            }
        }
        else
        {
            Monstor m = Story.curStory.room.GetMonstor(target.idx);
            if (m == null)
            {
                return false;
            }
        }
        return true;
    }


    public override void OnUse(Actor actor)
    {
        base.OnUse(actor);

        // Unlike the attacking skills, this one uses no delay and no round lock; the buff is added
        // straight after opening.
        if (!target.isOpened)
        {
            // 趁其不备  会自动开门
            Story.curStory.room.OpenCell(target, checkTransport: true);
            CommonUtil.PlayOpenCellEffect(target.position);
        }

        // The monster is looked up after opening; a cell that still has no monster gets no buff.
        Monstor monstor = Story.curStory.room.GetMonstor(target.idx);
        if (monstor != null)
        {
            // 添加buff
            monstor.AddBuff(config.param[0]);
        }
    }

}
