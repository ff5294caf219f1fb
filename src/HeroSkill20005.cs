/*
 * Passive skill that reports config.param[0] as its eAvoidRate change value and defers every other
 * attribute type to the base class.
 */
using UnityEngine;

public class HeroSkill20005 : HeroSkill
{
    public HeroSkill20005(int id)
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
