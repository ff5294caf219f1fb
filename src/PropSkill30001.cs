/*
 * A gold pickup: using it adds a random amount between param[0] and param[1] inclusive, or exactly
 * param[0] when there is a single parameter. It then flies a gold trail from the item's cell to
 * the gold icon and removes the item from the room.
 */
using DG.Tweening;
using UnityEngine;

public class PropSkill30001 : PropSkill
{
    public PropSkill30001(int id) : base(id)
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
        if (config.param.Length > 1)
        {
            // Integer Random.Range excludes its upper bound, hence the +1: params 5 and 10 yield 5
            // through 10.
            Story.curStory.gold += Random.Range(config.param[0], config.param[1] + 1);
        }
        else
        {
            Story.curStory.gold += config.param[0];
        }
        AudioManager.PlayEffect("music/UI_GoldPick");
        var src = position;
        var effect = EffectFactory.Create("Effect/prefabe/FX_UI_GoldTrail");
        effect.position = src;
        src = src + new Vector3(0.4f, 0.4f, 0);
        // The new total is captured here so the counter shows it when the trail lands.
        var gold = Story.curStory.gold;
        effect.transform.DOMove(src, 0.5f).onComplete = delegate {
            var goldIconPos = App.Instance.pageGame.goldIcon.position;
            var distance = Vector2.Distance(src, goldIconPos);
            effect.transform.DOMove(goldIconPos, 0.1f * distance).onComplete = delegate {
                effect.PlayAudio();
                effect.Back();
                App.Instance.pageGame.OnGoldUpdate(gold);
            };
        };
        effect.Play();
        // The item leaves the room and goes back to the cache right away; the trail callbacks use
        // only the captured src and gold values.
        Story.curStory.room.SetSkill(cell, null);
        SkillFactory.BackToCache(this);
    }
}
