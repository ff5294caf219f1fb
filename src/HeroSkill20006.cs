/*
 * Passive skill that may heal the hero when a physical attack begins, as long as the skill is off
 * cooldown. If the config.param[0] random check hits, the hero gains the attack's
 * attackTempOnceDamage. A custom effect then flies from the monster's cell to the blood icon in
 * 0.4 seconds, and the cooldown restarts with its animation.
 */
using UnityEngine;
using DG.Tweening;

public class HeroSkill20006 : HeroSkill
{
    public HeroSkill20006(int id)
        : base(id)
    {

    }

    public override void Init()
    {
        base.Init();
    }


    public override void OnAttackToBegin(Actor attackTo)
    {
        base.OnAttackToBegin(attackTo);
        if (cd > 0)
        {
            return;
        }
        if (attackTo.attackTempOnceType == AttackType.ePhysical)
        {
            if (CommonUtil.IsRandomHit(config.param[0]))
            {
                Monstor onceAttackedMonstor = attackTo as Monstor;
                Story.curStory.hero.AddBlood(attackTo.attackTempOnceDamage, onceAttackedMonstor.cell);
                EffectBase eft = OnCustomEffect(0, onceAttackedMonstor.cell.position);
                Vector3 end = App.Instance.pageGame.bloodIcon.position;
                eft.transform.DOMove(end, 0.4f).onComplete = delegate
                {
                    eft.Back();
                };
                //触发CD
                cd = config.cd;
                OnCDAnimator(false);
            }
        }
    }
}
