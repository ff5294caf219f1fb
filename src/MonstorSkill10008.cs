/*
 * Monster skill that adds config.param[0] to its monster's bloodValue at each round end, unless
 * the monster is disabled.
 */
using UnityEngine;

public class MonstorSkill10008 : MonstorSkill
{
    public MonstorSkill10008(int id)
        : base(id)
    {

    }

    public override void Init()
    {
        base.Init();

    }
    public override void OnRoundEnd()
    {
        base.OnRoundEnd();
        if (monstor.IsDisabled)
        {
            return;
        }
         monstor.bloodValue +=config.param[0];
    }
}
