/*
 * A multi-use prop that reveals one random unopened skill cell per use by marking it as transport,
 * with use_cnt counting down from config.param[0].
 */
using UnityEngine;

/// <summary>
/// 陷阱警告
/// </summary>
public class PropSkill30033 : PropSkill
{
    int use_cnt;
    public PropSkill30033(int id) : base(id)
    {
        isActive = true;
    }
    public override void Init()
    {
        base.Init();
        use_cnt = config.param[0];
    }

    public override void OnUse(Actor actor)
    {
        base.OnUse(actor);
        Room room = Story.curStory.room;
        Cell itemCell = room.RandomCellWithNotOpened(Room.CellContentType.eSkill);
        if (itemCell != null)
        {
            itemCell.isTransport = true;
            OnCustomEffect(0, itemCell.position);
        }
        else
        {
            // With no unopened skill cell left, the count is forced to zero so this use removes
            // the prop; with config.param[0] of 3 and cells available, the third use removes it.
            use_cnt = 0;
        }
        use_cnt--;
        if(use_cnt <= 0)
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
        return config.param[0];
    }
}
