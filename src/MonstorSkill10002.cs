/*
 * Monster skill that reports config.param[0] as its eAvoidRate change value, with other attribute
 * types left to the base class.
 */
using UnityEngine;

public class MonstorSkill10002 : MonstorSkill
{
    public MonstorSkill10002(int id)
        : base(id)
    {

    }

    public override void Init()
    {
        base.Init();

    }

    public override int GetAttributeChangeValue(ActorAttributeChangeType changeType)
    {
        if (changeType == ActorAttributeChangeType.eAvoidRate)
        {
            return config.param[0];
        }
        return base.GetAttributeChangeValue(changeType);
    }
}
