/*
 * Uses an active skill whose cooldown has run out. Targeted skills must be the hero's selected
 * skill and act on the monster of their target cell; others act on the hero. A successful use
 * clears the selection, while a failure leaves it.
 */
using UnityEngine;

public class HeroActionUseSkill : ActionBase
{
    private Skill _skill;

    public HeroActionUseSkill(Skill skill)
    {
        _skill = skill;
    }

    public override ActionResult Perform()
    {
        if (_skill.IsActive && _skill.cd <= 0)
        {
            Hero hero = Story.curStory.hero;
            if (_skill.needTarget)
            {
                if (hero.SelectedSkill != _skill)
                {
                    return ActionResult.FAILURE;
                }

                if (_skill.Use(_skill.target.monstor))
                {
                    Story.curStory.hero.SelectedSkill.target = null;
                    Story.curStory.hero.SelectedSkill = null;
                    return ActionResult.SUCCESS;
                }
                else
                {
                    // A failed targeted use clears only the target, so the skill stays selected.
                    Story.curStory.hero.SelectedSkill.target = null;
                }
            }
            else
            {
                if (_skill.Use(Story.curStory.hero))
                {
                    Story.curStory.hero.SelectedSkill = null;
                    return ActionResult.SUCCESS;
                }
            }
        }
        else
        {
            return ActionResult.FAILURE;
        }
        return ActionResult.FAILURE;
    }
}
