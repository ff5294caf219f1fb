/*
 * After an attack with isTuxi set, the host strips random skills from the hero, up to
 * config.param[0] of them, and drops each on its own random cell of the room. Each skill's icon
 * moves from its hero skill slot to that cell and fades out, and only then does SetSkill place the
 * skill. Unopened cells are preferred, but when fewer than two exist the opened cells join the
 * candidate pool. The hero loses each skill at once, and every tween holds a round lock until its
 * skill is placed.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class MonstorSkill10012 : MonstorSkill
{
    public MonstorSkill10012(int id) : base(id)
    {
    }

    public override void Init()
    {
        base.Init();
    }

    public override void OnAttackToEnd(Actor attackTo)
    {
        base.OnAttackToEnd(attackTo);
        Hero hero = Story.curStory.hero;
        if (monstor.isTuxi)
        {
            var room = Story.curStory.room;
            var dropCells = room.AllCellWithNotOpened();
            // With exactly one unopened cell, that cell stays in the pool alongside the opened
            // ones.
            if (dropCells.Count < 2)
            {
                //没有未开启的随机取已开启的
                var openedCells = room.AllCellWithOpened();
                foreach (var c in openedCells)
                {
                    dropCells.Add(c);
                }
            }

            var allSkills = hero.GetAllSkills();

            var takenSkills = new List<Skill>();
            // The loop stops early when the hero has no skills left or the pool of cells is empty,
            // whichever comes first.
            for (int i = 0; i < config.param[0]; i++)
            {
                if (allSkills.Count == 0)
                {
                    break;
                }

                if (dropCells.Count == 0)
                {
                    break;
                }

                var dstIdx = Random.Range(0, dropCells.Count);
                var dstCell = dropCells[dstIdx];
                dropCells.RemoveAt(dstIdx);

                //玩家拥有技能
                var skIdx = Random.Range(0, allSkills.Count);
                var sk = allSkills[skIdx];
                // The slot index is read before RemoveSkill so the icon can start from the slot
                // the skill occupied.
                var slotIdx = hero.GetSkillIdx(sk);
                allSkills.RemoveAt(skIdx);
                takenSkills.Add(sk);
                hero.RemoveSkill(sk);
                var viewSk = App.Instance.pageGame.GetSkillSlot(slotIdx);
                var viewDst = App.Instance.pageScene.GetViewCell(dstCell);

                var icon = EffectFactory.CreateIcon(sk.config.icon);
                icon.transform.position = viewSk.transform.position;
                Story.curStory.LockRound();
                icon.transform.DOMove(viewDst.transform.position, 0.5f).OnComplete(() =>
                {
                    icon.DOFade(0, 0.2f).OnComplete(() =>
                    {
                        room.SetSkill(dstCell, sk);
                        EffectFactory.BackIcon(icon);
                        Story.curStory.UnLockRound();
                    });
                });
            }
        }
    }
}
