/*
 * A shield prop that, once used, grants temporary defence config.param[1] for config.param[0]
 * rounds and starts its cooldown. While rounds remain, GetAttributeChangeValue reports the shield
 * as eTempDefence and OnAttributeConsume draws incoming temporary-defence consumption from it.
 * OnRoundEnd counts rounds down, skipping the round of use, and OnCD replays the cooldown
 * animation in reverse when cd reaches zero.
 */
using UnityEngine;

/// <summary>
/// 盾牌
/// </summary>
public class PropSkill30011 : PropSkill
{
    /// <summary>
    /// Set by OnUse so the next OnRoundEnd is skipped and the round of use does not count toward
    /// useful_round.
    /// </summary>
    bool curRoundOnUse;
    int useful_round;
    int defenceVal;
    public PropSkill30011(int id) : base(id)
    {
        isActive = true;
    }
    public override void Init()
    {
        base.Init();
        defenceVal = 0;
        useful_round = 0;
        curRoundOnUse = false;
    }

    public override void OnUse(Actor actor)
    {
        base.OnUse(actor);
        curRoundOnUse = true;
        defenceVal = config.param[1];
        useful_round = config.param[0];
        cd = config.cd;
        OnCDAnimator();
        App.Instance.pageGame.OnAttributeChange(PlayerAttributeType.eDefence, position);
    }

    /// <summary>
    /// cd动画启动方式
    /// </summary>
    /// <param name="isReverse">是否从CD开始工作</param>
    public void OnCDAnimator(bool isReverse = false, VoidCallFunc voidCallFunc = null)
    {
        EffectBase eft = EffectFactory.Create("Effect/DunpaiCdAnim");
        eft.position = position;
        eft.Play(true);

        SpriteAnimator animator = eft.transform.GetChild(0).GetComponent<SpriteAnimator>();
        animator.Reset(isReverse);
        animator.Play();
        // The cell's content canvas is scaled to zero while the animation plays and restored when
        // it finishes, so the animation shows in its place.
        Transform canvasTransform = App.Instance.pageScene.GetViewCell(cell).contentCanvas.transform;
        canvasTransform.localScale = Vector3.zero;
        animator.FinishEvent = () =>
        {
            eft.Back();
            canvasTransform.localScale = Vector3.one;
            if (voidCallFunc != null)
            {
                voidCallFunc();
            }
        };

    }

    public override void OnCD(int cdOffset = 1)
    {
        if (cd > 0)
        {
            base.OnCD(cdOffset);
            // Only a tick that brings cd from a positive value to exactly zero plays the reverse
            // animation followed by the reback effect.
            if (cd == 0)
            {
                OnCDAnimator(true, PlayCdEffect);
            }
        }
    }
    void PlayCdEffect()
    {
        EffectBase effect = EffectFactory.Create("Effect/prefabe/FX_UI_SkillReback");
        effect.position = position;
        effect.Play(true);
    }

    public override void OnRoundEnd()
    {
        if (curRoundOnUse)
        {
            // This early return also skips base.OnRoundEnd for that round.
            curRoundOnUse = false;
            return;
        }
        base.OnRoundEnd();
        if(useful_round > 0)
        {
            useful_round--;
        }
    }

    public override int GetAttributeChangeValue(ActorAttributeChangeType changeType)
    {
        if(useful_round <= 0)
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
            // Absorbs as much as the shield holds: val 5 against defenceVal 3 leaves val 2 and
            // shield 0; val 2 against 3 leaves val 0 and shield 1.
            if (val >= defenceVal)
            {
                val = val - defenceVal;
                defenceVal = 0;
            }
            else
            {
                defenceVal -= val;
                val = 0;
            }
        }
        else
        {
            base.OnAttributeConsume(changeType, ref val);
        }
    }
}
