/*
 * Active skill that creates skill config.param[0] and sets it on a random opened empty cell; the
 * classes below only pass a different id. CanUse checks for such a cell before the base check and
 * shows a fly tip when there is none. OnUse shows the new skill's icon at double scale over the
 * cell and shrinks it to normal in 0.2 seconds under a round lock. It then sets the skill on the
 * cell, returns the icon, unlocks and plays the open-cell effect.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class HeroSkill20202 : HeroSkill
{
    public HeroSkill20202(int id)
        : base(id)
    {
        isActive = true;
    }

    public override bool CanUse(Actor actor)
    {
        Cell emptyCell = Story.curStory.room.RandomCellWithOpened(Room.CellContentType.eNone);
        if (emptyCell == null)
        {
            CommonUtil.ShowFlyTips(LanguageConfig.Language(70032));
            return false;
        }
        return base.CanUse(actor);
    }

    public override void OnUse(Actor actor)
    {
        base.OnUse(actor);


        // The cell is picked again here and need not match the one found in CanUse.
        Cell emptyCell = Story.curStory.room.RandomCellWithOpened(Room.CellContentType.eNone);
        Skill sk = SkillFactory.Create(config.param[0]);

        Vector3 viewDst = emptyCell.position;

        RawImage icon = EffectFactory.CreateIcon(sk.config.icon);
        icon.transform.position = viewDst;
        // The lock is held until the scale tween's onComplete, which places the skill and unlocks.
        Story.curStory.LockRound();
        icon.transform.localScale = Vector3.one * 2;
        icon.transform.DOScale(1, 0.2f).onComplete
     = delegate ()
     {
         Story.curStory.room.SetSkill(emptyCell,sk);
         EffectFactory.BackIcon(icon);
         Story.curStory.UnLockRound();
         CommonUtil.PlayOpenCellEffect(viewDst);

     };

        cd = config.cd;
    }
}


/// <summary>
/// Inherits every behaviour of HeroSkill20202; only the id handed to the base constructor differs.
/// </summary>
public class HeroSkill20203 : HeroSkill20202
{
    public HeroSkill20203(int id)
        : base(id)
    {
    }

}

public class HeroSkill20204 : HeroSkill20202
{
    public HeroSkill20204(int id)
        : base(id)
    {
    }

}

public class HeroSkill20205 : HeroSkill20202
{
    public HeroSkill20205(int id)
        : base(id)
    {
    }

}

public class HeroSkill20206 : HeroSkill20202
{
    public HeroSkill20206(int id)
        : base(id)
    {
    }

}

public class HeroSkill20207 : HeroSkill20202
{
    public HeroSkill20207(int id)
        : base(id)
    {
    }

}

public class HeroSkill20208 : HeroSkill20202
{
    public HeroSkill20208(int id)
        : base(id)
    {
    }

}

public class HeroSkill20209 : HeroSkill20202
{
    public HeroSkill20209(int id)
        : base(id)
    {
    }

}

public class HeroSkill20210 : HeroSkill20202
{
    public HeroSkill20210(int id)
        : base(id)
    {
    }

}

public class HeroSkill20211 : HeroSkill20202
{
    public HeroSkill20211(int id)
        : base(id)
    {
    }

}

public class HeroSkill20212 : HeroSkill20202
{
    public HeroSkill20212(int id)
        : base(id)
    {
    }

}
