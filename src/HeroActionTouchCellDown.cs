/*
 * Pressing on a cell while a skill is selected makes that cell the skill's target. The skill's own
 * cell is ignored but still reports success; with no selection the press fails.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HeroActionTouchCellDown : ActionBase
{

    private Vector2Int idx;

    public HeroActionTouchCellDown(Vector2Int cellIdx)
    {
        idx = cellIdx;
    }

    public override ActionResult Perform()
    {
        if (Story.curStory.hero.SelectedSkill != null)
        {
            Cell cell = Story.curStory.room.GetCell(idx);
            if (cell != Story.curStory.hero.SelectedSkill.cell)
            {
                AudioManager.PlayEffect("music/UI_Props");
                Story.curStory.hero.SelectedSkill.target = cell;
            }
            return ActionResult.SUCCESS;
        }
        return ActionResult.FAILURE;
    }
}
