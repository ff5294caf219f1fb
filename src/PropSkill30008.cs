/*
 * An experience prop whose charge count is set from param[1] in Init: each use grants param[0]
 * experience and spends one charge. After the last charge it leaves the room and returns to the
 * cache. Before that, its cell is marked dirty and plays the use animation.
 */
using UnityEngine;

//增加经验值
public class PropSkill30008 : PropSkill
{
    public PropSkill30008(int id) : base(id)
    {
        isActive = true;
    }

    int exp_cnt;

    public override void Init()
    {
        base.Init();
        exp_cnt = config.param[1];
    }

    public override void OnUse(Actor actor)
    {
        base.OnUse(actor);
        exp_cnt--;
        Story.curStory.hero.AddExp(config.param[0], cell);
        // With param[1]=3, the third use brings exp_cnt to 0 and removes the item; a param[1] of 0
        // or less removes it on the first use.
        if (exp_cnt <= 0)
        {
            Story.curStory.room.SetSkill(cell, null);
            SkillFactory.BackToCache(this);
        }
        else
        {
            cell.IsDirty = true;
            App.Instance.pageScene.GetViewCell(cell).PlayUseAnim(this);
        }

    }

    public override int GetLeftUseCnt()
    {
        return exp_cnt;
    }

    public override int GetMaxUseCnt()
    {
        return config.param[1];
    }
}
