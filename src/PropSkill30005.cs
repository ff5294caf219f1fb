/*
 * A passive prop that reports config.param[0] for eMagicAttack and leaves every other attribute
 * change type to the base class.
 */
using UnityEngine;

//增加魔法伤害
public class PropSkill30005 : PropSkill
{
    public PropSkill30005(int id) : base(id)
    {

    }

    public override void Init()
    {
        base.Init();
    }

    public override int GetAttributeChangeValue(ActorAttributeChangeType changeType)
    {
        if (changeType == ActorAttributeChangeType.eMagicAttack)
        {
            return config.param[0];
        }

        return base.GetAttributeChangeValue(changeType);
    }
}
