/*
 * When the host monster ends an attack with isTuxi set, it splits into copies of its own id, up to
 * config.param[0] of them, each flown as an icon from its cell to a distinct random opened cell
 * and placed there when the tween completes. The host is then cleared from its cell and returned
 * to the cache. Each copy locks the round when its tween starts and unlocks it on completion, so
 * the locks and unlocks pair up.
 */
using DG.Tweening;
using UnityEngine;

public class MonstorSkill10009 : MonstorSkill
{
    public MonstorSkill10009(int id) : base(id)
    {
    }

    public override void Init()
    {
        base.Init();
    }

    public override void OnAttackToEnd(Actor attackTo)
    {
        base.OnAttackToEnd(attackTo);
        if (monstor.isTuxi)
        {
            var srcCell = monstor.cell;
            var room = Story.curStory.room;
            var openedCells = room.AllCellWithOpened();
            // With no opened cell the host stays where it is and nothing is cloned.
            if (openedCells.Count <= 0)
            {
                return;
            }

            var viewSrc = App.Instance.pageScene.GetViewCell(srcCell);
            for (int i = 0; i < config.param[0]; i++)
            {
                if (openedCells.Count <= 0)
                {
                    break;
                }

                var dstIdx = Random.Range(0, openedCells.Count);
                var dstCell = openedCells[dstIdx];
                // Removing the chosen cell gives every copy a different cell; with param[0]=3 and
                // only 2 opened cells, the loop stops after two copies.
                openedCells.RemoveAt(dstIdx);

                var clone = Monstor.Create(monstor.id);
                if (i == 0)
                {
                    // Only the first copy inherits carrySkill, so the carried skill is not
                    // duplicated across copies.
                    clone.carrySkill = monstor.carrySkill;
                }

                var viewDst = App.Instance.pageScene.GetViewCell(dstCell);
                var icon = EffectFactory.CreateIcon(monstor.config.icon);
                icon.transform.position = viewSrc.transform.position;
                Story.curStory.LockRound();
                icon.transform.DOMove(viewDst.transform.position, 0.5f).OnComplete(() =>
                {
                    room.SetMonstor(dstCell, clone);
                    EffectFactory.BackIcon(icon);
                    Story.curStory.UnLockRound();
                });
            }

            // Runs right after the loop, before any copy's tween has finished.
            room.SetMonstor(srcCell, null);
            monstor.carrySkill = null;
            monstor.BackToCache();
        }
    }
}
