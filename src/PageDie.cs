/*
 * Death screen that first offers a revive, then turns the run into hero experience. ShowRevive
 * picks a coin revive, an ad revive or straight game over. ShowGameOver sums depth and gold
 * experience and, after one second, chains two number rolls whose completion calls OnCac. OnCac
 * computes and saves the new level, exp and revive-coin reward, then sets run so Update animates
 * the slider one level at a time before showing the level-up panel or rolling the reward.
 */
using UnityEngine;
using UnityEngine.UI;

public class PageDie : Page
{
    public GameObject reviveNode;
    public GameObject gameOverNode;
    public GameObject heroLvUpNode;
    public Text continueDepth;
    public Text continueTitle;
    public Text continueDesc;
    public GameObject btn_revive_ads;
    public GameObject btn_revive;
    public RawImage icon;
    public Text revivePrice;
    private enum ReviveType : int{
        eAds,
        eReviveCoin,
    }
    /// <summary>
    /// Revive path chosen in ShowRevive and read by OnReviveClick.
    /// </summary>
    ReviveType revieType;

    public Text depthExpDesc;
    public Text goldExpDesc;

    public RollNumberText depthExpAdd;
    public RollNumberText goldExpAdd;

    public RollNumberText reviveAdd;

    public RawImage levelIcon;
    public Transform starRoot;
    public Text LevelVal;
    public Text ExpVal;
    public Slider sliderExp;
    public GameObject btn_restart;
    public AudioPlayer expAudio;
    //英雄升级
    public RawImage heroLevelIcon;
    public Text heroDstLevel;
    public Transform heroDstStarRoot;
    public Text lvFrom;
    public Text lvTo;
    public Text rewardDesc;
    public RollNumberText reviveReward;
    public Button btn_herolvUp_ok;
    
    /// <summary>
    /// Levels gained, computed by OnCac; ShowHeroLvUp uses it to recover the starting level.
    /// </summary>
    private int levelUp = 0;
    /// <summary>
    /// Revive coins earned from level rewards plus gained exp; reset in ShowGameOver.
    /// </summary>
    private int reward = 0;
    /// <summary>
    /// Level shown on screen; Update raises it step by step until it equals dstLevel.
    /// </summary>
    private int srcLevel = 0;
    private int srcExp = 0;
    private uint depthExp = 0;
    private uint goldExp = 0;
    /// <summary>
    /// While true, Update animates the slider; set by OnCac and cleared when the target is reached.
    /// </summary>
    private bool run = false;            //升级状态
    private int dstLevel = 0;
    private int dstExp = 0;

    public override void OnInit()
    {
        base.OnInit();
        depthExpAdd.format = "+{0}";
        goldExpAdd.format = "+{0}";
        reviveAdd.format = "+{0}";
        reviveReward.format = "+{0}";
    }

    public override void OnOpen()
    {
        base.OnOpen();
        continueDepth.text = "STAGE "+Story.curStory.depth;
        continueTitle.text = "CONTINUE?";
        continueDesc.text = "Revive Using The Point?";
        ShowRevive();
        App.Instance.commonPanel.FadeIn(1.0f);
    }

    void ShowRevive()
    {
        reviveNode.SetActive(true);
        gameOverNode.SetActive(false);
        heroLvUpNode.SetActive(false);

        // The price depends on how many times this run has died. Coins are tried first. An ad is
        // offered only when the price is within the ad limit and a rewarded video is already
        // loaded; otherwise the screen goes straight to game over.
        int price = ReviveConfig.Get(Story.curStory.dieTimes).price;
        if (price <= DataModel.Instance.reviveCoin)
        {//钱足够  调起复活按钮
            revivePrice.text = string.Format("{0}/{1}", price, DataModel.Instance.reviveCoin);
            revieType = ReviveType.eReviveCoin;
            btn_revive.SetActive(true);
            btn_revive_ads.SetActive(false);
        }
        else if (price <= App.Instance.AdsToReviveCoinPrice && Ads.IsLoad(Ads.AdsType.rewardVideo))
        {
            revieType = ReviveType.eAds;
            btn_revive.SetActive(false);
            btn_revive_ads.SetActive(true);
        }
        else
        {
            ShowGameOver();
        }
    }

