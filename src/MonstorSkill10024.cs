/*
 * On death the host drops the skill created from config.param[0]. If its cell holds no skill, the
 * drop lands there at once. If the cell already holds one, the new skill's icon flies to the cell
 * from MinDistanceCellWithOpened and is placed on arrival, and nothing drops when that cell is
 * null.
 */
using UnityEngine;

public class MonstorSkill10024 : MonstorSkill
{
    public MonstorSkill10024(int id) : base(id)
    {

    }

    public override void Init()
    {
        base.Init();
    }

    public override void OnDie(Actor from)
    {
        base.OnDie(from);
        var room = Story.curStory.room;
        if (monstor.cell.skill != null)
        {
            var cell = Story.curStory.room.MinDistanceCellWithOpened(monstor.cell);
            if (cell != null)
            {
                // The skill is created only after a target cell is found, so no instance is made
                // when the drop is abandoned.
                var skill = SkillFactory.Create(config.param[0]);
                EffectFactory.MoveIcon(skill.config.icon, monstor.cell.position, cell.position, 0.3f, delegate
                {
                    Story.curStory.room.SetSkill(cell, skill);
                    App.Instance.pageScene.GetViewCell(cell).PlayDrop(skill);
                    CommonUtil.PlayOpenCellEffect(cell.position);

                });
            }
        }
        else
        {
            var skill = SkillFactory.Create(config.param[0]);
            Story.curStory.room.SetSkill(monstor.cell, skill);
            App.Instance.pageScene.GetViewCell(monstor.cell).PlayDrop(skill);
        }
    }
}
