/*
 * Turns a tap on a room cell into what the hero does there. A selected skill takes priority:
 * tapping its own cell deselects it, and any other cell hands off to HeroActionUseSkill. Otherwise
 * an opened cell decides by its content (prop, shop or monster), and an unopened cell is untagged,
 * opened or refused with a tip. Work that needs more than feedback is returned as an alternative
 * action rather than done here.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 开格子 道具点击  怪物点击信息
/// </summary>
public class HeroActionClickCell : ActionBase
{
    private Vector2Int idx;

    public HeroActionClickCell(Vector2Int cellIdx)
    {
        idx = cellIdx;
    }

    public override ActionResult Perform()
    {
        Hero hero = Story.curStory.hero;
        Room room = Story.curStory.room;

        if (hero.SelectedSkill != null)
        {
            Skill skill = room.GetSkill(idx);
            // The comparison is against the skill on the tapped cell, so the tap counts as a
            // deselect only on the selected skill's own cell.
            if (hero.SelectedSkill == skill)
            {
                AudioManager.PlayEffect("music/UI_Props");
                hero.SelectedSkill = null;
                return ActionResult.SUCCESS;
            }
            else
            {
                return new ActionResult(new HeroActionUseSkill(hero.SelectedSkill));
            }
        }

        Cell cell = room.GetCell(idx);
        Skill tSkill = room.GetSkill(idx);
        Monstor tMonstor = room.GetMonstor(idx);
        if (cell.isOpened)
        {
            if (tSkill != null)
            {
                // The item on a disabled cell is refused with a tip and a failure.
                if (Story.curStory.room.GetCell(idx).disable)
                {
                    CommonUtil.ShowFlyTips(LanguageConfig.Language(70027));
                    return ActionResult.FAILURE;
                }

                //商店面板特殊处理
                if (CommonUtil.IsGameShop(tSkill))
                {
                    hero.SelectedSkill = null;
                    ObserverHelper<Skill>.SendMessage(MessageMonitorType.OpenGameShop, this, null);
                    return ActionResult.SUCCESS;
                }
                else
                {
                    if (tSkill.IsActive)//主动道具
                    {
                        // A cooldown refusal still returns SUCCESS; only the sound and the tip
                        // tell the player.
                        if (tSkill.cd > 0)
                        {
                            AudioManager.PlayEffect("music/UI_UsingFailure");
                            CommonUtil.ShowFlyTips(LanguageConfig.Language(70028));
                            return ActionResult.SUCCESS;
                        }

                        // Skills that need a target are only selected here; the next tap on
                        // another cell then reaches the branch at the top and fires them.
                        if (tSkill.needTarget)
                        {
                            AudioManager.PlayEffect("music/UI_PropsDestroy");
                            hero.SelectedSkill = tSkill;
                            return ActionResult.SUCCESS;
                        }
                        else
                        {
                            return new ActionResult(new HeroActionUseSkill(tSkill));
                        }
                    }
                    else
                    {
                        if (tSkill.cd > 0)
                        {
                            AudioManager.PlayEffect("music/UI_UsingFailure");
                            CommonUtil.ShowFlyTips(LanguageConfig.Language(70029));
                            return ActionResult.SUCCESS;
                        }
                        // Passive props are only shown in the info page, never used from a tap.
                        App.Instance.pageSkillInfo.Show(tSkill);
                        return ActionResult.SUCCESS;
                    }
                }
            }
            else if (tMonstor != null)
            {
                if (hero.SelectedSkill != null)
                {
                    return new ActionResult(new HeroActionUseSkill(hero.SelectedSkill));
                }
                else
                {
                    // A round is begun and ended around the attack, the same pairing
                    // HeroActionOpenCell uses around opening a cell.
                    Story.curStory.RoundBegin();
                    Story.curStory.RoundEnd(true);
                    return new ActionResult(new HeroActionAttackMonstor(tMonstor, true));
                }
            }
            else
            {
                if (hero.SelectedSkill != null)
                {
                    return new ActionResult(new HeroActionUseSkill(hero.SelectedSkill));
                }
                return ActionResult.FAILURE;
            }
        }
        else
        {
            if (cell.canOpen)
            {
                // A tagged cell is not opened: this tap only clears the tag after the cancel
                // effect starts, so opening it takes a second tap.
                if (cell.tag)
                {
                    EffectBase eff = EffectFactory.Create("Effect/prefabe/FX_Com_TagCancel");
                    eff.position = cell.position;
                    eff.Play(true);
                    TimerUtil.SetTimeOut(0.1f, delegate (float dt) {
                        cell.tag = false;
                    });
                    return ActionResult.SUCCESS;
                }
                return new ActionResult(new HeroActionOpenCell(cell));
            }
            else
            {
                CommonUtil.ShowFlyTips(LanguageConfig.Language(70026));
                return ActionResult.FAILURE;
            }
        }
    }
}
