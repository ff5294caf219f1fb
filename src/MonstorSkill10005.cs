/*
 * Monster skill that reports config.param[0] as its eMagicDamageStatic change value and leaves
 * other attribute types to the base class.
 */
using UnityEngine;

public class MonstorSkill10005 : MonstorSkill
{
    public MonstorSkill10005(int id)
        : base(id)
    {

    }

    public override void Init()
    {
        base.Init();

    }

    public override int GetAttributeChangeValue(ActorAttributeChangeType changeType)
    {
        if (changeType == ActorAttributeChangeType.eMagicDamageStatic)
        {
            return config.param[0];
        }
        return base.GetAttributeChangeValue(changeType);
    }
}
