/*
 * Targeted skill that has the hero start a physical attack of config.param[0] on the monster of
 * the target cell, opening the cell first when it is closed. CanUse requires a closed cell to be
 * openable and an opened cell to hold a monster.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class HeroSkill20017 : HeroSkill
{
    public HeroSkill20017(int id)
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
        // The monster is looked up before the cell is opened.
        Monstor monstor = Story.curStory.room.GetMonstor(target.idx);
        // The delay is 0.5 seconds for a closed non-transport cell and 0 otherwise.
        float OpenTime = 0;
        if (!target.isOpened)
        {
            if (!target.isTransport)
            {
                OpenTime = 0.5f;
            }
            Story.curStory.room.OpenCell(target, checkTransport: true);
            CommonUtil.PlayOpenCellEffect(target.position);
        }

        if (monstor != null)
        {
            Story.curStory.LockRound();

            TimerUtil.SetTimeOut(OpenTime, delegate (float dt)
            {
                // Runs after the delay and releases the lock taken above; the third argument is
                // true here, while the magic attack skills pass false.
                Story.curStory.hero.PhysicalAttackBegin(monstor, config.param[0], true);
                Story.curStory.UnLockRound();

            });      

        }
    }

}