    void ShowGameOver()
    {

        reviveNode.SetActive(false);
        gameOverNode.SetActive(true);
        btn_restart.gameObject.SetActive(false);

        //升级效果设置  深度  插值

        Hero hero = Story.curStory.hero;
        icon.texture = AssetLoader.GetTexture(hero.config.icon);

        // Experience counts only completed stages, so depth 4 sums the RoomDepthExpConfig exp of
        // stages 3, 2 and 1.
        var depth = Story.curStory.depth-1;
        var gold = Story.curStory.gold;
        depthExpDesc.text = string.Format(LanguageConfig.Language(70081), depth);
        goldExpDesc.text = string.Format(LanguageConfig.Language(70082), gold);
        // Reset so a reused page does not carry totals over from an earlier showing; goldExp is
        // assigned below.
        levelUp = 0;
        depthExp = 0;
        reward = 0;
        while (depth>0)
        {
            depthExp += (uint) RoomDepthExpConfig.Get(depth).exp;
            depth--;
        }
        

        depthExpAdd.SetEmpty();
        reviveAdd.SetEmpty();
        reviveAdd.transform.parent.gameObject.SetActive(false);

        // One exp per 50 gold, rounded up: 120 gold gives ceil(2.4) = 3.
        goldExp = (uint)Mathf.Ceil( gold*1.0f / 50);
        goldExpAdd.SetEmpty();
        //刷新数据
        srcLevel = DataModel.Instance.GetHeroLevel(hero.id);
        srcExp = DataModel.Instance.GetHeroExp(hero.id);
        // Starts the roll chain: depth roll, then the gold roll in OnDepthRollNumberChange, then
        // OnCac in OnGoldRollNumberChange.
        TimerUtil.SetTimeOut(1.0f,(float dt) =>
        {
            depthExpAdd.StartRoll(depthExp, 1.0f, 30, false, OnDepthRollNumberChange);
            expAudio.Play(false);
        });
        
        UpdateLevel(srcLevel);
        var tExp = HeroExpConfig.Get(srcLevel).exp;
        // An exp requirement of 0 or less marks a level with no next level, so the bar is shown
        // full with no text.
        if (tExp > 0)
        {
            ExpVal.text = string.Format("{0}/{1}", srcExp, tExp);
            sliderExp.value = srcExp*1.0f / tExp;
        }
        else
        {
            ExpVal.text = string.Empty;
            sliderExp.value = 1.0f;
        }
    }

    public void OnNotReviveClick()
    {
        ShowGameOver();
    }

    public void OnReviveClick()
    {        
        if (revieType == ReviveType.eReviveCoin)
        {
            //钱够
            int price = ReviveConfig.Get(Story.curStory.dieTimes).price;
            DataModel.Instance.reviveCoin -= price;
            App.Instance.Revive();
            Close();
            
            FirebaseAnalytics.LogEvent("ReviveByCoin");
        }
        else
        {
            ShowAds();
        }
    }

    void ShowAds()
    {
        // In the editor the ad is skipped and treated as watched.
        if (Application.platform == RuntimePlatform.OSXEditor
            || Application.platform == RuntimePlatform.WindowsEditor)
        {
            OnAdsFinish();
            return;
        }

        FirebaseAnalytics.LogEvent("ReviveByAdsClick");
        Ads.ShowAds(Ads.AdsType.rewardVideo);
        // Success requires a rewarded video result with a non-null type. Invoke calls by method
        // name after 0.1 s, so renaming OnAdsFinish or OnAdsNotFinish breaks this without a
        // compile error.
        Ads.OnAdsFinished = (_type,argType,argAmount) =>
        {
            if (_type == Ads.AdsType.rewardVideo && argType != null)
            {
                Invoke("OnAdsFinish", 0.1f);
                FirebaseAnalytics.LogEvent("ReviveByAdsSucc");
            }
            else
            {
                Invoke("OnAdsNotFinish", 0.1f);
            }

        };
    }

