/*
 * Active skill that passes config.param[0] to the hero's OnCd before the base OnUse runs, so this
 * skill's own cooldown is set after that call.
 */
using UnityEngine;
using DG.Tweening;

public class HeroSkill20014 : HeroSkill
{
    public HeroSkill20014(int id)
        : base(id)
    {
        isActive = true;
    }

    public override void Init()
    {
        base.Init();
    }

    public override void OnUse(Actor actor)
    {
        Story.curStory.hero.OnCd(config.param[0]);

        base.OnUse(actor);
    }

}
