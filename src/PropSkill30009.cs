/*
 * A door prop: using it finds the door cell and, if that cell is neither opened nor isTransport,
 * makes it openable and transportable. It plays an effect on the door cell, grants param[0] steps
 * through StepAdd and removes itself from the room.
 */
using UnityEngine;

//开启门
public class PropSkill30009 : PropSkill
{
    public PropSkill30009(int id) : base(id)
    {
        isActive = true;
    }

    public override void Init()
    {
        base.Init();
    }

    public override void OnUse(Actor actor)
    {
        base.OnUse(actor);
        var cell = Story.curStory.room.FindDoorCell();
        if (cell != null)
        {
            if (!cell.isOpened && !cell.isTransport)
            {
                cell.canOpen = true;
                cell.isTransport = true;
            }
            OnCustomEffect(0, cell.position);
        }

        // Steps are granted even when no door cell is found.
        Story.curStory.StepAdd = config.param[0];
        App.Instance.pageGame.OnStepAdd(this.cell);
        Story.curStory.room.SetSkill(this.cell, null);
        SkillFactory.BackToCache(this);
    }
}
