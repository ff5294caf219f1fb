/*
 * A healing prop that refuses use while the hero's blood is full, showing a tip instead. Once used
 * it adds config.param[0] blood to the hero, puts a new skill built from config.param[1] into its
 * cell, returns itself to the cache and plays the cell's use animation.
 */
using UnityEngine;

/// <summary>
/// 生命圣杯
/// </summary>
public class PropSkill30015 : PropSkill
{
    public PropSkill30015(int id) : base(id)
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
        Skill skill = SkillFactory.Create(config.param[1]);
        Story.curStory.room.SetSkill(cell, skill);
        SkillFactory.BackToCache(this);
        App.Instance.pageScene.GetViewCell(cell).PlayUseAnim(skill);
    }
}
