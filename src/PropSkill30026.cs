/*
 * A prop that, when used, sets the story's StepAdd to config.param[0], tells the game page about
 * the step change, and removes itself from its cell.
 */
using UnityEngine;

/// <summary>
/// 传送门
/// </summary>
public class PropSkill30026 : PropSkill
{
    public PropSkill30026(int id) : base(id)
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
        Story.curStory.StepAdd = config.param[0];
        App.Instance.pageGame.OnStepAdd(cell);
        SkillFactory.BackToCache(this);
        Story.curStory.room.SetSkill(cell, null);
    }
}
