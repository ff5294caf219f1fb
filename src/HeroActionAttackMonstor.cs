/*
 * Plays the hero's regular attack on a monster and, if allowed, queues the monster's counterattack
 * once the hit effect finishes. The round stays locked from the start until that effect completes.
 * The cost is the monster's eStepStaticCost attribute (eMax override), raised to at least 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroActionAttackMonstor : ActionBase
{
    private Monstor _monstor;
    private bool _canAttackBack;

    public HeroActionAttackMonstor(Monstor monstor, bool canAttackBack)
    {
        _monstor = monstor;
        _canAttackBack = canAttackBack;
    }

    public override ActionResult Perform()
    {
        Story.curStory.LockRound();

        Story.curStory.hero.RegularAttackBegin(_monstor);
        EffectBase eff = EffectFactory.Create("Effect/prefabe/FX_Com_Attack");
        eff.position = _monstor.cell.position;
        eff.Play(true);

        ViewCell view = App.Instance.pageScene.GetViewCell(_monstor.cell);

        //怪物miss时 过场与hero打中有所不同
        if (_monstor.attackTempOnceIsMiss)
        {
            view.PlayAttackMonstorMiss();
        }
        else
        {
            TimerUtil.SetTimeOut(0.1f, delegate (float dt) {
                view.contentImg.color = Color.red;
            });
        }

        // The work that waits for the animation runs here: the red tint is cleared, the round lock
        // taken at the top is released, and only a monster still alive strikes back.
        eff.onComplete = delegate ()
        {
            view.contentImg.color = Color.white;

            Story.curStory.UnLockRound();
            Story.curStory.hero.RegularAttackEnd(_monstor);

            if (_canAttackBack && _monstor.IsDead == false)
            {
                Story.curStory.SetNextAction(new MonstorActionAttackHero(_monstor));
            }
        };

        int cost = _monstor.CacAttributeValue(ActorAttributeChangeType.eStepStaticCost, ActorAttributeOverrideType.eMax);
        
        // For example an attribute value of 0 yields cost 1, while 3 stays 3.
        return new ActionResult(cost > 1 ? cost : 1);
    }
}
