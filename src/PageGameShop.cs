/*
 * Runs the in-run shop, which shows six offers on its buttons. On open it shows either the offer
 * list or an ad panel, depending on the story's gameShopNeedRefresh flag; a rewarded video, or any
 * run in the editor, clears that flag and rolls a new list. A rolled list is kept through
 * hasInitList until the ad panel shows again, and every purchase sets the flag, so each new list
 * costs another ad. A purchase either unlocks a skill slot for gold or revive coins, or pays gold
 * and flies the skill icon to a board cell near the shop cell.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class PageGameShop: Page {

    const int gold_buy_skill_slot = -1;
    const int gem_buy_skill_slot = -2;

    public GameObject listNode;
    public GameObject AdsNode;

    //技能对应价格银币
    public RawImage goldIcon;
    //技能对应价格钻石
    public RawImage reviveIcon;
    //金币数量
    public Text goldText;
    //复活币数量
    public Text reviveText;


    /// <summary>
    /// Each button needs child 0 as the selection highlight, child 1 as the icon, child 3 as the
    /// price and child 4 as the coin icon; ShowShopList fills indices 0 to 5, so at least six
    /// buttons are needed.
    /// </summary>
    public Button[] buttons;

    private RawImage[] imgs;
    private Text[] prices;
    private RawImage[] coins;
    private Image[] selected;

    /// <summary>
    /// One entry per button, in the same order; the selected index picks both the button and this
    /// entry.
    /// </summary>
    private GameInShopConfigRow[] curList = new GameInShopConfigRow[6];
    public bool hasInitList = false;
    private int selectedIdx = -1;
    public Texture skillSlot;
    public Text desc;
    public Text adsDesc;

    public override void OnInit()
    {
        base.OnInit();
        //create
        imgs = new RawImage[buttons.Length];
        prices = new Text[buttons.Length];
        coins = new RawImage[buttons.Length];
        selected = new Image[buttons.Length];
        selectedIdx = -1;
        for (int i = 0; i < buttons.Length; i++)
        {
            selected[i] = buttons[i].transform.GetChild(0).GetComponent<Image>();
            imgs[i] = buttons[i].transform.GetChild(1).GetComponent<RawImage>();
            prices[i] = buttons[i].transform.GetChild(3).GetComponent<Text>();
            coins[i] =buttons[i].transform.GetChild(4).GetComponent<RawImage>();
        }
    }

    public override void OnOpen()
    {
        base.OnOpen();
        AudioManager.PlayEffect("music/UI_Shop");
        selectedIdx = -1;
        //货币数量更新
        goldText.text = Story.curStory.gold.ToString();
        reviveText.text = DataModel.Instance.reviveCoin.ToString();

        // The flag comes from the story, so a purchase made during one visit forces the ad panel
        // on the next visit.
        if (Story.curStory.gameShopNeedRefresh)
        {
            ShowNeedRefresh();
        }
        else
        {
            ShowShopList();
        }


        
    }

    void ShowShopList()
    {
        listNode.SetActive(true);
        AdsNode.SetActive(false);
        // The roll happens only once per refresh; reopening the shop without a refresh shows the
        // same offers with a cleared selection.
        if (hasInitList == false)
        {
            selectedIdx = -1;

            Hero hero = Story.curStory.hero;

            List<GameInShopConfigRow> propsSkills = GameInShopConfig.GetPropsSkills();
            List<GameInShopConfigRow> heroSkills = GameInShopConfig.GetHeroSkills();

            // Walks backwards so RemoveAt does not shift entries that are still to be checked;
            // skills the hero already owns are never offered.
            for (int i = heroSkills.Count - 1; i >= 0; i--)
            {
                if (Story.curStory.hero.GetSkill(heroSkills[i].id) != null)
                {
                    heroSkills.RemoveAt(i);
                }
            }

            // With every slot open, all six buttons sell skills; otherwise the last two sell a
            // slot.
            if (hero.openedSkillSlotNum >= Hero.SkillMaxSlot)
            {
                int propsCount = 3;
                if (heroSkills.Count < 3)
                {
                    // Props fill any hero-skill shortfall, e.g. 1 hero skill left gives 5 props
                    // and 1 hero skill, so the props list must hold enough entries.
                    propsCount = 6 - heroSkills.Count;
                }
                for (int i = 0; i < propsCount; i++)
                {
                    // Removing each pick makes the draw without repeats within one list.
                    int idx = UnityEngine.Random.Range(0, propsSkills.Count);
                    GameInShopConfigRow skill = propsSkills[idx];
                    propsSkills.RemoveAt(idx);
                    imgs[i].texture = AssetLoader.GetTexture(SkillConfig.Get(skill.id).icon);
                    imgs[i].SetNativeSize();
                    prices[i].text = skill.price.ToString();
                    coins[i].texture = goldIcon.texture;
                    curList[i] = skill;
                }

                for (int i = propsCount; i < 6; i++)
                {
                    int idx = UnityEngine.Random.Range(0, heroSkills.Count);
                    GameInShopConfigRow skill = heroSkills[idx];
                    heroSkills.RemoveAt(idx);
                    imgs[i].texture = AssetLoader.GetTexture(SkillConfig.Get(skill.id).icon);
                    imgs[i].SetNativeSize();
                    prices[i].text = skill.price.ToString();
                    coins[i].texture = goldIcon.texture;
                    curList[i] = skill;
                }
            }
            else
            {
                int propsCount = 2;
                if (heroSkills.Count < 2)
                {
                    // Same fill rule over four buttons: 0 hero skills left gives 4 props.
                    propsCount = 4 - heroSkills.Count;
                }
                for (int i = 0; i < propsCount; i++)
                {
                    int idx = UnityEngine.Random.Range(0, propsSkills.Count);
                    GameInShopConfigRow skill = propsSkills[idx];
                    propsSkills.RemoveAt(idx);
                    imgs[i].texture = AssetLoader.GetTexture(SkillConfig.Get(skill.id).icon);
                    imgs[i].SetNativeSize();
                    prices[i].text = skill.price.ToString();
                    coins[i].texture = goldIcon.texture;
                    curList[i] = skill;
                }

                for (int i = propsCount; i < 4; i++)
                {
                    int idx = UnityEngine.Random.Range(0, heroSkills.Count);
                    GameInShopConfigRow skill = heroSkills[idx];
                    heroSkills.RemoveAt(idx);
                    imgs[i].texture = AssetLoader.GetTexture(SkillConfig.Get(skill.id).icon);
                    imgs[i].SetNativeSize();
                    prices[i].text = skill.price.ToString();
                    coins[i].texture = goldIcon.texture;
                    curList[i] = skill;
                }

                // The slot price depends on how many slots were bought so far; button 4 charges
                // gold and button 5 charges revive coins, shown with the revive icon.
                SkillSlotPriceConfigRow slotPrice = SkillSlotPriceConfig.Get(hero.buySlotNum);
                imgs[4].texture = skillSlot;
                imgs[4].SetNativeSize();
                prices[4].text = slotPrice.goldPrice.ToString();
                coins[4].texture = goldIcon.texture;

                curList[4] = default(GameInShopConfigRow);
                curList[4].id = gold_buy_skill_slot;
                curList[4].price = slotPrice.goldPrice;

                imgs[5].texture = skillSlot;
                imgs[5].SetNativeSize();
                prices[5].text = slotPrice.gemPrice.ToString();
                coins[5].texture = reviveIcon.texture;

                curList[5] = default(GameInShopConfigRow);
                curList[5].id = gem_buy_skill_slot;
                curList[5].price = slotPrice.gemPrice;
            }

            hasInitList = true;
        }
        UpdateUI();
    }

    void UpdateUI()
    {
        // With no selection the generic description shows and every highlight is turned off.
        if(selectedIdx < 0)
        {
            desc.text = LanguageConfig.Language(70072);
        }
        for (int i = 0; i < curList.Length; i++)
        {
            GameInShopConfigRow skill = curList[i];

            if (selectedIdx == i)
            {
                selected[i].enabled = true;
                // Both slot offers share one description text.
                if (skill.id == gold_buy_skill_slot)
                {
                    desc.text = LanguageConfig.Language(70071);
                }
                else if (skill.id == gem_buy_skill_slot)
                {
                    desc.text = LanguageConfig.Language(70071);
                }
                else
                {
                    desc.text = LanguageConfig.Language(SkillConfig.Get(skill.id).desc);
                }
            }
            else
            {
                selected[i].enabled = false;
            }
        }
    }

    void ShowNeedRefresh()
    {
        // Clearing the flag makes the next ShowShopList roll a new list.
        hasInitList = false;
        listNode.SetActive(false);
        AdsNode.SetActive(true);
    }

    public void ShowAds()
    {
        // In the editor the reward is granted at once without an ad.
        if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
        {
            OnReaward();
            return;
        }
        if(Ads.IsLoad(Ads.AdsType.rewardVideo) == false)
        {
            CommonUtil.ShowFlyTips(LanguageConfig.Language(70035));
            return;
        }
        Ads.ShowAds(Ads.AdsType.rewardVideo);

        // Set after ShowAds and with =, so it replaces any earlier handler; a reward needs the
        // rewardVideo type and a non-null argType.
        Ads.OnAdsFinished = (Ads.AdsType _type, string argType, double argAmount) =>
        {
            if (_type == Ads.AdsType.rewardVideo && argType != null)
            {
                // Invoke finds the method by name, so this string must match OnReaward exactly.
                Invoke("OnReaward", 0.1f);
            }
        };
    }

    void OnReaward()
    {
        Story.curStory.gameShopNeedRefresh = false;
        ShowShopList();
    }

    public void OnSelected(int idx)
    {
        selectedIdx = idx;
        UpdateUI();
    }

    public void OnBuy()
    {
        Hero hero = Story.curStory.hero;
        int idx = selectedIdx;

        // -1 means nothing was selected since the open or the last roll.
        if (idx < 0)
        {
            CommonUtil.ShowFlyTips(LanguageConfig.Language(70030));
            return;
        }

        GameInShopConfigRow skill = curList[idx];

        if (skill.id == gold_buy_skill_slot)
        {
            if (skill.price > Story.curStory.gold)
            {
                CommonUtil.ShowFlyTips(LanguageConfig.Language(70031));
                Close();
                return;
            }
            // The slot counter rises before PlayUnlock, which places its effect on slot
            // openedSkillSlotNum - 1, the slot just opened; 3 open slots become 4 and the effect
            // goes to slot index 3.
            hero.openedSkillSlotNum++;
            hero.buySlotNum++;

            Story.curStory.gold -= skill.price;
            App.Instance.pageGame.OnGoldUpdate(Story.curStory.gold);

            PlayUnlock();

            Story.curStory.gameShopNeedRefresh = true;
        }
        else if (skill.id == gem_buy_skill_slot)
        {
            if (skill.price > DataModel.Instance.reviveCoin)
            {
                CommonUtil.ShowFlyTips(LanguageConfig.Language(70034));
                Close();
                return;
            }
            hero.openedSkillSlotNum++;
            hero.buySlotNum++;

            // No HUD call is made here; PageGame.UpdateInfo reads reviveCoin on every FixedUpdate.
            DataModel.Instance.reviveCoin -= skill.price;

            PlayUnlock();

            Story.curStory.gameShopNeedRefresh = true;
        }
        else
        {
            Cell shopCell = Story.curStory.room.GetSkillCell(CommonUtil.GameShopId);
            // The target cell is checked before the price, so a full board shows its own message
            // and closes the shop without charging.
            Cell dst = Story.curStory.room.MinDistanceCellWithOpened(shopCell, Room.CellContentType.eNone);
            if (dst == null)
            {
                CommonUtil.ShowFlyTips(LanguageConfig.Language(70032));
                Close();
                return;
            }

            if (skill.price > Story.curStory.gold)
            {
                CommonUtil.ShowFlyTips(LanguageConfig.Language(70031));
                Close();
                return;
            }

            int skId = skill.id;

            // Gold is taken at once, while the skill only reaches the board when the flight ends.
            Story.curStory.gold -= skill.price;
            App.Instance.pageGame.OnGoldUpdate(Story.curStory.gold);

            //播放垫付动画
            Vector3 viewDst = dst.position;
            RawImage flyIcon = EffectFactory.CreateIcon(SkillConfig.Get(skId).icon);

            flyIcon.transform.position = imgs[idx].transform.position;

            // The round stays locked from here until the icon lands and the skill is placed.
            Story.curStory.LockRound();

            flyIcon.transform.DOScale(2, 0.3f);
            TimerUtil.SetTimeOut(0.5f, (_dt) =>
            {
                flyIcon.transform.DOScale(1, 0.45f);
                // The icon grows to 2x over 0.3 s, waits until 0.5 s, then shrinks to 1x over 0.45
                // s while moving for 0.5 s; arrival places the skill, returns the icon, unlocks
                // the round and plays the open-cell effect.
                flyIcon.transform.DOMove(viewDst, 0.5f).onComplete = () =>
                {
                    Story.curStory.room.SetSkill(dst, SkillFactory.Create(skId));
                    EffectFactory.BackIcon(flyIcon);

                    Story.curStory.UnLockRound();
                    CommonUtil.PlayOpenCellEffect(viewDst, true);
                };
            });

            AudioManager.PlayEffect("music/UI_GoldRose");

            Story.curStory.gameShopNeedRefresh = true;
        }

        // Reached after every successful purchase, so the shop closes while the icon flight is
        // still running.
        Close();
    }

    void PlayUnlock()
    {
        EffectBase buff = EffectFactory.Create("Effect/prefabe/FX_UI_SkillUnlock");
        buff.position = App.Instance.pageGame.GetSkillSlot(Story.curStory.hero.openedSkillSlotNum - 1).transform.position;
        buff.Play(true);
    }

}
