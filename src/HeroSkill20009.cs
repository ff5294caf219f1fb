/*
 * Targeted skill that may open the target cell and then hits its monster with a magic attack of
 * config.param[0]. CanUse accepts closed cells only if they can be opened, and opened cells only
 * if they hold a monster.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class HeroSkill20009 : HeroSkill
{
    public HeroSkill20009(int id)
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
        // The attack waits 0.5 seconds only when a closed non-transport cell is opened, so the
        // door has finished opening first.
        float OpenTime = 0;
        if (!target.isOpened)
        {
            if (!target.isTransport)
            {
                OpenTime = 0.5f;
            }
            // 趁其不备  会自动开门
            Story.curStory.room.OpenCell(target, checkTransport: true);
            CommonUtil.PlayOpenCellEffect(target.position);
        }

        Monstor monstor = Story.curStory.room.GetMonstor(target.idx);
        if (monstor != null)
        {
            // This LockRound pairs with the UnLockRound inside the delayed callback.
            Story.curStory.LockRound();

            //先等到门开完

            TimerUtil.SetTimeOut(OpenTime, delegate (float dt)
            {
                Story.curStory.hero.MagicAttackBegin(monstor, config.param[0], false);
                Story.curStory.UnLockRound();

            });
        }
    }
}
