/*
 * Passive skill that acts on a kill when off cooldown and given a non-null victim. It calls
 * AddBloodTop on the hero with config.param[0] at the killed monster's cell, then restarts its
 * cooldown and animation.
 */
using UnityEngine;

public class HeroSkill20019 : HeroSkill
{
    public HeroSkill20019(int id)
        : base(id)
    {

    }

    public override void Init()
    {
        base.Init();

    }

    public override void OnKill(Actor to)
    {
        base.OnKill(to);

        if (cd > 0)
        {
            return;
        }

        if (to == null)
        {
            return;
        }
        Monstor killedMonstor = to as Monstor;
        Story.curStory.hero.AddBloodTop(config.param[0], killedMonstor.cell);
        cd = config.cd;
        OnCDAnimator( false);

    }
}
