using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene's hub, started by the engine. It holds the pages and shared scene objects, reads the
/// config tables once, opens the title page, and runs the registered callbacks and the story loop
/// every frame. It also starts, continues and ends runs.
/// </summary>
public class App : MonoBehaviour
{
    public static App Instance { get; private set; }

    public PageStart pageStart;
    public PageHero pageHero;
    public PageShop pageShop;
    public PageSetting pageSetting;
    public PageScene pageScene;
    public PageGame pageGame;
    public PageGameShop pageGameShop;
    public PageLevelUp pageLevelUp;
    public PageMonstorInfo pageMonstorInfo;
    public PageSkillInfo pageSkillInfo;
    public PageUserGuid pageUserGuid;
    public PageDie pageDie;

    public CommonPanel commonPanel;
    public CanvasScaler canvasScaler;
    public Transform effectSceneCache;
    public Transform effectTopCache;
    /// <summary>
    /// Full-screen blocker over every page, shown while touch is disabled.
    /// </summary>
    public GameObject touchMask;
    /// <summary>
    /// Revive coins a watched reward video gives, and the highest revive price a video may pay.
    /// </summary>
    public int AdsToReviveCoinPrice = 20;

    static List<Action<float>> updateCallbacks = new List<Action<float>>();

    /// <summary>
    /// Static, as message buses register from their static constructors, perhaps before the scene
    /// has an App.
    /// </summary>
    public static void Register(Action<float> callback)
    {
        updateCallbacks.Add(callback);
    }

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Waits until the board cells and the hero slots are bound, with no hero yet, before the
    /// title page opens.
    /// </summary>
    IEnumerator Start()
    {
        ReadConfigs();
        pageGame.canvasScaler = canvasScaler;
        StartCoroutine(pageScene.IPreInit());
        StartCoroutine(pageHero.IPreInit());
        while (!pageScene.IsPreInitFinished || !pageHero.IsPreInitFinished)
        {
            yield return null;
        }
        pageScene.Close(true);
        pageStart.Open();
    }

    /// <summary>
    /// Each table is read once: a second read finds its ids taken and throws.
    /// </summary>
    public static void ReadConfigs()
    {
        LanguageConfig.ReadConfig();
        HeroConfig.ReadConfig();
        MonstorConfig.ReadConfig();
        SkillConfig.ReadConfig();
        BuffConfig.ReadConfig();
        RoomConfig.ReadConfig();
        RoomDepthExpConfig.ReadConfig();
        LevelUpConfig.ReadConfig();
        HeroExpConfig.ReadConfig();
        GameInShopConfig.ReadConfig();
        SkillSlotPriceConfig.ReadConfig();
        ReviveConfig.ReadConfig();
        HeroShopConfig.ReadConfig();
    }

    void Update()
    {
        foreach (Action<float> callback in updateCallbacks.ToArray())
        {
            callback(Time.deltaTime);
        }
        Story.curStory.LoopFunc(Time.deltaTime);
    }

    public void DisableTouch()
    {
        touchMask.SetActive(true);
    }

    public void EnableTouch()
    {
        touchMask.SetActive(false);
    }

    /// <summary>
    /// A run with a new hero; once marks a one-time run of a locked hero.
    /// </summary>
    public void StartNewStory(int heroId, bool once)
    {
        Story.NewStory(heroId);
        Story.curStory.dontSave = once;
        Story.curStory.hero.OnStoryBegin();
        BeginStory();
    }

    /// <summary>
    /// Resumes the saved run at the start of its depth, with the hero, steps and gold it had.
    /// </summary>
    public void ContinueLastStory()
    {
        if (!Story.HasSave())
        {
            return;
        }
        Story.ReStory();
        Story.curStory.dontSave = false;
        BeginStory();
    }

    void BeginStory()
    {
        pageStart.Close(true);
        // Begin enables touch, so it comes before the room's zoom-in disables it again.
        Story.curStory.Begin();
        pageScene.Open();
        Story.curStory.room.RoomBegin();
    }

    /// <summary>
    /// Ends the run, if one is going, and closes its pages; clearSave drops the saved run so it
    /// cannot be continued.
    /// </summary>
    public void EndGame(bool clearSave)
    {
        if (clearSave)
        {
            DataModel.Instance.DeleteSaveStory();
            PlayerPrefs.Save();
        }
        Story story = Story.curStory;
        if (story.hero == null)
        {
            return;
        }
        story.End();
        story.room.Clear();
        story.room.DragSkill = null;
        story.hero.SelectedSkill = null;
        story.hero.BackToCache();
        story.hero = null;
        Page[] pages = { pageGameShop, pageLevelUp, pageMonstorInfo, pageSkillInfo, pageUserGuid, pageDie, pageScene, pageGame };
        foreach (Page page in pages)
        {
            if (page.IsOpen)
            {
                page.Close(true);
            }
        }
        EnableTouch();
    }

    /// <summary>
    /// The hero may die while touch is disabled, during a room change, so touch comes back for
    /// the death page.
    /// </summary>
    public void OnHeroDie()
    {
        EnableTouch();
        pageDie.Open();
    }

    public void Revive()
    {
        Story.curStory.hero.Revive();
        EnableTouch();
    }
}
