using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Marks up to param[0] random distinct hidden non-empty cells as transport.
/// </summary>
public class HeroSkill20016 : HeroSkill
{
    public HeroSkill20016(int id)
        : base(id)
    {
        isActive = true;
    }

    public override void Init()
    {
        base.Init();
    }

    public override void OnUse(Actor actor)
    {
        base.OnUse(actor);
        Room room = Story.curStory.room;
        int num = config.param[0];
        int idxCdx = 0;
        // Each cell is removed after it is picked, so none repeats. The loop stops early when
        // cells run out.
        List<Cell> all = room.AllCellWithNotOpened(Room.CellContentType.eNotNone);

        while (num > 0 && all.Count > 0)
        {
            num--;
            int num2 = Random.Range(0, all.Count);
            Cell idx = all[num2];
            all.RemoveAt(num2);
            if (idx != null)
            { 
                Story.curStory.LockRound();
                // The effects are staggered 0.5 s apart. Each one holds its own round lock until
                // it fires.
                TimerUtil.SetTimeOut((0.5f * idxCdx), delegate (float dt)
                {
                    Story.curStory.UnLockRound();
                    idx.isTransport = true;
                    OnCustomEffect(0, idx.position);

                });


                idxCdx++;

            }

        }
    }

}
