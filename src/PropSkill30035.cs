/*
 * A multi-use prop that grants config.param[0] experience per use and, when IsRandomHit with
 * config.param[2] succeeds, opens a random unopened empty cell through
 * OpenCellWithNotAutoChangeDoor. It allows config.param[1] uses, then leaves its cell; before that
 * it marks the cell dirty and replays its use animation.
 */
using UnityEngine;

/// <summary>
/// 技能之树
/// </summary>
public class PropSkill30035 : PropSkill
{
    int use_cnt;
    public PropSkill30035(int id) : base(id)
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
            Cell emptyCell = room.RandomCellWithNotOpened(Room.CellContentType.eNone);
            // If no unopened empty cell exists, the hit has no effect but the use still counts.
            if (emptyCell != null)
            {
                room.OpenCellWithNotAutoChangeDoor(emptyCell, true, false);
                CommonUtil.PlayOpenCellEffect(emptyCell.position, true);
                OnCustomEffect(0, emptyCell.position);
            }
        }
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
