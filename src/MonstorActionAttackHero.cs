/*
 * Plays one monster attack on the hero, first copying the tuxi flag onto the monster. The round
 * stays locked until the attack animation calls back, and a hiding hero is not found and takes no
 * attack.
 */
using UnityEngine;

public class MonstorActionAttackHero : ActionBase
{
    private Monstor _monstor;

    private bool _tuxi;

    public MonstorActionAttackHero(Monstor monstor, bool tuxi = false)
    {
        _monstor = monstor;
        _tuxi = tuxi;
    }

    public override ActionResult Perform()
    {

        Story.curStory.LockRound();


        if (Story.curStory.hero.IsHiding)
        {
            EffectBase eff = EffectFactory.Create("Effect/MonstorCannotFindHero");
            eff.position = _monstor.cell.position;
            eff.Play(true);
            Story.curStory.UnLockRound();
            return ActionResult.SUCCESS;
        }

        _monstor.isTuxi = _tuxi;
        _monstor.RegularAttackBegin(Story.curStory.hero);

        AudioManager.PlayEffect("music/UI_MonsterAttack");

        ViewCell view = App.Instance.pageScene.GetViewCell(_monstor.cell);
        // The callback is registered before the miss or damage display starts; it ends the attack
        // and releases the round lock taken at the top.
        view.PlayMonstorAttack(delegate ()
        {
            _monstor.RegularAttackEnd(Story.curStory.hero);
            Story.curStory.UnLockRound();
        });
        
        if (_monstor.attackTempOnceIsMiss)
        {
            view.PlayMonstorAttackMiss();
        }
        else
        {
            view.PlayMonstorAttackDamage(_monstor.attackTempOnceDamage);
        }




        return ActionResult.SUCCESS;
    }
}
