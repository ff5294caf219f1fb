/*
 * Targeted skill that hits the monster on the target cell with a magic attack of config.param[0],
 * opening the cell first if it is closed.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class HeroSkill20002 : HeroSkill
{
    public HeroSkill20002(int id)
        : base(id)
    {
        needTarget = true;
        isActive = true;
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

        // canOpen is checked before isOpened, so an opened cell must also report canOpen to pass;
        // a closed, openable cell passes at once.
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
        cd = config.cd;

        Room room = Story.curStory.room;
        float OpenTime = 0;
        // Opening a closed non-transport cell adds a 0.5 second wait before the attack; transport
        // cells and cells that are already open are attacked after 0 seconds.
        if (!target.isOpened)
        {
            if (!target.isTransport)
            {
                OpenTime = 0.5f;
            }
            room.OpenCell(target,checkTransport: true);
            CommonUtil.PlayOpenCellEffect(target.position);
        }

        Monstor monstor = room.GetMonstor(target.idx);
        if (monstor != null)
        {
            // The round stays locked until the delayed attack runs, and the callback releases it.
            Story.curStory.LockRound();


            TimerUtil.SetTimeOut(OpenTime, delegate (float dt)
            {
                Story.curStory.hero.MagicAttackBegin(monstor, config.param[0], false);
                Story.curStory.UnLockRound();
            });
        }
    }
}
