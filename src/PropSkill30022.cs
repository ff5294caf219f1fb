/*
 * A prop that opens a box, consuming either the skill on its target or the skill from another cell
 * holding CommonUtil.KeyPropSKillId. CanUse rejects reuse while isUsing is set and, with no
 * target, needs at least one opened, non-disabled such cell. OnUse consumes the target's skill
 * directly, or flies the first usable cell's icon to this cell with the round locked; OpenBox then
 * replaces this prop with a random drop.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// 神秘盒子的钥匙
/// </summary>
public class PropSkill30022 : PropSkill
{
    public PropSkill30022(int id) : base(id)
    {
        isActive = true;
        _canDrag = false;
    }
    public override bool CanUse(Actor actor)
    {
        if (!base.CanUse(actor))
        {
            return false;
        }
        if (isUsing)
        {
            return false;
        }
        if (target != null)
        {
            return true;
        }
        List<Cell> cells = Story.curStory.room.GetOpenedSkillCells(CommonUtil.KeyPropSKillId);
        // An empty list and a list of only disabled cells give different failure tips.
        if (cells.Count == 0)
        {
            AudioManager.PlayEffect("music/UI_lockFailure");
            CommonUtil.ShowFlyTips(LanguageConfig.Language(70037));
            return false;
        }
        foreach (var item in cells)
        {
            if (!item.disable)
            {
                return true;
            }
        }
        AudioManager.PlayEffect("music/UI_lockFailure");
        CommonUtil.ShowFlyTips(LanguageConfig.Language(70038));
        return false;
    }
    public override EffectBase OnUseEffect()
    {
        return null;
    }
    public override void OnUse(Actor actor)
    {
        base.OnUse(actor);
        // Set before any animation so a second CanUse during the icon flight returns false.
        isUsing = true;

        if (target != null)
        {
            SkillFactory.BackToCache(target.skill);
            Story.curStory.room.SetSkill(target, null);
            OpenBox();
            target = null;
        }
        else
        {
            List<Cell> cells = Story.curStory.room.GetOpenedSkillCells(CommonUtil.KeyPropSKillId);
            foreach (var item in cells)
            {
                if (!item.disable)
                {
                    Skill skill = Story.curStory.room.GetSkill(item.idx);
                    SkillFactory.BackToCache(skill);
                    Story.curStory.room.SetSkill(item, null);
                    UnityEngine.UI.RawImage tempImg = EffectFactory.CreateIcon(skill.config.icon);
                    tempImg.transform.position = item.position;
                    Story.curStory.LockRound();
                    tempImg.transform.DOMove(cell.position, 0.5f, false).onComplete = () =>
                    {
                        EffectFactory.BackIcon(tempImg);
                        Story.curStory.UnLockRound();
                        OpenBox();
                    };
                    // Only the first usable cell is consumed, and OpenBox runs once, after the
                    // icon arrives.
                    break;
                }
            }
        }
    }

    void OpenBox()
    {
        // This local holds the hero's config and hides the skill's own config, so the skill table
        // is reached through this.config below.
        HeroConfigRow config = Story.curStory.hero.config;
        Skill skill = null;
        if (CommonUtil.IsRandomHit(this.config.param[0]))
        {
            skill = SkillFactory.Create(this.config.param[1]);
        }
        else if (CommonUtil.IsRandomHit(this.config.param[2]) || config.boxDropFirst.Length == 0)
        {
            // Random.Range with ints excludes its upper bound, so an index from 3 to Length - 1 is
            // picked; with six params that is 3, 4 or 5.
            skill = SkillFactory.Create(this.config.param[UnityEngine.Random.Range(3, this.config.param.Length)]);
        }
        else
        {
            List<int> skillIDs = new List<int>(config.boxDropFirst);
            // Walking from the end keeps the remaining indices valid while IDs the hero already
            // owns are dropped; if all are owned, no skill drops.
            for (int i = skillIDs.Count - 1; i >= 0; i--)
            {
                if (Story.curStory.hero.GetSkill(skillIDs[i]) != null)
                {
                    skillIDs.RemoveAt(i);
                }
            }
            if (skillIDs.Count > 0)
            {
                skill = SkillFactory.Create(skillIDs[UnityEngine.Random.Range(0, skillIDs.Count)]);
            }
        }
        if (skill != null)
        {
            Story.curStory.room.SetSkill(cell, skill);
            App.Instance.pageScene.GetViewCell(cell).PlayDrop(skill);
        }
        else
        {
            // With no drop the used key still leaves its cell.
            Story.curStory.room.SetSkill(cell, null);
        }
        SkillFactory.BackToCache(this);
        OnCustomEffect(0, cell.position);
    }

}
