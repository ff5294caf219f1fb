/*
 * Active skill that, when used, restarts its cooldown and heals the hero by config.param[0]
 * through AddBlood at the skill's cell.
 */
using UnityEngine;

public class HeroSkill20003 : HeroSkill
{
    public HeroSkill20003(int id)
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
        base.OnUse(actor);
        cd = config.cd;
        Story.curStory.hero.AddBlood(config.param[0], cell);
    }
}
