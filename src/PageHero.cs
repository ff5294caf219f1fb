/*
 * Runs the hero selection page: one button per child of heroRoot, each bound to a hero config,
 * with the selected hero's level, experience, lock state, description and default skills shown.
 * IPreInit builds the per-hero widget cache and config array over several physics steps, and
 * IsPreInitFinished reports when it is done. OnOpen and every click then go through UpdateUI,
 * which redraws all heroes from DataModel and switches between the start, pay-once and unlock
 * buttons for the selected one. Purchases and the rewarded-ad flow change DataModel balances,
 * which FixedUpdate shows continuously.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PageHero : Page {
    public Text gem;
    public Text revive;

    public Text unlockPriceText;
    public Text oncePriceText;

    public Button startBtn;
    public Button startOnceBtn;
    public Button unlockBtn;    

    public Transform heroRoot;
    /// <summary>
    /// Skill icon slots for the selected hero; slots beyond its defaultProps count are hidden.
    /// </summary>
    public RawImage[] items = null;
    public Text desc;

    public GameObject adsTips;
    public Text adsPrice;
    /// <summary>
    /// heroBtns, heros and cfgs are parallel arrays indexed by child order under heroRoot and are
    /// filled only by IPreInit.
    /// </summary>
    Button[] heroBtns;
    HeroInfo[] heros;
    HeroConfigRow[] cfgs;

    /// <summary>
    /// Index into the parallel arrays; it starts at 0, so the first hero is selected until another
    /// is clicked.
    /// </summary>
    int selectedIdx;
    bool _IsPreInitFinished;
    public bool IsPreInitFinished {
        get {
            return _IsPreInitFinished;
        }
    }

    public override void OnInit() {
        base.OnInit();
        startBtn.onClick.AddListener(OnBtnClickStart);
        startOnceBtn.onClick.AddListener(OnBtnClickOnce);
        unlockBtn.onClick.AddListener(OnBtnClickUnlock);        
        adsTips.SetActive(false);
        // The label shows how many revive coins one rewarded ad grants, for example "+5" for a
        // price of 5.
        adsPrice.text = "+"+App.Instance.AdsToReviveCoinPrice.ToString();
    }

    /// <summary>
    /// Must finish before OnOpen runs, because UpdateUI walks heros and cfgs and fails while they
    /// are still null.
    /// </summary>
    public IEnumerator IPreInit() {
        _IsPreInitFinished = false;
        heroBtns = new Button[heroRoot.childCount];
        for (int i = 0; i < heroRoot.childCount; i++) {
            heroBtns[i] = heroRoot.GetChild(i).GetComponent<Button>();
        }

        heros = new HeroInfo[heroBtns.Length];
        cfgs = new HeroConfigRow[heroBtns.Length];

        int idx = 0;
        foreach (Button heroBtn in heroBtns)
        {
            // Waits one physics step per hero, so setup is spread over several frames rather than
            // done at once.
            yield return new WaitForFixedUpdate();
            // A per-iteration copy, because the click lambdas below must capture this hero's
            // index, not the shared idx, which keeps increasing.
            int heroIdx = idx;
            HeroInfo heroInfo = new HeroInfo();
            heroInfo.icon = heroBtn.transform.Find("icon").GetComponent<RawImage>();
            heroInfo.name = heroBtn.transform.Find("name").GetComponent<Text>();
            heroInfo.selected = heroBtn.transform.Find("select").gameObject;
            heroInfo.locked = heroBtn.transform.Find("lock").gameObject;
            heroInfo.lv = heroBtn.transform.Find("lv").GetComponent<Text>();
            heroInfo.exp = heroBtn.transform.Find("expval").GetComponent<Text>();
            heroInfo.expPro = heroBtn.transform.Find("exp").GetComponent<Slider>();
            heroInfo.lvBK = heroBtn.transform.Find("lvbk").GetComponent<RawImage>();

            heroInfo.lvStarRoot = heroBtn.transform.Find("lvStar");

            // The info button only logs through ShowHeroInfo; it does not change the selection.
            heroBtn.transform.Find("btn_info").GetComponent<Button>().onClick.AddListener(() => {
                ShowHeroInfo(heroIdx);
            });


            // HeroInfo is a struct, so the array gets a copy; this works because every field
            // refers to a scene object.
            heros[idx] = heroInfo;

            // Config ids are 1001 plus the child index, so child 0 maps to 1001 and child 2 to
            // 1003.
            HeroConfigRow cfg = HeroConfig.Get(1000+1+idx);
            cfgs[idx] = cfg; 
            
            // A row with id 0 counts as having no hero; its name and icon are left as they are,
            // and UpdateUI hides the button.
            if(cfg.id > 0) {
                heroInfo.name.text = LanguageConfig.Language(cfg.name);
                heroInfo.icon.texture = AssetLoader.GetTexture(cfg.icon);
            }

            heroBtn.onClick.AddListener(() => {                
                selectedIdx = heroIdx;
                UpdateUI();
            });
            idx++;
        }
        _IsPreInitFinished = true;
    }

    public override void OnOpen()
    {
        base.OnOpen();
        // Redraws on every open, so changes to levels or unlocks made while the page was closed
        // are shown.
        UpdateUI();
        App.Instance.commonPanel.FadeIn(1.0f);
    }

    void FixedUpdate()
    {
        // Refreshed every physics step, so balance changes made anywhere, such as a shop purchase
        // or an ad reward, show without an explicit redraw.
        gem.text = DataModel.Instance.gem.ToString();
        revive.text = DataModel.Instance.reviveCoin.ToString();
    }

    /// <summary>
    /// Redraws every hero slot, and also the action buttons, prices, description and skill icons
    /// for the slot that equals selectedIdx.
    /// </summary>
    void UpdateUI()
    {
        int idx = 0;
        bool unLocked = false;
        foreach (HeroInfo heroInfo in heros)
        {
            HeroConfigRow heroCfg = cfgs[idx];

            if (heroCfg.id == 0)
            {
                heroBtns[idx].gameObject.SetActive(false);
                idx++;
                continue;
            }

            HeroInfo hero = heros[idx];

            // The hero's level picks its HeroExpConfig row, which gives the experience needed, the
            // badge texture and the star count.
            int lv = DataModel.Instance.GetHeroLevel(heroCfg.id);
            int exp = DataModel.Instance.GetHeroExp(heroCfg.id);
            HeroExpConfigRow heroExpCfg = HeroExpConfig.Get(lv);
            int upExp = heroExpCfg.exp;
            
            hero.lvBK.texture = AssetLoader.GetTexture(heroExpCfg.icon);
            // At level 25 and above the number is cleared and only the badge texture remains.
            if(lv >= 25){
                hero.lv.text = string.Empty;
            }else{
                hero.lv.text = lv.ToString();
            }            

            // Star counts map to child patterns: 1 shows the middle child, 2 the two outer
            // children, 3 all three; any other value hides the whole row.
            if(heroExpCfg.star == 1){
                hero.lvStarRoot.gameObject.SetActive(true);
                hero.lvStarRoot.GetChild(0).gameObject.SetActive(false);
                hero.lvStarRoot.GetChild(1).gameObject.SetActive(true);
                hero.lvStarRoot.GetChild(2).gameObject.SetActive(false);
            }else if(heroExpCfg.star == 2){
                hero.lvStarRoot.gameObject.SetActive(true);
                hero.lvStarRoot.GetChild(0).gameObject.SetActive(true);
                hero.lvStarRoot.GetChild(1).gameObject.SetActive(false);
                hero.lvStarRoot.GetChild(2).gameObject.SetActive(true);
            }else if(heroExpCfg.star == 3){
                hero.lvStarRoot.gameObject.SetActive(true);
                hero.lvStarRoot.GetChild(0).gameObject.SetActive(true);
                hero.lvStarRoot.GetChild(1).gameObject.SetActive(true);
                hero.lvStarRoot.GetChild(2).gameObject.SetActive(true);
            }else{
                hero.lvStarRoot.gameObject.SetActive(false);
            }
            

            // Example: 30 experience out of 120 shows "30/120" and a bar at 0.25; a row whose
            // needed experience is 0 or less shows a full bar and no text.
            if (upExp > 0)
            {
                hero.exp.text = string.Format("{0}/{1}", exp, upExp);
                hero.expPro.value = exp * 1f / upExp;
            }
            else
            {
                hero.exp.text = string.Empty;
                hero.expPro.value = 1f;
            }

            // unLocked is set again for each hero, so the button choice below always uses the
            // selected hero's own state.
            if (DataModel.Instance.isHeroUnlock(heroCfg.id))
            {
                unLocked = true;
                hero.icon.color = Color.white;
                hero.locked.SetActive(false);
            }
            else
            {
                unLocked = false;
                hero.icon.color = Color.gray;
                hero.locked.SetActive(true);
            }

            if (selectedIdx == idx)
            {
                hero.selected.SetActive(true);
                if (unLocked)
                {
                    startBtn.gameObject.SetActive(true);
                    startOnceBtn.gameObject.SetActive(false);
                    unlockBtn.gameObject.SetActive(false);
                }
                else
                {
                    // A locked hero can be played once for its revive-coin price or unlocked for
                    // its gem price, and both prices come from its config row.
                    startBtn.gameObject.SetActive(false);
                    startOnceBtn.gameObject.SetActive(true);
                    unlockBtn.gameObject.SetActive(true);
                    unlockPriceText.text = heroCfg.gemPrice.ToString();
                    oncePriceText.text = heroCfg.revivePrice.ToString();
                }

                desc.text = LanguageConfig.Language(heroCfg.desc);
                // Example: with four slots and two default props, slots 0 and 1 show skill icons
                // and slots 2 and 3 are hidden.
                for (int i = 0; i < items.Length; i++)
                {
                    if (i >= heroCfg.defaultProps.Length)
                    {
                        items[i].gameObject.SetActive(false);
                    }
                    else
                    {
                        items[i].gameObject.SetActive(true);
                        items[i].texture = AssetLoader.GetTexture(SkillConfig.Get(heroCfg.defaultProps[i]).icon);
                    }
                }
            }
            else
            {
                hero.selected.SetActive(false);                
            }
            idx++;
        }
    }


    void ShowHeroInfo(int idx) {        
        Debug.Log("ShowHeroInfo "+idx);
    }

    public override void OnClose()
    {        
        // Stops a pending HideTips so the ad reward tip cannot be hidden later by a timer that is
        // still running.
        StopAllCoroutines();
        adsTips.SetActive(false);
    }


    void OnBtnClickStart() {
        Close();
        // Close runs before the story starts; false passes the normal, non-paid start to
        // StartNewStory.
        App.Instance.StartNewStory(cfgs[selectedIdx].id,false);
    }

     void OnBtnClickOnce()
    {
        HeroConfigRow heroCfg = cfgs[selectedIdx];
        // Shows a localized tip and returns when the balance cannot cover the price; otherwise it
        // deducts the price and starts the story with true.
        if (DataModel.Instance.reviveCoin < heroCfg.revivePrice)
        {
            CommonUtil.ShowFlyTips(LanguageConfig.Language(70034));
            return;
        }
        DataModel.Instance.reviveCoin -= heroCfg.revivePrice;
        Close();
        App.Instance.StartNewStory(cfgs[selectedIdx].id,true);
    }


    void OnBtnClickUnlock()
    {
        HeroConfigRow heroCfg = cfgs[selectedIdx];
        // On success the price is deducted, the hero is recorded as unlocked, and UpdateUI swaps
        // the buttons to the single start button.
        if (DataModel.Instance.reviveCoin < heroCfg.gemPrice)
        {
            CommonUtil.ShowFlyTips(LanguageConfig.Language(70034));
            return;
        }

        DataModel.Instance.reviveCoin -= heroCfg.gemPrice;
        DataModel.Instance.SetUnlockHero(cfgs[selectedIdx].id);
        UpdateUI();
    }


    public void Back() {
        Close();
        App.Instance.pageStart.Open();
    }

    public void OpenShop() {
        App.Instance.pageShop.Open();
    }


    public void OnItemTouchDown(int idx) {
        HeroConfigRow heroCfg = cfgs[selectedIdx];
        // Slots beyond the selected hero's default props have no skill, so touching them shows
        // nothing.
        if (idx >= heroCfg.defaultProps.Length)
        {
            return;
        }
        App.Instance.pageSkillInfo.Show(SkillConfig.Get(heroCfg.defaultProps[idx]), items[idx].transform.position);
    }

    /// <summary>
    /// Closes the skill popup on any touch release, whatever the slot index.
    /// </summary>
    public void OnItemTouchUp(int idx) {
        App.Instance.pageSkillInfo.Close();
    }
    
    public void ShowAds()
    {
        // In the Unity editor the reward is granted at once, without showing an ad.
        if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor){
            OnReaward();
            return;
        }
        FirebaseAnalytics.LogEvent("GetCoinByAdsClick");
        if (!Ads.IsLoad(Ads.AdsType.rewardVideo))
        {
            CommonUtil.ShowFlyTips(LanguageConfig.Language(70035));
            FirebaseAnalytics.LogEvent("GetCoinByAdsNotLoad");
            return;
        }
        Ads.ShowAds(Ads.AdsType.rewardVideo);
        // Assigning replaces any earlier handler, so only the latest call's callback runs when the
        // ad finishes.
        Ads.OnAdsFinished = (Ads.AdsType _type, string argType, double argAmount) =>
        {
            if (_type == Ads.AdsType.rewardVideo)
            {
                // The reward is granted only for a rewarded-video result with a non-null reward
                // type.
                if (argType != null)
                {
                    // Invoke calls by method name, so renaming OnReaward silently stops the
                    // delayed reward.
                    Invoke("OnReaward", 0.1f);
                    FirebaseAnalytics.LogEvent("GetCoinByAdsSucc");
                }
            }            
        };
    }

    void OnReaward()
    {
        DataModel.Instance.reviveCoin += App.Instance.AdsToReviveCoinPrice;
        // Cancels a running HideTips so the tip gets a full two seconds again after each new
        // reward.
        StopAllCoroutines();
        adsTips.SetActive(false);
        adsTips.SetActive(true);
        StartCoroutine(HideTips());
    }

    IEnumerator HideTips()
    {
        yield return new WaitForSeconds(2f);
        adsTips.SetActive(false);
    }

    /// <summary>
    /// Per-hero widget references, looked up by child name once in IPreInit.
    /// </summary>
    public struct HeroInfo
    {
        public RawImage icon;
        public Text name;
        public GameObject selected;
        public GameObject locked;
        public Text lv;
        public Text exp;
        public Slider expPro;
        public RawImage lvBK;
        public Transform lvStarRoot;
    }
}
