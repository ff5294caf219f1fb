/*
 * After an attack with isTuxi set, the host sets the story's StepSub to config.param[0].
 */
using UnityEngine;

public class MonstorSkill10013 : MonstorSkill
{
    public MonstorSkill10013(int id) : base(id)
    {
    }

    public override void Init()
    {
        base.Init();
    }

    public override void OnAttackToEnd(Actor attackTo)
    {
        base.OnAttackToEnd(attackTo);

        if (monstor.isTuxi)
        {
            //减少步数
            Story.curStory.StepSub = config.param[0];
        }
    }
}
