/*
 * Starts dragging the item on an opened cell by recording it in room.DragSkill, which
 * HeroActionTouchCellUp later reads and clears. Only one drag can be active; a disabled cell, a
 * selected skill, an empty or unopened cell, or a PropSkill with canDrag off all refuse.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HeroActionTouchCellDrag : ActionBase
{

    private Vector2Int idx;

    public HeroActionTouchCellDrag(Vector2Int cellIdx)
    {
        idx = cellIdx;
    }

    public override ActionResult Perform()
    {
        if (Story.curStory.room.GetCell(idx).disable)
        {
            return ActionResult.FAILURE;
        }

        if (Story.curStory.hero.SelectedSkill != null)
        {
            return ActionResult.FAILURE;
        }

        Room room = Story.curStory.room;
        if (room.DragSkill != null)
        {
            return ActionResult.FAILURE;
        }

        Cell cell = room.GetCell(idx);
        if (!cell.isOpened)
        {
            return ActionResult.FAILURE;
        }

        Skill skill = room.GetSkill(idx);
        if (skill == null)
        {
            return ActionResult.FAILURE;
        }

        PropSkill ps = skill as PropSkill;
        // Skills that are not PropSkill have no canDrag flag and are always draggable.
        if (ps != null && ps.canDrag == false)
        {
            return ActionResult.FAILURE;
        }

        skill.isDraging = true;
        room.DragSkill = skill;

        if (App.Instance.pageSkillInfo.IsOpen)
        {
            App.Instance.pageSkillInfo.Close();
        }
        return ActionResult.SUCCESS;
    }
}
