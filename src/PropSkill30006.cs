/*
 * A healing prop that can be used only when the base check passes and the hero's blood is not
 * full; otherwise it shows a tip. Using it adds param[0] blood to the hero from this item's cell,
 * then takes the item off that cell and returns it to the cache.
 */
using UnityEngine;

//回血
public class PropSkill30006 : PropSkill
{
    public PropSkill30006(int id) : base(id)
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
        // Healing runs before SetSkill clears the placement, so cell still refers to the item's
        // cell.
        Story.curStory.hero.AddBlood(config.param[0], cell);
        Story.curStory.room.SetSkill(cell, null);
        SkillFactory.BackToCache(this);
    }
}
