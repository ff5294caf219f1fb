/*
 * After an attack with isTuxi set, the host takes param[0] thousandths of the story's gold,
 * rounded up, and updates the gold display at once. A custom effect then flies in two legs, first
 * to a point just off the gold icon and then to the host's cell. The round stays locked until the
 * second leg ends.
 */
using DG.Tweening;
using UnityEngine;

public class MonstorSkill10011 : MonstorSkill
{
    public MonstorSkill10011(int id) : base(id)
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
            // Example: 250 gold with param[0]=100 gives 25.0, so 25 is removed; 255 gold gives
            // 25.5, which rounds up to 26.
            var share = 1.0f * Story.curStory.gold * config.param[0] / 1000;
            Story.curStory.gold -= Mathf.CeilToInt(share);
            App.Instance.pageGame.OnGoldUpdate(Story.curStory.gold);
            AudioManager.PlayEffect("music/UI_GoldPick");
            var src = App.Instance.pageGame.goldIcon.position;
            var effect = OnCustomEffect(0, monstor.cell.position);
            effect.position = src;
            src = src - new Vector3(0.4f, 0.4f, 0);
            Story.curStory.LockRound();
            effect.transform.DOMove(src, 0.5f).OnComplete(() =>
            {
                var position = monstor.cell.position;
                var distance = Vector2.Distance(src, position);
                // The second leg lasts 0.1 seconds per unit of distance, so a 5-unit trip takes
                // 0.5 seconds.
                effect.transform.DOMove(position, 0.1f * distance).OnComplete(() =>
                {
                    effect.PlayAudio();
                    effect.Back();
                    Story.curStory.UnLockRound();
                });
            });
        }
    }
}