    public void OnAdsFinish()
    {
        // Shop flags are reset the same way as in Story.Begin and Story.NextRoom.
        Story.curStory.gameShopNeedRefresh = false;
        App.Instance.pageGameShop.hasInitList = false;
        App.Instance.Revive();
        Close();
    }

    public void OnAdsNotFinish()
    {
        // The page may have closed during the Invoke delay; in that case nothing is shown.
        if (!IsOpen) return;
        ShowGameOver();
    }

    /// <summary>
    /// Same steps as OnQuitClick: end the run and return to the hero page.
    /// </summary>
    public void OnReStartClick()
    {
        Close();
        App.Instance.EndGame(true);
        App.Instance.pageHero.Open();
    }
    
    public void OnQuitClick()
    {
        Close();
        App.Instance.EndGame(true);
        App.Instance.pageHero.Open();
    }

  
    
    void OnDepthRollNumberChange(int changeValue,bool isfinished)
    {
        if (isfinished)
        {
            goldExpAdd.StartRoll(goldExp,1.0f,30,false,OnGoldRollNumberChange);
        }
    }

    void OnGoldRollNumberChange(int changeValue, bool isfinished)
    {
        if (isfinished)
        {
            OnCac();
        }
    }

    /// <summary>
    /// Runs each frame while run is set. The slider moves 0.02 per frame, so one full bar takes 50
    /// frames. While levels remain, a full bar raises srcLevel and restarts from 0. On the last
    /// level the bar stops at dstExp over that level's requirement and run is cleared.
    /// </summary>
    void Update()
    {
        if (!run) return;
        var tExp = HeroExpConfig.Get(dstLevel).exp;
        float tVal = 1.0f;
        if (tExp>0)
        {
            tVal = dstExp * 1.0f / tExp;
        }
        if (srcLevel<dstLevel)
        {
            if (sliderExp.value >= 1.0f)
            {
                srcLevel++;
                LevelVal.text = srcLevel.ToString();
                sliderExp.value = 0.0f;
            }
            else
            {
                sliderExp.value += 0.02f;
            }
        }
        else
        {
            if (sliderExp.value >= tVal)
            {
                sliderExp.value = tVal;
                run = false;
            }
            else
            {
                sliderExp.value += 0.02f;
            }
        }

        UpdateLevel(srcLevel);
        tExp = HeroExpConfig.Get(srcLevel).exp;
        if (tExp > 0)
        {
            // The exp text follows the bar: a value of 0.5 with a requirement of 200 shows
            // 100/200.
            ExpVal.text = string.Format("{0}/{1}", Mathf.Ceil(sliderExp.value*tExp), tExp);
        }
        else
        {
            ExpVal.text = string.Empty;
            sliderExp.value = 1.0f;
        }

        // Runs once, on the frame the animation finishes.
        if (!run)
        {
            expAudio.Stop();
            if (levelUp>0)
            {
                ShowHeroLvUp();
            }
            else
            {
                reviveAdd.transform.parent.gameObject.SetActive(true);
                reviveAdd.StartRoll( (uint) reward, 1.0f, 30,false,delegate(int changeValue, bool isfinished)
                {
                    btn_restart.gameObject.SetActive(true);
                });
            }
            
        }

    }

