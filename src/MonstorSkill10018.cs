/*
 * When the host dies and its attackTempOnceType was ePhysical, the killer receives buff
 * config.param[0] and a custom effect plays on the host's cell.
 */
using UnityEngine;

public class MonstorSkill10018 : MonstorSkill
{
    public MonstorSkill10018(int id) : base(id)
    {

    }

    public override void Init()
    {
        base.Init();
    }

    public override void OnDie(Actor from)
    {
        base.OnDie(from);
        if (monstor.attackTempOnceType == AttackType.ePhysical)
        {
            //怪物近战攻击才会中毒
            from.AddBuff(config.param[0]);

            OnCustomEffect(0, monstor.cell.position);
        }
    }
}
