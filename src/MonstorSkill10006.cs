/*
 * Monster skill that makes the monster attack the hero at round end if it made no attack during
 * the round. OnRoundBegin clears hasAttack, and an in-round OnAttackToBegin sets it. OnRoundEnd
 * queues a MonstorActionAttackHero only for a monster on an opened cell that is alive, has not
 * attacked and is not disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class MonstorSkill10006 : MonstorSkill
{
    //缓慢逼近：回合内没有攻击列头则移动一格攻击。
    //触发时机 回合结束
    private bool hasAttack = false;
    public MonstorSkill10006(int id)
        : base(id)
    {

    }

    public override void Init()
    {
        base.Init();

    }

    public override void OnRoundBegin()
    {
        base.OnRoundBegin();
        hasAttack = false;
    }

    public override void OnAttackToBegin(Actor actor)
    {
        //攻击行动成功时触发
        if (inRound)
        {
            hasAttack = true;
        }
    }

    public override void OnRoundEnd()
    {
        base.OnRoundEnd();

        if (!monstor.cell.isOpened)
        {
            return;
        }
        if (host.IsDead)
        {
            return;
        }
        if (hasAttack)
        {
            return;
        }
        hasAttack = false;
        if (monstor.IsDisabled)
        {
            return;
        }
        Story.curStory.SetNextAction(new MonstorActionAttackHero(monstor, false));
    }
}
