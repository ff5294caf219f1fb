/*
 * Active skill that marks up to config.param[0] distinct random unopened cells with content as
 * transports. Each chosen cell is removed from the candidate list, so it cannot be picked twice.
 * The marks are spaced 0.5 seconds apart, and each holds a round lock until its timer fires.
 */
using System.Collections.Generic;
using UnityEngine;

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
        int remaining = config.param[0];
        int scheduled = 0;
        List<Cell> all = room.AllCellWithNotOpened(Room.CellContentType.eNotNone);

        while (remaining > 0 && all.Count > 0)
        {
            remaining--;
            int pick = Random.Range(0, all.Count);
            Cell chosen = all[pick];
            all.RemoveAt(pick);
            if (chosen != null)
            { 
                Story.curStory.LockRound();
                // scheduled counts the picks already queued, so the delays run 0, 0.5, 1.0 seconds
                // and so on.
                TimerUtil.SetTimeOut((0.5f * scheduled), delegate (float dt)
                {
                    Story.curStory.UnLockRound();
                    chosen.isTransport = true;
                    OnCustomEffect(0, chosen.position);

                });


                scheduled++;

            }

        }
    }

}
