/*
 * Base for skills the hero owns. It sets hero-skill defaults and finds where a skill is drawn: its
 * board cell if it has one, otherwise its slot on the game page. It also adds hero bookkeeping to
 * the shared Skill lifecycle. A successful Use charges cost to the story's StepSub and may call
 * the hero's OnCd. OnUse then restarts cd, marks the round, plays the use and target effects and
 * starts the cooldown animation. curRoundOnUse makes the first OnRoundEnd after a use skip the
 * base handling, and OnCD plays the animation in reverse once cd reaches zero.
 */
using Data;
using UnityEngine;

public class HeroSkill : Skill
{
    /// <summary>
    /// Set by OnUse and cleared by the next OnRoundEnd, which then returns before base.OnRoundEnd;
    /// subclasses that override OnRoundEnd repeat this check.
    /// </summary>
    protected bool curRoundOnUse;

    public HeroSkill(int id)
        : base(id)
    {
        isActive = false;
        needTarget = false;
        cannotDisableByMonstor = false;
        skillType = SkillType.eHero;
    }

    public Vector3 position
    {
        get
        {
            // A skill placed on a board cell uses that cell's position; otherwise the skill is
            // looked up among the host hero's skills and the matching UI slot is used.
            if (cell != null)
            {
                return cell.position;
            }
            else
            {
                var hero = host as Hero;
                var idx = hero.GetSkillIdx(this);
                // A negative index means the host hero does not list this skill; the error is
                // logged and Vector3.zero is returned.
                if (idx < 0)
                {
                    Debug.LogError("Hero GetSkillIdx not found with id = " + id);
                    return Vector3.zero;
                }
                var slot = App.Instance.pageGame.GetSkillSlot(idx);
                return slot.transform.position;
            }
        }
    }

    /// <summary>
    /// Makes the same cell-or-slot choice as position, but returns the transform that OnCDAnimator
    /// hides and restores; returns null when the slot index is not found.
    /// </summary>
    public Transform skillTransform
    {
        get
        {
            if (cell != null)
            {
                return App.Instance.pageScene.GetViewCell(cell).contentCanvas.transform;
            }
            else
            {
                var hero = host as Hero;
                var idx = hero.GetSkillIdx(this);
                if (idx < 0)
                {
                    Debug.LogError("Hero GetSkillIdx not found with id = " + id);
                    return null;
                }
                var slot = App.Instance.pageGame.GetSkillSlot(idx);
                return slot.content.transform;
            }


        }
    }

    public override void Init()
    {
        base.Init();
        cd = 0;
        // _cost starts at config.step; Use later charges cost to the story through StepSub.
        _cost = config.step;
        curRoundOnUse = false;
    }

    public override bool CanUse(Actor actor)
    {
        bool ret = base.CanUse(actor);
        if (!ret)
        {
            // A failed check clears the hero's selected skill, so an unusable skill does not stay
            // selected.
            Story.curStory.hero.SelectedSkill = null;
        }
        return ret;
    }

    public override bool Use(Actor actor = null)
    {
        bool ret = base.Use(actor);
        if (ret)
        {
            // Steps are charged only when base.Use succeeds; a refreshCd above zero is then passed
            // to the hero's OnCd.
            Story.curStory.StepSub = cost;
            if (config.refreshCd > 0)
            {
                Story.curStory.hero.OnCd(config.refreshCd);
            }
        }
        return ret;
    }

    public override void OnUse(Actor actor)
    {
        base.OnUse(actor);
        // Cooldown restarts from config.cd, and curRoundOnUse makes the end of this same round
        // skip base.OnRoundEnd.
        cd = config.cd;
        curRoundOnUse = true;
        OnUseEffect();
        // Target effects play only for skills that set needTarget in their constructor.
        if (needTarget)
        {
            OnTargetEffect();
        }
        OnCDAnimator( false);
    }

    /// <summary>
    /// Plays the cooldown sprite animation at the skill's position and hides the skill transform at
    /// scale zero until the animation finishes. The finish handler returns the effect, restores
    /// scale one and then runs voidCallFunc if one was given. isReverse goes to the animator's
    /// Reset; OnCD passes true when the cooldown ends.
    /// </summary>
    public void OnCDAnimator(bool isReverse = false, VoidCallFunc voidCallFunc = null)
    {
        EffectBase effect = EffectFactory.Create("Effect/SkillCdAnim");
        effect.position = position;
        effect.Play(true);
        // The SpriteAnimator is expected on the effect's first child.
        SpriteAnimator animator = effect.transform.GetChild(0).GetComponent<SpriteAnimator>();
        animator.Reset(isReverse);
        animator.Play();
        skillTransform.localScale = Vector3.zero;
        animator.FinishEvent = delegate
        {
            effect.Back();
            skillTransform.localScale = Vector3.one;
            if (voidCallFunc != null)
            {
                voidCallFunc();
            }
        };
    }

    public virtual EffectBase OnUseEffect()
    {
        // An empty UseEffects string means no effect is played and null is returned.
        if (config.UseEffects.Length > 0)
        {
            //玩家使用技能时特效
            EffectBase effect = EffectFactory.Create(config.UseEffects);//载入/用完暂存
            effect.position = position;
            effect.Play(true);//block类型动作，期间他人不可操作
            return effect;
        }
        return null;
    }


    public virtual EffectBase OnTargetEffect()
    {
        // Needs both a configured TargetEffect and a current target; otherwise nothing plays and
        // null is returned.
        if (config.TargetEffect.Length > 0)
        {
            //玩家使用技能时目标附带特效
            if (target != null)
            {
                EffectBase effect = EffectFactory.Create(config.TargetEffect);
                effect.position = target.position;
                effect.Play(true);//block类型动作，期间他人不可操作
                return effect;
            }
        }
        return null;
    }

    public override void OnRoundEnd()
    {
        // The round in which the skill was used is skipped once, so base.OnRoundEnd runs again
        // from the following round.
        if (curRoundOnUse)
        {
            curRoundOnUse = false;
            return;
        }
        base.OnRoundEnd();
    }

    public override void OnCD(int cdOffset = 1)
    {
        // Only a running cooldown is advanced; if base.OnCD brings cd to exactly 0, the reverse
        // animation plays and PlayCdEffect follows.
        if (cd > 0)
        {
            base.OnCD(cdOffset);
            if (cd == 0)
            {
                OnCDAnimator(true, PlayCdEffect);
            }
        }
    }

    private void PlayCdEffect()
    {
        EffectBase effect = EffectFactory.Create("Effect/prefabe/FX_UI_SkillReback");
        effect.position = position;
        effect.Play(true);
    }
}
