/*
 * While the host monster's cell is opened it reports config.param[0] for eStepStaticCost; other
 * change types, and any type while the cell is unopened, fall through to the base value.
 */
using UnityEngine;

public class MonstorSkill10010 : MonstorSkill
{
    public MonstorSkill10010(int id) : base(id)
    {

    }

    public override void Init()
    {
        base.Init();
    }

    public override int GetAttributeChangeValue(ActorAttributeChangeType changeType)
    {
        if (!monstor.cell.isOpened)
        {
            return base.GetAttributeChangeValue(changeType);
        }

        if (changeType == ActorAttributeChangeType.eStepStaticCost)
        {
            return config.param[0];
        }

        return base.GetAttributeChangeValue(changeType);
    }
}
