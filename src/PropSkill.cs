/*
 * Base class for item skills placed on room cells: each starts draggable, inactive and without a
 * target, and takes its step cost from config.step in Init. A successful Use charges that cost
 * through StepSub and, when refreshCd is positive, puts the hero's skills on cooldown. OnUse plays
 * the use effect, and the target effect too when needTarget is set. Move lifts the skill off one
 * cell, animates its icon, and sets it on the destination only when the icon arrives.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PropSkill : Skill
{
    public PropSkill(int id) : base(id)
    {
        _canDrag = true;
        isActive = false;
        needTarget = false;
        cannotDisableByMonstor = false;
        skillType = SkillType.eProps;
    }

    protected bool _canDrag;
    /// <summary>
    /// Reads cell on each access, so it follows the skill as SetSkill moves it and relies on cell
    /// being set.
    /// </summary>
    public Vector3 position { get { return cell.position; } }
    public bool canDrag { get { return _canDrag; } }

    public override void Init()
    {
        base.Init();
        _cost = config.step;
    }

    public override bool CanUse(Actor actor)
    {
        var ret = base.CanUse(actor);
        if (!ret)
        {
            //如果不能用就取消选择
            Story.curStory.hero.SelectedSkill = null;
        }
        return ret;
    }

    public override void OnUse(Actor actor)
    {
        base.OnUse(actor);
        OnUseEffect();
        if (needTarget)
        {
            OnTargetEffect();
        }
    }

    public virtual EffectBase OnUseEffect()
    {
        if (config.UseEffects.Length > 0)
        {
            var eft = EffectFactory.Create(config.UseEffects);
            eft.position = position;
            eft.Play();
            return eft;
        }
        return null;
    }

    public virtual EffectBase OnTargetEffect()
    {
        // Both an effect path and a target are needed; otherwise null is returned and nothing
        // plays.
        if (config.TargetEffect.Length > 0 && target != null)
        {
            var eft = EffectFactory.Create(config.TargetEffect);
            eft.position = target.position;
            eft.Play();
            return eft;
        }
        return null;
    }

    public override bool Use(Actor actor = null)
    {
        var ret = base.Use(actor);
        if (ret)
        {
            // Steps are spent only when base.Use succeeds, so a rejected use costs nothing.
            Story.curStory.StepSub = cost;
            if (config.refreshCd > 0)
            {
                Story.curStory.hero.OnCd(config.refreshCd);
            }
        }
        return ret;
    }

    public override void OnCD(int cdOffset = 1)
    {
        // Skills with no cooldown left are skipped, so the recharge effect plays only on the call
        // that brings cd down to zero.
        if (cd > 0)
        {
            base.OnCD(cdOffset);
            if (cd == 0)
            {
                var eft = EffectFactory.Create("Effect/prefabe/FX_UI_SkillReback");
                eft.position = position;
                eft.Play();
            }
        }
    }

    /// <summary>
    /// Both counts are zero here; multi-use props override them.
    /// </summary>
    public virtual int GetLeftUseCnt()
    {
        return 0;
    }

    public virtual int GetMaxUseCnt()
    {
        return 0;
    }


    public RawImage Move(Cell from, Cell to, float dt, VoidCallFunc onComplete = null)
    {
        // The source cell is cleared before the tween, so while the icon moves the skill sits on
        // neither cell.
        Story.curStory.room.SetSkill(from, null);
        return EffectFactory.MoveIcon(config.icon, from.position, to.position, dt, () =>
        {
            Story.curStory.room.SetSkill(to, this);
            if (onComplete != null) onComplete();
        });
    }
}
