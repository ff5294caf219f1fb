/*
 * On death, sets the story's StepAdd to config.param[0] and has the game page show the step gain
 * at the host's cell.
 */
using UnityEngine;

public class MonstorSkill10027 : MonstorSkill
{
    public MonstorSkill10027(int id) : base(id)
    {

    }

    public override void Init()
    {
        base.Init();
    }

    public override void OnDie(Actor from)
    {
        base.OnDie(from);
        Story.curStory.StepAdd = config.param[0];
        App.Instance.pageGame.OnStepAdd(monstor.cell);
    }
}
