/*
 * When the next room is reached, an enabled host reveals its own cell if needed and then makes a
 * physical attack on the hero with power config.param[0]. Its projectile flies to the cell holding
 * the OpenedNextRoomPropSkillId skill and shows the damage there. Actions stay locked from the
 * start until one second after the attack begins, regardless of how long the projectile flies.
 */
using DG.Tweening;
using UnityEngine;

public class MonstorSkill10020 : MonstorSkill
{
    public MonstorSkill10020(int id) : base(id)
    {

    }

    public override void Init()
    {
        base.Init();
    }

    public override void OnNextRoom()
    {
        base.OnNextRoom();
        if (monstor.IsDisabled)
        {
            return;
        }

        Story.curStory.LockAction();
        if (!monstor.cell.isOpened)
        {
            Story.curStory.room.OpenCell(monstor.cell, true);
            CommonUtil.PlayOpenCellEffect(monstor.cell.position);
            // The 0.5 s delay leaves time for the open-cell effect to play; an already opened cell
            // waits only 0.2 s.
            TimerUtil.SetTimeOut(0.5f, delegate
            {
                PlayAttack();
            });
        }
        else
        {
            TimerUtil.SetTimeOut(0.2f, delegate
            {
                PlayAttack();
            });
        }
    }

    void PlayAttack()
    {
        AudioManager.PlayEffect("music/UI_MonsterAttack");
        monstor.PhysicalAttackBegin(Story.curStory.hero, config.param[0], false);
        var viewCell = App.Instance.pageScene.GetViewCell(monstor.cell);
        var dstCell = Story.curStory.room.GetSkillCell(CommonUtil.OpenedNextRoomPropSkillId);
        var from = monstor.cell.position;
        var to = dstCell.position;
        viewCell.PlayMonstorAttack(delegate { });
        var eft = OnCustomEffect(0, from);
        var rotRoot = eft.transform.GetChild(0);
        // This rotates the effect's first child so its up axis points along the flight; a target
        // straight to the right of the host gives -90 degrees about z.
        rotRoot.localEulerAngles = new Vector3(0, 0, Vector3.SignedAngle(Vector3.up, to - from, Vector3.forward));
        // Flight time is 0.06 s per unit of distance, so 5 units take 0.3 s.
        eft.transform.DOMove(to, 0.06f * Vector2.Distance(from, to)).OnComplete(() =>
        {
            App.Instance.pageScene.GetViewCell(dstCell).PlayMonstorAttackDamage(monstor.attackTempOnceDamage);
            eft.Back();
        });

        TimerUtil.SetTimeOut(1, delegate
        {
            Story.curStory.UnLockAction();
        });
    }
}
