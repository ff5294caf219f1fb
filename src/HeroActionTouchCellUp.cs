/*
 * Handles releasing a touch on a cell. A plain click becomes HeroActionClickCell and a selected
 * skill is fired; otherwise an active drag from HeroActionTouchCellDrag is resolved against
 * room.DragDstIdx, which HeroActionTouchCellEnter keeps updated. The dragged item goes to a hero
 * skill slot or an empty opened cell. The key prop can instead drop onto a box or door, which then
 * gets used. Any other drop cancels, and every exit from the drag branch clears isDraging and
 * room.DragSkill.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HeroActionTouchCellUp : ActionBase {
    private Vector2Int idx;

    private bool _isClick;

    public HeroActionTouchCellUp(Vector2Int cellIdx,bool isClick = false)
    {
        idx = cellIdx;
        _isClick = isClick;
    }

    public override ActionResult Perform()
    {

        if (_isClick) {
            return new ActionResult(new HeroActionClickCell(idx));
        }


        Room room = Story.curStory.room;
        Hero hero = Story.curStory.hero;
        Skill skill = hero.SelectedSkill;
        if (skill != null)
        {
            return new ActionResult(new HeroActionUseSkill(skill));
        }


        if (Story.curStory.room.GetCell(idx).disable)
        {
            return ActionResult.FAILURE;
        }


        if (room.DragSkill != null)
        {

            // The static selection effect and its line are sent back first, whichever way the drop
            // ends.
            if (ViewCell.selectEffect != null) {
                ViewCell.dragingImg = null;
                ViewCell.selectEffect.Back();
                ViewCell.selectEffect = null;
                if (ViewCell.selectEffectLine != null)
                {
                    ViewCell.selectEffectLine.Back();
                    ViewCell.selectEffectLine = null;
                }
            }

            Cell dstCell = room.GetCell(room.DragDstIdx);

            //拖到英雄技能栏时放入技能栏
            if (ViewSkill.DragEnter || Vector2.Distance(ViewCell.UpPos, ViewSkill.ExitPos) < 1f)
            {
                // Only slots below openedSkillSlotNum accept items, and only HeroSkill items fit;
                // otherwise the drop falls through to the cell rules.
                if (ViewSkill.DragEnterIdx < hero.openedSkillSlotNum && room.DragSkill is HeroSkill)
                {
                    hero.SetSkillByIdx(ViewSkill.DragEnterIdx, room.DragSkill);
                    room.SetSkill(idx, null);
                    room.DragSkill.isDraging = false;
                    room.DragSkill = null;
                    AudioManager.PlayEffect("music/UI_slot");
                    return ActionResult.SUCCESS;
                }
            }

            // Moves the skill at idx to the destination and empties idx; holes and cells holding
            // anything are not valid targets.
            if (dstCell.isOpened && dstCell.skill == null && dstCell.monstor == null && !dstCell.IsHoll)
            {
                Skill curSkill = room.GetSkill(idx);
                room.SetSkill(room.DragDstIdx, curSkill);
                room.SetSkill(idx, null);
                room.DragSkill.isDraging = false;
                room.DragSkill = null;
                AudioManager.PlayEffect("music/UI_Props");
                return ActionResult.SUCCESS;
            }

            if (room.DragSkill.id == CommonUtil.KeyPropSKillId && dstCell.isOpened)//通风管
            {
                Skill dstSkill = dstCell.skill;
                if (dstSkill != null)
                {
                    if (dstSkill.id == CommonUtil.BoxPropSkillId)//空指示位置上是食肉花的情况
                    {
                        // The destination skill is aimed at the key's cell and then used.
                        dstSkill.target = room.DragSkill.cell;
                        room.DragSkill.isDraging = false;
                        room.DragSkill = null;
                        return new ActionResult(new HeroActionUseSkill(dstSkill));
                    }

                    if (CommonUtil.IsDoor(dstSkill.id))//空指示位置上是普通房门的情况
                    {
                        dstSkill.target = room.DragSkill.cell;
                        room.DragSkill.isDraging = false;
                        room.DragSkill = null;
                        return new ActionResult(new HeroActionUseSkill(dstSkill));
                    }
                }
            }

            room.DragSkill.isDraging = false;
            room.DragSkill = null;
            AudioManager.PlayEffect("music/UI_PropsDestroy");
        }
        return ActionResult.FAILURE;
    }
}
