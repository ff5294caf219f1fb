/*
 * A scroll that turns its own cell into a new skill built from config.param[0] once another skill
 * is consumed. CanUse blocks reuse while isUsing is set and, with no target, needs an opened,
 * non-disabled cell holding skill 30013. OnUse either consumes the target's skill at once or flies
 * the icon of the first non-disabled cell from GetOpenedSkillCells(CommonUtil.KeyPropSKillId) to
 * this cell with the round locked before OpenDoor runs.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// 下一层传送门卷轴
/// </summary>
public class PropSkill30024 : PropSkill
{
    public PropSkill30024(int id) : base(id)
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
        List<Cell> cells = Story.curStory.room.GetOpenedSkillCells(30013);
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
        // Set before the flight so CanUse returns false until the prop is gone.
        isUsing = true;

        if (target != null)
        {
            SkillFactory.BackToCache(target.skill);
            Story.curStory.room.SetSkill(target, null);
            OpenDoor();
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
                    // The round stays locked for the 0.5 s flight; the callback returns the icon,
                    // unlocks the round, then opens the door.
                    tempImg.transform.DOMove(cell.position, 0.5f, false).onComplete = () =>
                    {
                        EffectFactory.BackIcon(tempImg);
                        Story.curStory.UnLockRound();
                        OpenDoor();
                    };
                    break;
                }
            }
        }
    }

    void OpenDoor()
    {
        // The new skill takes this prop's cell before this prop goes back to the cache.
        Skill skill = SkillFactory.Create(this.config.param[0]);
        Story.curStory.room.SetSkill(cell, skill);
        SkillFactory.BackToCache(this);
        OnCustomEffect(0, cell.position);
    }

}
