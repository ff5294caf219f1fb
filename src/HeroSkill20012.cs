/*
 * Passive skill that cancels a positive eTuxiRefuse amount by setting val to 0, then restarts its
 * cooldown and animation. While it is on cooldown the amount passes through unchanged, and other
 * attribute types go to the base.
 */
using UnityEngine;
using DG.Tweening;

public class HeroSkill20012 : HeroSkill
{
    public HeroSkill20012(int id)
        : base(id)
    {

    }

    public override void Init()
    {
        base.Init();

    }

    public override void OnAttributeConsume(ActorAttributeChangeType changeType, ref int val)
    {
        if (changeType == ActorAttributeChangeType.eTuxiRefuse)
        {
            if (cd > 0)
            {
                return;
            }
            if (val > 0)
            {
                val = 0;
                cd = config.cd;
                OnCDAnimator( false);
            }
        }
        else
        {
            base.OnAttributeConsume(changeType, ref val);
        }
    }

}
