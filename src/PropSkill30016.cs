/*
 * A healing prop that cannot be used at full blood and shows a tip instead; using it adds
 * config.param[0] blood to the hero, empties its cell and returns itself to the skill cache.
 */
using UnityEngine;

/// <summary>
/// 血浆包
/// </summary>
public class PropSkill30016 : PropSkill
{
    public PropSkill30016(int id) : base(id)
    {
        isActive = true;
    }
    public override void Init()
    {
        base.Init();
    }
    public override bool CanUse(Actor actor)
    {
        if (!base.CanUse(actor))
        {
            return false;
        }
        if (Story.curStory.hero.bloodIsFull)
        {
            CommonUtil.ShowFlyTips(LanguageConfig.Language(70025));
            return false;
        }
        return true;
    }
    public override void OnUse(Actor actor)
    {
        base.OnUse(actor);
        Story.curStory.hero.AddBlood(config.param[0], cell);
        Story.curStory.room.SetSkill(cell, null);
        SkillFactory.BackToCache(this);
    }
}
