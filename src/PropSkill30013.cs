/*
 * A prop that adds no behaviour of its own to PropSkill.
 */
using UnityEngine;

/// <summary>
/// 神秘盒子
/// </summary>
public class PropSkill30013 : PropSkill
{
    public PropSkill30013(int id) : base(id)
    {
    }
    public override void Init()
    {
        base.Init();
    }
}
