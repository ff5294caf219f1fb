/*
 * Targeted skill that opens a closed target cell and adds buff config.param[0] to the monster on
 * it. CanUse rejects closed cells that cannot be opened and opened cells without a monster.
 */
using UnityEngine;

public class HeroSkill20011 : HeroSkill
{
    public HeroSkill20011(int id)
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
        // Opening happens at once, with no delay or round lock, before the monster lookup.
        if (!target.isOpened)
        {
            Story.curStory.room.OpenCell(target, checkTransport: true);
            CommonUtil.PlayOpenCellEffect(target.position);
        }

        Monstor monstor = Story.curStory.room.GetMonstor(target.idx);
        if (monstor != null)
        {
            // 添加buff
            monstor.AddBuff(config.param[0]);
        }
    }

}
