/*
 * Offers three random level-up upgrades for the current story hero and applies the one the player
 * taps. OnOpen draws three distinct attribute values from 1 to 6, storing them in attributeCur and
 * filling each button's text and icon; OnSelected reads the tapped button's stored value, changes
 * the hero's stats, plays a feedback effect and closes. Value 6 is removed from the pool once the
 * hero's opened skill slots reach Hero.SkillMaxSlot.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PageLevelUp : Page {
    public Button[] buttons;
    public Text level;
    public Text[] text;
    public RawImage[] icon;
    public Texture[] iconAll;

    /// <summary>
    /// Attribute values currently offered, one for each of the three buttons; OnOpen fills them and
    /// OnSelected reads them.
    /// </summary>
    int[] attributeCur = new int[3];

    public override void OnInit()
    {
        base.OnInit();
        for (int i = 0; i < buttons.Length; i++)
        {
            // Copy captured by the lambda, so each button reports its own index.
            int idx = i;
            buttons[idx].onClick.AddListener(() => { OnSelected(idx); });
        }
    }

    public override void OnOpen()
    {        
        base.OnOpen();
        AudioManager.PlayEffect("music/UI_UpLv");
        string choiceText = string.Empty;
        Hero hero = Story.curStory.hero;

        List<int> candidates = new List<int>() { 1,2,3,4,5,6 };
        // Drops 6, the last entry, leaving five values; three picks still fit.
        if(hero.openedSkillSlotNum >= Hero.SkillMaxSlot){
            candidates.RemoveAt(candidates.Count-1);
        }

        
        for (int i = 0; i < 3; i++)
        {
            // Random.Range with ints excludes the upper bound, and removing each pick keeps the
            // three choices distinct.
            int pick = Random.Range(0, candidates.Count);
            attributeCur[i] = candidates[pick];
            candidates.RemoveAt(pick);
            switch ((PlayerAttributeType)attributeCur[i])
            {
                case PlayerAttributeType.eAttack:
                    choiceText = string.Format(LanguageConfig.Language(70067), hero.config.damangeTopUp);
                    break;
                case PlayerAttributeType.eHpTop:
                    choiceText = string.Format(LanguageConfig.Language(70066), hero.config.hpTopUp);
                    break;
                case PlayerAttributeType.eHpRestore:
                    choiceText = string.Format(LanguageConfig.Language(70069), hero.config.hpRestoreUp);
                    break;
                case PlayerAttributeType.eDefenceRestore:
                    choiceText = string.Format(LanguageConfig.Language(70065), hero.config.defenceRestoreUp);
                    break;
                case PlayerAttributeType.eStepRestore:
                    choiceText = string.Format(LanguageConfig.Language(70070), hero.config.stepRestoreUp);
                    break;
                case PlayerAttributeType.eSkillSlot:
                    choiceText = LanguageConfig.Language(70071);
                    break;
                default:
                    break;
            }

            text[i].text = choiceText;
            // Attribute values start at 1, so value 1 uses iconAll[0] and value 6 uses iconAll[5].
            icon[i].texture = iconAll[attributeCur[i]-1];
        }
        level.text = hero.level.ToString();
    }

    void SelectedEffect(PlayerAttributeType playerAttribute, int idx) {
        // The game page receives the chosen attribute and this icon's world position, then a
        // level-up effect plays at the same spot.
        App.Instance.pageGame.OnAttributeChange(playerAttribute, icon[idx].transform.position);

        EffectBase effect = EffectFactory.Create("Effect/prefabe/FX_UI_LevelUPActivate");
        effect.position = icon[idx].transform.position;
        effect.Play();
    }

    void OnSelected(int idx) {
        // Returns before changing any stat when the page refuses to close.
        if(!CanClose()) {
            return;
        }
        Hero hero = Story.curStory.hero;
        PlayerAttributeType playerAttribute = (PlayerAttributeType)attributeCur[idx];
        switch (playerAttribute)
        {
            case PlayerAttributeType.eAttack:
                // Both bounds rise by the same amount, so the width of the damage range stays the
                // same.
                hero.attackMax += hero.config.damangeTopUp;
                hero.attackMin += hero.config.damangeTopUp;
                SelectedEffect(playerAttribute, idx);
                break;
            case PlayerAttributeType.eHpTop:
                hero.AddBloodTop(hero.config.hpTopUp, null);
                SelectedEffect(playerAttribute, idx);
                break;
            case PlayerAttributeType.eHpRestore:
                hero.hpRestore += hero.config.hpRestoreUp;
                SelectedEffect(playerAttribute, idx);
                break;
            case PlayerAttributeType.eDefenceRestore:
                hero.defenceRestore += hero.config.defenceRestoreUp;
                SelectedEffect(playerAttribute, idx);
                break;
            case PlayerAttributeType.eStepRestore:
                hero.stepRestore += hero.config.stepRestoreUp;
                SelectedEffect(playerAttribute, idx);
                break;
            case PlayerAttributeType.eSkillSlot:
                // Incremented before PlayUnlock, which reads openedSkillSlotNum-1 as the new
                // slot's index; for example, going from 2 to 3 places the effect on slot 2.
                hero.openedSkillSlotNum++;                
                PlayUnlock();
                break;
            default:
                break;
        }
        Close();
    }
    void PlayUnlock() {
        EffectBase effect = EffectFactory.Create("Effect/prefabe/FX_UI_SkillUnlock");
        effect.position = App.Instance.pageGame.GetSkillSlot(Story.curStory.hero.openedSkillSlotNum-1).transform.position;
        effect.Play();
    }
}