    void OnCac()
    {
        // Spends srcExp plus the gained exp level by level. Example: at level 1 with 30 exp, the
        // run gains 100. If level 1 needs 100 and level 2 needs 200, the 130 exp pays for one
        // level, leaves 30 and stops at level 2. That gives levelUp 1 and a reward of the level 1
        // reward plus ceil(100/40) = 3.
        int level = srcLevel;

        int gainedExp = (int) (goldExp+depthExp);
        int leftExp = srcExp+gainedExp;
        int upExp = 0;
        while (true)
        {
            var config = HeroExpConfig.Get(level);
            upExp = config.exp;
            // No requirement means the top level, so leftover exp is dropped.
            if (upExp<=0)
            {
                leftExp = 0;
                break;
            }
            if (leftExp >= upExp)
            {
                level++;
                leftExp -= upExp;
                // Each level passed adds that level's configured reward.
                reward += config.reward;
                continue;
            }
            break;
        }

        // Adds one revive coin per 40 gained exp, rounded up.
        reward += (int)Mathf.Ceil(gainedExp * 1.0f / 40);
        dstExp = leftExp;
        dstLevel = level;
        levelUp = dstLevel - srcLevel;
         Hero  hero = Story.curStory.hero;
        // Result and the revive-coin reward are saved before the animation plays, so closing
        // early still keeps the gain.
        DataModel.Instance.SetHeroLevel(hero.id,dstLevel);
        DataModel.Instance.SetHeroExp(hero.id,dstExp);
        DataModel.Instance.reviveCoin += reward;

        run = true;
        expAudio.Stop();
        expAudio.PlayLoop(false);
    }

    void ShowHeroLvUp()
    {
        heroLvUpNode.SetActive(true);
        // Called after Update has raised srcLevel to dstLevel, so srcLevel is the new level and
        // srcLevel - levelUp is the old one.
        var tConfig = HeroExpConfig.Get(srcLevel);
        heroLevelIcon.texture = AssetLoader.GetTexture(tConfig.icon);
        heroDstLevel.text = srcLevel.ToString();
        // The star layout needs three children: one star shows the middle child, two show the
        // outer pair, three show all; any other value hides the row.
        if (tConfig.star == 1)
        {
            heroDstStarRoot.gameObject.SetActive(true);
            heroDstStarRoot.GetChild(0).gameObject.SetActive(false);
            heroDstStarRoot.GetChild(1).gameObject.SetActive(true);
            heroDstStarRoot.GetChild(2).gameObject.SetActive(false);
        }
        else if (tConfig.star == 2)
        {
            heroDstStarRoot.gameObject.SetActive(true);
            heroDstStarRoot.GetChild(0).gameObject.SetActive(true);
            heroDstStarRoot.GetChild(1).gameObject.SetActive(false);
            heroDstStarRoot.GetChild(2).gameObject.SetActive(true);
        }
        else if (tConfig.star == 3)
        {
            heroDstStarRoot.gameObject.SetActive(true);
            heroDstStarRoot.GetChild(0).gameObject.SetActive(true);
            heroDstStarRoot.GetChild(1).gameObject.SetActive(true);
            heroDstStarRoot.GetChild(2).gameObject.SetActive(true);
        }
        else
        {
            heroDstStarRoot.gameObject.SetActive(false);
        }
        lvFrom.text = (srcLevel - levelUp).ToString();
        lvTo.text = srcLevel.ToString();
        btn_herolvUp_ok.gameObject.SetActive(true);
        reviveReward.Value = (uint) reward;
    }

    void UpdateLevel(int level)
    {
        HeroExpConfigRow config = HeroExpConfig.Get(level);
        levelIcon.texture = AssetLoader.GetTexture(config.icon);
        LevelVal.text = level.ToString();
        // Same star layout as in ShowHeroLvUp, applied to the level badge on the result screen.
        if (config.star == 1)
        {
            starRoot.gameObject.SetActive(true);
            starRoot.GetChild(0).gameObject.SetActive(false);
            starRoot.GetChild(1).gameObject.SetActive(true);
            starRoot.GetChild(2).gameObject.SetActive(false);
        }
        else if (config.star == 2)
        {
            starRoot.gameObject.SetActive(true);
            starRoot.GetChild(0).gameObject.SetActive(true);
            starRoot.GetChild(1).gameObject.SetActive(false);
            starRoot.GetChild(2).gameObject.SetActive(true);
        }
        else if (config.star == 3)
        {
            starRoot.gameObject.SetActive(true);
            starRoot.GetChild(0).gameObject.SetActive(true);
            starRoot.GetChild(1).gameObject.SetActive(true);
            starRoot.GetChild(2).gameObject.SetActive(true);
        }
        else
        {
            starRoot.gameObject.SetActive(false);
        }
    }
}
