/*
 * Makes the host report 1 for eDBuffRefuse and refuse any buff whose id appears in config.param,
 * on top of whatever the base class already refuses.
 */
using UnityEngine;

public class MonstorSkill10021 : MonstorSkill
{
    public MonstorSkill10021(int id) : base(id)
    {
    }

    public override void Init()
    {
        base.Init();
    }

    public override int GetAttributeChangeValue(ActorAttributeChangeType changeType)
    {
        if (changeType == ActorAttributeChangeType.eDBuffRefuse)
        {
            return 1;
        }

        return base.GetAttributeChangeValue(changeType);
    }

    public override bool IsRefuseCustomBuff(int buffId)
    {
        if (base.IsRefuseCustomBuff(buffId))
        {
            return true;
        }

        // Every entry of config.param is read as a buff id, so an empty array adds no extra
        // refusals.
        foreach (var b in config.param)
        {
            if (b == buffId)
            {
                return true;
            }
        }

        return false;
    }
}
