/*
 * A weapon prop that reports config.param[0] for the minimum attack change and config.param[1] for
 * the maximum; every other attribute change falls through to the base class.
 */
using UnityEngine;

/// <summary>
/// 低级战斗之剑
/// </summary>
public class PropSkill30020 : PropSkill
{
    public PropSkill30020(int id) : base(id)
    {
    }
    public override void Init()
    {
        base.Init();
    }
    public override int GetAttributeChangeValue(ActorAttributeChangeType changeType)
    {
        if (changeType == ActorAttributeChangeType.eAttackMin)
        {
            return config.param[0];
        }
        if (changeType == ActorAttributeChangeType.eAttackMax)
        {
            return config.param[1];
        }
        return base.GetAttributeChangeValue(changeType);
    }
}
