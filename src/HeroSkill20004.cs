/*
 * Active skill that grants temporary defence. OnUse stores config.param[0] as defenceVal, to last
 * config.param[1] rounds, and notifies the page of a defence change. While rounds remain,
 * eTempDefence reports defenceVal and incoming consumption is absorbed from it; other attribute
 * types go to the base.
 */
using UnityEngine;

public class HeroSkill20004 : HeroSkill
{
    //有效回合
    int useful_round = 0;
    //防御
    int defenceVal = 0;


    public HeroSkill20004(int id)
        : base(id)
    {
        isActive = true;
    }

    public override void Init()
    {
        base.Init();
        // Both values are reset on Init, so a fresh start carries no leftover shield.
        useful_round = 0;
        defenceVal = 0;
    }

    public override void OnUse(Actor actor)
    {
        base.OnUse(actor);

        defenceVal = config.param[0];
        useful_round = config.param[1];

        cd = config.cd;

        App.Instance.pageGame.OnAttributeChange(PlayerAttributeType.eDefence, position);
    }


    public override void OnRoundEnd()
    {
        if (curRoundOnUse)
        {
            curRoundOnUse = false;
            return;
        }
        base.OnRoundEnd();
        // The round of use is skipped by the curRoundOnUse check, so the count falls from the next
        // round end on; with param[1] = 2 the shield expires at the second later round end.
        if (useful_round > 0)
        {
            useful_round--;
        }
    }

    public override int GetAttributeChangeValue(ActorAttributeChangeType changeType)
    {
        if (useful_round <= 0)
        {
            return base.GetAttributeChangeValue(changeType);
        }
        if (changeType == ActorAttributeChangeType.eTempDefence)
        {
            return defenceVal;
        }
        return base.GetAttributeChangeValue(changeType);
    }

    public override void OnAttributeConsume(ActorAttributeChangeType changeType, ref int val)
    {
        if (useful_round <= 0)
        {
            base.OnAttributeConsume(changeType, ref val);
            return;
        }

        if (changeType == ActorAttributeChangeType.eTempDefence)
        {
            // Example: defenceVal 5 and val 8 leave val 3 and defenceVal 0; val 3 instead leaves
            // val 0 and defenceVal 2.
            if (val >= defenceVal)
            {
                val = val - defenceVal;
                defenceVal = 0;
            }
            else
            {
                defenceVal = defenceVal - val;
                val = 0;

            }
        }
        else
        {
            base.OnAttributeConsume(changeType, ref val);
        }
    }
}
