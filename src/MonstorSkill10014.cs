/*
 * After an attack with isTuxi set, the host drains param[0] thousandths of the target's current
 * blood, rounded up. It adds that amount to both its own maximum and current blood once a custom
 * effect flies from the blood icon to its cell.
 */
using DG.Tweening;
using UnityEngine;

public class MonstorSkill10014 : MonstorSkill
{
    public MonstorSkill10014(int id) : base(id)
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
            //吸取血量
            var bloodVal = Mathf.CeilToInt(1.0f * attackTo.bloodValue * config.param[0] / 1000);
            // The target loses blood now, while the host gains only when the tween finishes, with
            // the round locked in between.
            attackTo.bloodValue -= bloodVal;
            Story.curStory.LockRound();
            EffectBase eft = OnCustomEffect(0, App.Instance.pageGame.bloodIcon.position);
            var dstPos = monstor.cell.position;
            eft.transform.DOMove(dstPos, 0.4f).onComplete = delegate
            {
                monstor.bloodMaxValue += bloodVal;
                monstor.bloodValue += bloodVal;
                eft.Back();
                Story.curStory.UnLockRound();
            };
        }
    }
}
