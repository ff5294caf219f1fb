/*
 * Makes the host report 1 for eMustHit, leaving every other attribute change type to the base
 * implementation.
 */
using UnityEngine;

public class MonstorSkill10022 : MonstorSkill
{
    public MonstorSkill10022(int id) : base(id)
    {
    }

    public override void Init()
    {
        base.Init();
    }

    public override int GetAttributeChangeValue(ActorAttributeChangeType changeType)
    {
        if (changeType == ActorAttributeChangeType.eMustHit)
        {
            return 1;
        }

        return base.GetAttributeChangeValue(changeType);
    }
}
