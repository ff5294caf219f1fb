/*
 * Monster skill that relocates its monster after it ends a physical, in-round, non-tuxi attack.
 * Under a round lock, the monster is cleared from its cell and moved over 0.5 seconds to a random
 * opened empty cell. On arrival, any opened neighbour holding the CommonUtil.XianjinPropSkill
 * skill has that skill used on the monster.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class MonstorSkill10004 : MonstorSkill
{
    public MonstorSkill10004(int id)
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

        // 是否在回合内 触发伤害
        if (!inRound)
        {
            return;
        }
        if (monstor.isTuxi)
        {
            return;
        }
        if (monstor.attackTempOnceType != AttackType.ePhysical)
        {
            return;
        }
        Room room = Story.curStory.room;
        // 移动怪
        Cell dest = Story.curStory.room.RandomCellWithOpened(Room.CellContentType.eNone);
        // Without an opened empty cell the monster is not moved and its cell is left untouched.
        if (dest == null)
        {
            return;
        }

        // The old cell is cleared before Move starts.
        room.SetMonstor(monstor.cell, null);
        Story.curStory.LockRound();
        monstor.Move(monstor.cell, dest,0.5f,delegate
        {
            // 移动到新地点完成
            List<Cell> neighbours = room.GetNBCells8(dest);
            foreach (var item in neighbours)
            {
                Skill s = room.GetSkill(item.idx);
                if (s != null)
                {
                    if (s.id == CommonUtil.XianjinPropSkill)
                    {
                        if (item.isOpened)
                        {
                            s.OnUse(monstor);
                        }
                    }

                }
            }
            // Releases the lock taken before the move.
            Story.curStory.UnLockRound();
        });
    }
}
