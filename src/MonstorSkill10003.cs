/*
 * Monster skill that adds buff config.param[0] to the actor its host attacked, only once, then
 * disables itself until Init turns it on again.
 */
using UnityEngine;

public class MonstorSkill10003 : MonstorSkill
{
    public MonstorSkill10003(int id)
        : base(id)
    {

    }

    public override void Init()
    {
        base.Init();

    }

    public override void OnAttackToEnd(Actor attackTo)
    {
        base.OnAttackToEnd(attackTo);

        if (!enable || host.IsDead)
        {
            // 怪死亡未移除节点
            return;
        }
        attackTo.AddBuff(config.param[0]);
        enable = false;//使用一次消失
    }
}
