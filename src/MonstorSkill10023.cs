/*
 * Makes the host report 1 for eRealDamage, leaving every other attribute change type to the base
 * implementation.
 */
using UnityEngine;

public class MonstorSkill10023 : MonstorSkill
{
    public MonstorSkill10023(int id) : base(id)
    {
    }

    public override void Init()
    {
        base.Init();
    }

    public override int GetAttributeChangeValue(ActorAttributeChangeType changeType)
    {
        if (changeType == ActorAttributeChangeType.eRealDamage)
        {
            return 1;
        }

        return base.GetAttributeChangeValue(changeType);
    }
}
