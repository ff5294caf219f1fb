/*
 * Monster skill that moves its monster to a random unopened empty cell after a tuxi attack; if
 * there is no such cell, nothing happens. Two round locks are taken: one is released when the 0.5
 * second move finishes, the other when the returned icon fades out over 0.2 seconds. Every opened
 * neighbour of the destination has monstorNum raised by one at once, before the move completes.
 */
using Data;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MonstorSkill10007 : MonstorSkill
{
    private static VoidCallFunc ts;
    private static TweenCallback tt;
    public MonstorSkill10007(int id)
        : base(id)
    {
    }

    public override void Init()
    {
        base.Init();
      
    }

    public override void OnAttackToEnd(Actor attackTo)
    {
        base.OnAttackToEnd(attackTo);
        // 偷袭攻击状态移动也是马上的
        if (!monstor.isTuxi)
        {
            return;
        }
        Cell dest = Story.curStory.room.RandomCellWithNotOpened(Room.CellContentType.eNone);
        if (dest == null)
        {
            return;
        }
        Room room = Story.curStory.room;


        Story.curStory.LockRound();
        RawImage icon = monstor.Move(monstor.cell, dest, 0.5f, delegate
        {
            Story.curStory.UnLockRound();
        });
        // The second lock keeps the round held until the icon fade ends, even if the move finishes
        // first.
        Story.curStory.LockRound();
        icon.DOFade(0, 0.2f).onComplete = delegate
        {
            Story.curStory.UnLockRound();
        };
        //自动赠送一个怪物
        List<Cell> neighbours = room.GetNBCells8(dest);
        foreach (var item in neighbours)
        {
            if (item.isOpened)
            {
                item.monstorNum++;
            }
        }
    }
}
