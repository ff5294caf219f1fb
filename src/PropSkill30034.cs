/*
 * A multi-use prop that grants config.param[0] experience per use and, when IsRandomHit with
 * config.param[2] succeeds, kills a random monster by magic with the hero as killer. It allows
 * config.param[1] uses, after which it leaves its cell; until then it marks the cell dirty and
 * replays its use animation.
 */
using UnityEngine;

/// <summary>
/// 生命之树
/// </summary>
public class PropSkill30034 : PropSkill
{
    int use_cnt;
    public PropSkill30034(int id) : base(id)
    {
        isActive = true;
    }
    public override void Init()
    {
        base.Init();
        use_cnt = config.param[1];
    }

    public override void OnUse(Actor actor)
    {
        base.OnUse(actor);
        Room room = Story.curStory.room;
        Story.curStory.hero.AddExp(config.param[0], cell);
        if (CommonUtil.IsRandomHit(config.param[2]))
        {
            Cell monstorCell = room.RandomCellWith(Room.CellContentType.eMonstor);
            if (monstorCell != null)
            {
                // An unopened monster cell is marked as transport and the effect plays at once; a
                // 1 s timer with the round locked then opens the cell and kills the monster.
                if (!monstorCell.isOpened)
                {
                    monstorCell.isTransport = true;
                    Story.curStory.LockRound();
                    TimerUtil.SetTimeOut(1f, dt =>
                    {
                        room.OpenCell(monstorCell, true);
                        CommonUtil.PlayOpenCellEffect(monstorCell.position, true);
                        Monstor monstor = room.GetMonstor(monstorCell.idx);
                        monstor.attackTempOnceType = AttackType.eMagic;
                        monstor.OnDie(Story.curStory.hero);
                        Story.curStory.UnLockRound();
                    });
                    OnCustomEffect(0, monstorCell.position);
                }
                else
                {
                    Monstor monstor = room.GetMonstor(monstorCell.idx);
                    monstor.attackTempOnceType = AttackType.eMagic;
                    monstor.OnDie(Story.curStory.hero);
                }
            }
        }
        // The count drops on every use, whether or not the roll hit.
        use_cnt--;
        if (use_cnt <= 0)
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
        return use_cnt;
    }
    public override int GetMaxUseCnt()
    {
        return config.param[1];
    }
}
