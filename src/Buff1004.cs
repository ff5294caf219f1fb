/*
 * Turns the host monster's death into a drop of the skill configured in param[0], either on the
 * monster's own cell or flown to the nearest free opened cell.
 */
using UnityEngine;
public class Buff1004 : Buff
{
    public Buff1004(int buffId) : base(buffId)
    {

    }

    public override void Init()
    {
        base.Init();
        Monstor monstor = host as Monstor;
    }

    public override void OnDie(Actor from)
    {
        base.OnDie(from);
        Monstor monstor = host as Monstor;
        // A cell holds one skill, so an occupied cell sends the drop to the closest opened cell
        // with no content; if no such cell exists, nothing is dropped.
        if (monstor.cell.skill != null)
        {
            Cell cell = Story.curStory.room.MinDistanceCellWithOpened(monstor.cell, Room.CellContentType.eNone);
            if (cell != null)
            {
                Skill skill = SkillFactory.Create(config.param[0]);
                var icon = EffectFactory.MoveIcon(skill.config.icon, monstor.cell.position, cell.position, 0.3f, () =>
                {
                    // The skill is placed only when the 0.3 second flight ends, after MoveIcon has
                    // released its round lock.
                    Story.curStory.room.SetSkill(cell, skill);
                    var viewCell = App.Instance.pageScene.GetViewCell(cell);
                    viewCell.PlayDrop(skill);
                    CommonUtil.PlayOpenCellEffect(cell.position, true);
                });
            }
        }
        else
        {
            Skill skill = SkillFactory.Create(config.param[0]);
            Story.curStory.room.SetSkill(monstor.cell, skill);
            var viewCell = App.Instance.pageScene.GetViewCell(monstor.cell);
            viewCell.PlayDrop(skill);
        }
    }
}
