/*
 * A prop that deals config.param[0] damage to the actor using it. Use plays a sound and an attack
 * effect showing the number, then blinks the cell image out and back over 0.2 s with the round
 * locked. At the end the blood is subtracted, a one-time physical attack type is set, death is
 * handled, and the prop clears its cell.
 */
using UnityEngine;
using DG.Tweening;

public class PropSkill30030 : PropSkill
{
    public PropSkill30030(int id) : base(id)
    {
      cannotDisableByMonstor = true;
    }
    public override void Init()
    {
        base.Init();
    }
    public override void OnUse(Actor actor)
    {
        base.OnUse(actor);
        AudioManager.PlayEffect("music/UI_Props");
        ViewCell viewCell = App.Instance.pageScene.GetViewCell(cell);
        viewCell.contentCanvas.transform.DOKill();
        EffectBase eff = EffectFactory.Create("Effect/MonstorAttack");
        eff.position = viewCell.transform.position;
        eff.Play(true);
        eff.transform.GetChild(0).GetChild(0).GetComponent<UnityEngine.UI.Text>().text = config.param[0].ToString();
        Story.curStory.LockRound();
        
        viewCell.contentImg.DOFade(0, 0.1f).onComplete = () =>
        {
            viewCell.contentImg.DOFade(1, 0.1f).onComplete = () =>
            {
                Story.curStory.UnLockRound();
                viewCell.contentImg.color = Color.white;
                actor.bloodValue -= config.param[0];
                actor.attackTempOnceType = AttackType.ePhysical;
                Monstor monstor = actor as Monstor;
                // A dead monster is credited to the hero as killer; any other actor dies with no
                // killer.
                if (actor.IsDead)
                {
                    if(monstor != null)
                    {
                        actor.OnDie(Story.curStory.hero);
                    }
                    else
                    {
                        actor.OnDie(null);
                    }
                }
                cell.skill = null;
                SkillFactory.BackToCache(this);
            };
        };
        
    }
}
