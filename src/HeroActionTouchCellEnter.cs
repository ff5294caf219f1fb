using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HeroActionTouchCellEnter : ActionBase
{
    private Vector2Int idx;

    public HeroActionTouchCellEnter(Vector2Int cellIdx)
    {
        idx = cellIdx;
    }

    /// <summary>
    /// Sliding onto a cell retargets the selected skill, except onto the skill's own cell, or
    /// otherwise records the drag destination.
    /// </summary>
    public override ActionResult Perform()
    {
        if (Story.curStory.hero.SelectedSkill != null)
        {
            Cell cell = Story.curStory.room.GetCell(idx);
            if (cell != Story.curStory.hero.SelectedSkill.cell)
            {
                Story.curStory.hero.SelectedSkill.target = cell;
                AudioManager.PlayEffect("music/UI_Props");
            }
            return ActionResult.SUCCESS;
        }
        // Read by HeroActionTouchCellUp as the drop cell.
        Story.curStory.room.DragDstIdx = idx;
        return ActionResult.SUCCESS;
    }
}
