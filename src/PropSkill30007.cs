/*
 * A cure prop that can be used only while the hero IsPoisoning; otherwise a tip is shown and use
 * is refused. Using it removes from the hero every buff id listed in config.param, then takes the
 * item off its cell and returns it to the cache.
 */
using UnityEngine;

public class PropSkill30007 : PropSkill
{
    public PropSkill30007(int id) : base(id)
    {
        isActive = true;
    }

    public override void Init()
    {
        base.Init();
    }

    public override bool CanUse(Actor actor)
    {
        var ret = base.CanUse(actor);
        if (!ret)
        {
            return false;
        }

        if (Story.curStory.hero.IsPoisoning)
        {
            return true;
        }
        CommonUtil.ShowFlyTips(LanguageConfig.Language(70036));
        return false;
    }

    public override void OnUse(Actor actor)
    {
        base.OnUse(actor);
        foreach (var p in config.param)
        {
            Story.curStory.hero.RemoveBuff(p);
        }
        Story.curStory.room.SetSkill(cell, null);
        SkillFactory.BackToCache(this);
    }
}
