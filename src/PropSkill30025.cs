/*
 * An active prop whose OnUse does nothing, not even calling base.OnUse.
 */
using UnityEngine;

/// <summary>
/// 双向传送门卷轴
/// </summary>
public class PropSkill30025 : PropSkill
{
    public PropSkill30025(int id) : base(id)
    {
        isActive = true;
    }
    public override void Init()
    {
        base.Init();
    }

    public override void OnUse(Actor actor)
    {
    }
}
