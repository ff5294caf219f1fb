/*
 * Tapping a hero skill slot tries to use the skill stored at that index; an empty slot fails.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroActionClickSkillSlot : ActionBase
{

    private int idx;

    public HeroActionClickSkillSlot(int slotIdx)
    {
        idx = slotIdx;
    }

    public override ActionResult Perform()
    {
        Hero hero = Story.curStory.hero;
        Skill skill = hero._skills[idx];
        if (skill != null)
        {
            return new ActionResult(new HeroActionUseSkill(skill as HeroSkill));
        }
        return ActionResult.FAILURE;
    }
}
