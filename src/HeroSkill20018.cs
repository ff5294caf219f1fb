/*
 * Passive skill that reports config.param[0] as its eAttackMax change value and leaves other
 * attribute types to the base class.
 */
using UnityEngine;

public class HeroSkill20018 : HeroSkill
{
    public HeroSkill20018(int id)
        : base(id)
    {

    }

    public override void Init()
    {
        base.Init();

    }

    public override int GetAttributeChangeValue(ActorAttributeChangeType changeType)
    {
        if (changeType == ActorAttributeChangeType.eAttackMax)
        {
            return config.param[0];
        }
        return base.GetAttributeChangeValue(changeType);
    }
}
