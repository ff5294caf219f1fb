/*
 * Active skill that opens random unopened empty cells. CanUse also requires at least one such cell
 * and shows a fly tip when there is none. OnUse picks a cell config.param[0] times and opens each
 * pick, with transport checking, when its custom effect completes.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class HeroSkill20001 : HeroSkill
{
    public HeroSkill20001(int id)
        : base(id)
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

        Cell emptyCell = Story.curStory.room.RandomCellWithNotOpened(Room.CellContentType.eNone);
        if (emptyCell == null)
        {
            CommonUtil.ShowFlyTips(LanguageConfig.Language(70033));
            return false;
        }
        return true;
    }

    public override void OnUse(Actor actor)
    {
        base.OnUse(actor);
        cd = config.cd;
        for (int i = 0; i < config.param[0]; i++)
        {
            Cell emptyCell = Story.curStory.room.RandomCellWithNotOpened(Room.CellContentType.eNone);
            if (emptyCell != null)
            {
                EffectBase effect = OnCustomEffect(0, emptyCell.position);
                effect.onComplete = delegate
                {
                    Story.curStory.room.OpenCellWithNotAutoChangeDoor(emptyCell, checkTransport: true);
                    CommonUtil.PlayOpenCellEffect(emptyCell.position);
                };
            }
        }
    }
}
