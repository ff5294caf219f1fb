/*
 * A prop that reports config.param[0] as its defence change and leaves every other attribute
 * change to the base class.
 */
using UnityEngine;

/// <summary>
/// 操作类 降低防御
/// </summary>
public class PropSkill30027 : PropSkill
{
    public PropSkill30027(int id) : base(id)
    {
       
    }
    public override void Init()
    {
        base.Init();
    }
    public override int GetAttributeChangeValue(ActorAttributeChangeType changeType)
    {
        if (changeType == ActorAttributeChangeType.eDefence)
        {
            return config.param[0];
        }
        return base.GetAttributeChangeValue(changeType);
    }
}
