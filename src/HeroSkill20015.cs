/*
 * Active skill that arms the next physical attack. OnUse sets canBuff, and when a physical attack
 * begins, custom effect 1 plays at the monster's cell. When that attack ends, canBuff is cleared
 * and buff config.param[0] is added to the attacked actor.
 */
using UnityEngine;

public class HeroSkill20015 : HeroSkill
{
    /// <summary>
    /// Cleared in Init and after one buffed attack, so each use affects at most one attack end.
    /// </summary>
    private bool canBuff = false;
    public HeroSkill20015(int id)
        : base(id)
    {
        isActive = true;
    }

    public override void Init()
    {
        base.Init();
        canBuff = false;
    }

    public override void OnUse(Actor actor)
    {
        base.OnUse(actor);
        canBuff = true;
    }

    public override void OnAttackToBegin(Actor attackTo)
    {
        base.OnAttackToBegin(attackTo);
        if (attackTo.attackTempOnceType == AttackType.ePhysical && canBuff)
        {
            Monstor m = attackTo as Monstor;
            OnCustomEffect(1, m.cell.position);
        }
    }

    public override void OnAttackToEnd(Actor attackTo)
    {
        base.OnAttackToEnd(attackTo);
        if (attackTo.attackTempOnceType == AttackType.ePhysical && canBuff)
        {
            canBuff = false;
            attackTo.AddBuff(config.param[0]);
        }
    }

}
