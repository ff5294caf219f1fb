/*
 * Opens a cell inside a begun round and reacts to what it reveals. A revealed monster is attacked
 * at once on a transport cell; otherwise it may ambush the hero after a second. A revealed
 * XianjinPropSkill prop may likewise act on the hero after a second. The round is ended before
 * returning, so those delayed effects run later under their own round lock.
 */
using UnityEngine;

/// <summary>
/// 开格子并生效其他相应逻辑
/// </summary>
public class HeroActionOpenCell : ActionBase
{
    private Cell _cell;

    public HeroActionOpenCell(Cell cell)
    {
        _cell = cell;
    }

    public override ActionResult Perform()
    {
        if (this._cell.disable)
        {
            return ActionResult.FAILURE;
        }

        ActionResult result = null;

        Story.curStory.RoundBegin();
        // Read before OpenCell runs, so the branches below use the value from before opening.
        bool isTransport = _cell.isTransport;

        //播放开格子特效
        CommonUtil.PlayOpenCellEffect(_cell.position, true);

        Story.curStory.room.OpenCell(_cell, true, true);
        Monstor monstor = Story.curStory.room.GetMonstor(_cell.idx);
        Skill skill = Story.curStory.room.GetSkill(_cell.idx);
        if (monstor != null)
        {
            if (isTransport)
            {
                result = new ActionResult(new HeroActionAttackMonstor(monstor, true));
            }
            else
            {
                AudioManager.PlayEffect("music/UI_MonsterAppeared");

                // The monster ambushes 1 s later unless it is disabled or the hero uses up an ambush
                // guard; a disabled monster leaves the guard unused.
                if (!monstor.IsDisabled && !Story.curStory.hero.TryConsumeTuxi())
                {
                    Story.curStory.LockRound();
                    TimerUtil.SetTimeOut(1.0f, delegate (float dt) {
                        Story.curStory.UnLockRound();
                        Story.curStory.SetNextAction(new MonstorActionAttackHero(monstor, true));
                    });
                }
            }



            CommonUtil.ShowFirstGuid(monstor);


        }
        else if (skill != null)
        {
            // The guard is consumed only when the cell is not a transport and the prop matches,
            // because && stops before TryConsumeTuxi otherwise.
            if (!isTransport && skill.id == CommonUtil.XianjinPropSkill && !Story.curStory.hero.TryConsumeTuxi())
            {
                Story.curStory.LockRound();
                TimerUtil.SetTimeOut(1.0f, delegate (float dt) {

                    skill.OnUse(Story.curStory.hero);

                    Story.curStory.UnLockRound();
                });
            }
            else
            {
                AudioManager.PlayEffect("music/UI_Props");
            }

            CommonUtil.ShowFirstGuid(skill);

        }


        if (result == null)
        {
            // Opening without an alternative costs one step.
            result = new ActionResult(1);
        }
        Story.curStory.RoundEnd(true);

        return result;
    }
}
