/*
 * Long-pressing a cell either marks an unopened cell with a tag or shows information about an item
 * or monster. Nothing happens while a skill is selected.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroActionLongTouchCellDown : ActionBase
{

    private Vector2Int idx;

    public HeroActionLongTouchCellDown(Vector2Int cellIdx)
    {
        idx = cellIdx;
    }

    public override ActionResult Perform()
    {
        Room room = Story.curStory.room;
        if (Story.curStory.hero.SelectedSkill != null)
        {
            return ActionResult.FAILURE;
        }

        Cell cell = room.GetCell(idx);
        if (!cell.isOpened && !cell.isTransport)
        {
            if (cell.canOpen)
            {

                // Tagging is one-way here: an already tagged cell just succeeds, and only a tap in
                // HeroActionClickCell removes a tag.
                if (!cell.tag)
                {
                    EffectBase eff = EffectFactory.Create("Effect/tag");
                    eff.position = cell.position;
                    eff.Play(true);
                    // The round stays locked until the tag effect finishes, and the tag flag is
                    // set only at that moment.
                    Story.curStory.LockRound();
                    eff.onComplete = delegate ()
                    {
                        Story.curStory.UnLockRound();
                        cell.tag = true;
                    };
                }
                return ActionResult.SUCCESS;
            }
            else
            {
                return ActionResult.FAILURE;
            }
        }

        // Reached for opened cells and for unopened transport cells; the skill is checked before
        // the monster.
        Skill skill = room.GetSkill(idx);
        if (skill != null)
        {
            App.Instance.pageSkillInfo.Show(skill);
            return ActionResult.SUCCESS;
        }

        Monstor monstor = room.GetMonstor(idx);
        if (monstor != null)
        {
            App.Instance.pageMonstorInfo.Show(monstor);
            return ActionResult.SUCCESS;
        }
        return ActionResult.FAILURE;
    }
}
