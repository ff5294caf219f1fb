// The scene and prefabs that the engine would load, built in code: the App object with its pages
// and the objects their fields, Find names and child indexes need, the 56 board cells, the skill
// slots, the hero buttons, and the effect prefabs the code and the data name. Art is a blank
// placeholder named after what it shows.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FluffyUnderware.Curvy;
using FluffyUnderware.Curvy.Controllers;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

static class Scene
{
    /// <summary>Effect prefabs by path, with their length; 0 is an effect the code ends itself.</summary>
    static readonly (string path, float length)[] Effects =
    {
        ("Effect/EffectFlyTips", 2), ("Effect/HeroAttackMiss", 0.5f), ("Effect/HeroDefence", 0.5f),
        ("Effect/MonstorAttack", 0.5f), ("Effect/MonstorAttackMiss", 0.5f), ("Effect/MonstorBlood", 0.5f),
        ("Effect/MonstorCannotFindHero", 0.5f), ("Effect/MonstorDefence", 0.5f), ("Effect/tag", 0.3f),
        ("Effect/Line", 0), ("Effect/FX_UI_SkillActivate", 0), ("Effect/SkillCdAnim", 0), ("Effect/DunpaiCdAnim", 0),
        ("Effect/prefabe/FX_Com_Attack", 0.3f), ("Effect/prefabe/FX_Com_BossDead", 0.5f), ("Effect/prefabe/FX_Com_BossIN", 0.5f),
        ("Effect/prefabe/FX_Com_Dead", 0.5f), ("Effect/prefabe/FX_Com_Dust", 0.3f), ("Effect/prefabe/FX_Com_DustRe", 0.3f),
        ("Effect/prefabe/FX_Com_Find", 0.5f), ("Effect/prefabe/FX_Com_TagCancel", 0.3f), ("Effect/prefabe/FX_Com_Pick", 0),
        ("Effect/prefabe/FX_UI_Cure", 0.5f), ("Effect/prefabe/FX_UI_GoldTrail", 0), ("Effect/prefabe/FX_UI_LevelUPActivate", 0.5f),
        ("Effect/prefabe/FX_UI_Poison", 0), ("Effect/prefabe/FX_UI_SkillReback", 0.5f), ("Effect/prefabe/FX_UI_SkillUnlock", 0.5f),
        ("Effect/prefabe/FX_UI_SuckBlood", 0), ("Effect/prefabe/FX_Skill", 0.5f), ("Effect/prefabe/FX_Aura", 0),
    };

    static GameObject UI(string name, Transform parent)
    {
        var go = new GameObject(name);
        // The RectTransform is added before anything else, so the object's transform is a
        // RectTransform. Add relies on this when a field asks for a RectTransform, because it
        // returns go.transform instead of adding a component.
        go.AddComponent<RectTransform>();
        go.transform.SetParent(parent);
        return go;
    }

    static T Add<T>(string name, Transform parent) where T : Component, new()
    {
        return UI(name, parent).AddComponent<T>();
    }

    /// <summary>
    /// This is the runtime-typed form of Add&lt;T&gt;, used by Fill, which only knows a field's
    /// type through reflection. It calls the generic AddComponent through MakeGenericMethod. A
    /// Transform or RectTransform field is given the object's own transform, since an object cannot
    /// take a second one.
    /// </summary>
    static Component Add(Type type, string name, Transform parent)
    {
        var go = UI(name, parent);
        if (type == typeof(Transform) || type == typeof(RectTransform)) return go.transform;
        return (Component)typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type).Invoke(go, null);
    }

    static Texture Art(string name)
    {
        return Resources.Load<Texture>(name);
    }

    static Transform With(Transform t, params string[] children)
    {
        // Adds empty named children in the given order, so lookups by name or child index find
        // them. It returns t so calls can be nested.
        foreach (var child in children) UI(child, t);
        return t;
    }

    /// <summary>
    /// Gives each unset serialized field of a script an object of its type, named after the
    /// field, under the script's object or under the field named in nest.
    /// </summary>
    static void Fill(Component c, Dictionary<string, string> nest = null)
    {
        // Only public fields and fields marked SerializeField are filled, matching the fields the
        // engine would serialize. The list is kept so that a holder named in nest can be looked up
        // by its field name.
        var fields = c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField), false)).ToList();
        object Value(FieldInfo f)
        {
            object value = f.GetValue(c);
            // A field that is already set is returned as it is. This keeps the values the Build
            // methods set before calling Fill, and it stops a holder that was built early through
            // nest from being built a second time.
            if (value != null) return value;
            Type t = f.FieldType;
            Transform parent = c.transform;
            if (nest != null && nest.TryGetValue(f.Name, out var holder))
            {
                // The holder is resolved first, by recursion. In BuildBoard, asking for cdText
                // builds contentCanvas, then skillRoot under it, then cd under that, then cdText
                // under cd. When the loop later reaches those fields, they are already set and are
                // returned unchanged.
                var h = Value(fields.First(x => x.Name == holder));
                parent = h is GameObject g ? g.transform : ((Component)h).transform;
            }
            if (t == typeof(GameObject)) value = UI(f.Name, parent);
            else if (typeof(Component).IsAssignableFrom(t)) value = Add(t, f.Name, parent);
            else if (t == typeof(Texture)) value = Art(f.Name);
            else if (t == typeof(Sprite)) value = Resources.Load<Sprite>(f.Name);
            else if (t == typeof(AudioClip)) value = Resources.Load<AudioClip>("music/" + c.name);
            else if (t == typeof(AnimationCurve)) value = new AnimationCurve(new Keyframe(0, 0, 0, 0), new Keyframe(1, 1, 0, 0));
            else return null;
            f.SetValue(c, value);
            // Scripts from the game's own assembly are filled in turn, so the views they hold get
            // their own fields. Engine components such as Text are not filled.
            if (value is MonoBehaviour m && m.GetType().Assembly == typeof(App).Assembly) Fill(m);
            return value;
        }
        foreach (var f in fields) Value(f);
    }

    static T Page<T>(Transform canvas) where T : Page, new()
    {
        var page = Add<T>(typeof(T).Name, canvas);
        // Every page starts inactive. Build activates only pageScene, and App.Start closes it
        // again after pre-init, before it opens the title page.
        page.gameObject.SetActive(false);
        return page;
    }

    static T[] Many<T>(string name, int count, Transform parent) where T : Component, new()
    {
        // Returns count components named name0, name1 and so on, with array index i matching the
        // name suffix.
        return Enumerable.Range(0, count).Select(i => Add<T>(name + i, parent)).ToArray();
    }

    static void Label(Component owner, string name, string languageId)
    {
        // The label's text is left empty here; the LocalizedTextUI on the same object carries the
        // language id.
        var text = Add<Text>(name, owner.transform);
        text.gameObject.AddComponent<LocalizedTextUI>().languageId = languageId;
    }

    /// <summary>Builds the scene inactive, then activates it, which wakes its scripts.</summary>
    public static App Build()
    {
        var root = new GameObject("Scene");
        // The root stays inactive until the last step of Build, so App and the page scripts see
        // their fields already set when they wake.
        root.SetActive(false);
        Add<Camera>("Main Camera", root.transform);
        var app = Add<App>("App", root.transform);
        app.gameObject.AddComponent<Schedule>();
        app.gameObject.AddComponent<FacebookGameSDK>();
        app.gameObject.AddComponent<FirebaseAnalytics>();
        var canvas = UI("Canvas", root.transform).transform;
        app.canvasScaler = canvas.gameObject.AddComponent<CanvasScaler>();

        app.pageScene = Page<PageScene>(canvas);
        app.pageScene.gameObject.SetActive(true);
        app.pageGame = Page<PageGame>(canvas);
        app.pageStart = Page<PageStart>(canvas);
        app.pageHero = Page<PageHero>(canvas);
        app.pageShop = Page<PageShop>(canvas);
        app.pageGameShop = Page<PageGameShop>(canvas);
        app.pageLevelUp = Page<PageLevelUp>(canvas);
        app.pageUserGuid = Page<PageUserGuid>(canvas);
        app.pageDie = Page<PageDie>(canvas);
        app.pageSetting = Page<PageSetting>(canvas);
        app.pageMonstorInfo = Page<PageMonstorInfo>(canvas);
        app.pageSkillInfo = Page<PageSkillInfo>(canvas);
        // The canvas children are added in order: effectSceneCache, CommonPanel, effectTopCache,
        // touchMask. Later UI siblings draw on top, so the touch mask covers everything, including
        // the top effects.
        app.effectSceneCache = UI("effectSceneCache", canvas).transform;
        app.commonPanel = Add<CommonPanel>("CommonPanel", canvas);
        Add<RawImage>("fade", app.commonPanel.transform).enabled = false;
        app.effectTopCache = UI("effectTopCache", canvas).transform;
        app.touchMask = UI("touchMask", canvas);
        app.touchMask.SetActive(false);

        BuildBoard(app.pageScene);
        BuildGame(app.pageGame);
        BuildHero(app.pageHero);
        BuildGameShop(app.pageGameShop);
        BuildDie(app.pageDie);

        var start = app.pageStart;
        // Each button is stored through reflection in the PageStart public field of the same name,
        // and gets a localized label. Fill then skips these fields because they are set.
        foreach (var (button, id) in new[] { ("startBtn", "ui_start"), ("startNew", "ui_new"), ("startContinue", "ui_continue") })
        {
            var b = Add<Button>(button, start.transform);
            typeof(PageStart).GetField(button).SetValue(start, b);
            Label(b, button + "Text", id);
        }
        Fill(start);

        var setting = app.pageSetting;
        // Fill runs first, because setting.music and setting.effect only exist after it, and the
        // labels go under them.
        Fill(setting);
        Label(setting.music, "musicText", "ui_music");
        Label(setting.effect, "effectText", "ui_effect");

        var levelUp = app.pageLevelUp;
        levelUp.minShowTimeLen = 0.5f;
        levelUp.buttons = Many<Button>("button", 3, levelUp.transform);
        levelUp.text = levelUp.buttons.Select(b => Add<Text>("text", b.transform)).ToArray();
        levelUp.icon = levelUp.buttons.Select(b => Add<RawImage>("icon", b.transform)).ToArray();
        // iconAll[i-1] is the texture for the PlayerAttributeType value i, for i from 1 to 6. For
        // example, iconAll[0] is loaded as "attribute_" followed by the name of value 1.
        levelUp.iconAll = Enumerable.Range(1, 6).Select(i => Art("attribute_" + (PlayerAttributeType)i)).ToArray();
        Fill(levelUp);

        var info = app.pageMonstorInfo;
        // skillRoot gets a single child "row", and the next lines add icon, name and desc under
        // that row.
        info.skillRoot = With(UI("skillRoot", info.transform).transform, "row");
        With(info.skillRoot.GetChild(0), "icon");
        Add<Text>("name", info.skillRoot.GetChild(0));
        Add<Text>("desc", info.skillRoot.GetChild(0));
        Fill(info);

        var guide = app.pageUserGuid;
        // Fill must come first, as content, btn_pre and btn_next only exist after it. The three
        // content pages, the three dots and the three desc ids line up by index.
        Fill(guide);
        guide.contentList = Many<RawImage>("page", 3, guide.content);
        guide.dotList = Many<RawImage>("dot", 3, guide.transform);
        guide.descId = new[] { 70091, 70092, 70093 };
        guide.btn_pre.onClick.AddListener(guide.PrePage);
        guide.btn_next.onClick.AddListener(guide.NextPage);

        Fill(app.pageShop);
        Fill(app.pageSkillInfo);
        BuildEffects();
        root.SetActive(true);
        return app;
    }

    /// <summary>56 cells under cellsRoot, 7 to a row, one world unit apart.</summary>
    static void BuildBoard(PageScene scene)
    {
        scene.cellsRoot = UI("cellsRoot", scene.transform).transform;
        scene.doorPos = UI("doorPos", scene.transform).transform;
        // The door sits half a unit above the top row, which is at y 3.5.
        scene.doorPos.localPosition = new Vector3(0, 4.5f, 0);
        // Index 0 is the unknown texture, 1 to 8 are the digits, 9 is broken and 10 is hole. Names
        // without the prefix get "num_", so "3" becomes "num_3".
        scene.numberTexture = new[] { "num_unknown", "1", "2", "3", "4", "5", "6", "7", "8", "broken", "hole" }
            .Select(n => Art(n.StartsWith("num") ? n : "num_" + n)).ToArray();
        // Each key is placed under the object of the field it maps to.
        var nest = new Dictionary<string, string>
        {
            ["contentImg"] = "contentCanvas", ["skillRoot"] = "contentCanvas", ["monstorRoot"] = "contentCanvas",
            ["cd"] = "skillRoot", ["cdText"] = "cd", ["leftCnt"] = "skillRoot", ["activeSkillTag"] = "skillRoot",
            ["monstorCarrySkill"] = "monstorRoot",
        };
        for (int i = 0; i < 56; i++)
        {
            var cell = Add<ViewCell>("cell" + i, scene.cellsRoot);
            // Cell i sits at column i % 7 and row i / 7. For example, i = 0 gives (-3, 3.5) and i
            // = 55 gives (3, -3.5), so index y * 7 + x addresses column x of row y.
            cell.transform.localPosition = new Vector3(i % 7 - 3, 3.5f - i / 7, 0);
            Fill(cell, nest);
            // Fill made cd as a bare component, so its texture is set here.
            cell.cd.texture = Art("cd");
            // These replace the texts Fill placed directly under the cell, so each text sits under
            // its own root inside monstorRoot.
            cell.monstorBloodText = Add<Text>("blood", UI("bloodRoot", cell.monstorRoot.transform).transform);
            cell.monstorDefenceText = Add<Text>("defence", UI("defenceRoot", cell.monstorRoot.transform).transform);
        }
        Fill(scene);
    }

    static void BuildGame(PageGame game)
    {
        game.skillsRoot = UI("skillsRoot", game.transform).transform;
        for (int i = 0; i < Hero.SkillMaxSlot; i++)
        {
            var slot = Add<ViewSkill>("slot" + i, game.skillsRoot);
            // Slot 0 is at x -3.5 and each next slot is one unit to the right. All slots sit at y
            // -5.5, two units below the bottom board row.
            slot.transform.localPosition = new Vector3(i - 3.5f, -5.5f, 0);
            Fill(slot);
        }
        game.step = Add<Slider>("step", game.transform);
        // The handle carries an Animator, and its RectTransform serves as the slider handle; a
        // second Animator, warring, goes under it.
        game.step.handleRect = Add<Animator>("handle", game.step.transform).gameObject.GetComponent<RectTransform>();
        Add<Animator>("warring", game.step.handleRect);
        game.StepWarring1 = 10;
        game.StepWarring2 = 5;
        Fill(game, new Dictionary<string, string> { ["taskInfoTitle"] = "taskInfo", ["taskInfoDesc"] = "taskInfo" });
        // taskInfo exists only after Fill and is hidden at the start.
        game.taskInfo.SetActive(false);
    }

    static void BuildHero(PageHero page)
    {
        page.heroRoot = UI("heroRoot", page.transform).transform;
        for (int i = 0; i < 3; i++)
        {
            // Each hero entry is a Button with its children added in a fixed order under it.
            var hero = Add<Button>("hero" + i, page.heroRoot).transform;
            Add<RawImage>("icon", hero);
            Add<Text>("name", hero);
            With(hero, "select", "lock");
            Add<Text>("lv", hero);
            Add<Text>("expval", hero);
            Add<Slider>("exp", hero);
            Add<RawImage>("lvbk", hero);
            With(UI("lvStar", hero).transform, "star0", "star1", "star2");
            Add<Button>("btn_info", hero);
        }
        page.items = Many<RawImage>("item", 3, page.transform);
        Label(page, "title", "ui_heroes");
        // Each price text is built under the button it labels.
        Fill(page, new Dictionary<string, string> { ["unlockPriceText"] = "unlockBtn", ["oncePriceText"] = "startOnceBtn" });
    }

    static void BuildGameShop(PageGameShop shop)
    {
        // Fill comes first, because listNode is created by it; the six item buttons go under
        // listNode.
        Fill(shop, new Dictionary<string, string> { ["adsDesc"] = "AdsNode" });
        shop.buttons = Many<Button>("item", 6, shop.listNode.transform);
        foreach (var button in shop.buttons)
        {
            Add<Image>("selected", button.transform);
            Add<RawImage>("icon", button.transform);
            UI("frame", button.transform);
            Add<Text>("price", button.transform);
            Add<RawImage>("coin", button.transform);
        }
        shop.goldIcon.texture = Art("gold");
        shop.reviveIcon.texture = Art("revive");
    }

    static void BuildDie(PageDie die)
    {
        die.reviveNode = UI("reviveNode", die.transform);
        die.gameOverNode = UI("gameOverNode", die.transform);
        die.heroLvUpNode = UI("heroLvUpNode", die.transform);
        RollNumberText Roll(string name, GameObject holder)
        {
            // The RollNumberText is put on the same object as its Text.
            return Add<Text>(name, holder.transform).gameObject.AddComponent<RollNumberText>();
        }
        die.depthExpAdd = Roll("depthExpAdd", die.gameOverNode);
        die.goldExpAdd = Roll("goldExpAdd", die.gameOverNode);
        die.reviveAdd = Roll("reviveAdd", UI("reviveAddRoot", die.gameOverNode.transform));
        die.reviveReward = Roll("reviveReward", die.heroLvUpNode);
        var nest = new Dictionary<string, string>();
        // Each field is built under the node the death page shows for that state: revive, game
        // over, or hero level-up.
        foreach (var f in new[] { "continueDepth", "continueTitle", "continueDesc", "btn_revive", "btn_revive_ads", "revivePrice" }) nest[f] = "reviveNode";
        foreach (var f in new[] { "icon", "depthExpDesc", "goldExpDesc", "levelIcon", "starRoot", "LevelVal", "ExpVal", "sliderExp", "btn_restart", "rewardDesc" }) nest[f] = "gameOverNode";
        foreach (var f in new[] { "heroLevelIcon", "heroDstLevel", "heroDstStarRoot", "lvFrom", "lvTo", "btn_herolvUp_ok" }) nest[f] = "heroLvUpNode";
        Fill(die, nest);
        With(die.starRoot, "star0", "star1", "star2");
        With(die.heroDstStarRoot, "star0", "star1", "star2");
        // These three fields are GameObjects, so a Button is added and wired here. Both revive
        // buttons call the same handler. btn_herolvUp_ok is already a Button created by Fill.
        die.btn_revive.AddComponent<Button>().onClick.AddListener(die.OnReviveClick);
        die.btn_revive_ads.AddComponent<Button>().onClick.AddListener(die.OnReviveClick);
        die.btn_restart.AddComponent<Button>().onClick.AddListener(die.OnReStartClick);
        // Confirming the level-up hides its node and shows the restart button.
        die.btn_herolvUp_ok.onClick.AddListener(() =>
        {
            die.heroLvUpNode.SetActive(false);
            die.btn_restart.SetActive(true);
        });
    }

    /// <summary>
    /// Each effect has a child "body" with a Text child, where the code writes its numbers and
    /// tips; the line has a LineRenderer and the cooldown animations a SpriteAnimator on the body.
    /// </summary>
    static void BuildEffects()
    {
        foreach (var (path, length) in Effects)
        {
            // Each prefab is named after the last part of its path. It stays inactive and is
            // registered under its full path.
            var go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
            go.SetActive(false);
            go.AddComponent<RectTransform>();
            var effect = go.AddComponent<EffectBase>();
            effect.effectLen = length;
            // Only the fly tips use the top layer; every other effect uses the middle layer.
            effect.layerType = path == "Effect/EffectFlyTips" ? EffectLayerType.Top : EffectLayerType.Middle;
            var body = UI("body", go.transform);
            Add<Text>("text", body.transform);
            if (path == "Effect/Line") body.AddComponent<LineRenderer>();
            if (path.EndsWith("CdAnim"))
            {
                body.AddComponent<Image>();
                var anim = body.AddComponent<SpriteAnimator>();
                // Five frames at 10 per second, so one pass takes half a second.
                anim.frames = Enumerable.Range(0, 5).Select(i => Resources.Load<Sprite>("cd_frame" + i)).ToArray();
                anim.framerate = 10;
            }
            Resources.Register(path, go);
        }

        // The exp effect is built separately. Its controller follows a three-point spline, and
        // reaching the end calls OnEnd.
        var exp = new GameObject("ExpEffect");
        exp.SetActive(false);
        exp.AddComponent<RectTransform>();
        var expEffect = exp.AddComponent<ExpEffect>();
        expEffect.layerType = EffectLayerType.Top;
        expEffect.expFly = Add<SplineController>("expFly", exp.transform);
        expEffect.expFly.Spline = Add<CurvySpline>("spline", exp.transform);
        for (int i = 0; i < 3; i++) Add<CurvySplineSegment>("point" + i, expEffect.expFly.Spline.transform);
        expEffect.expFly.OnEndReached.AddListener(expEffect.OnEnd);
        expEffect.expHit = UI("expHit", exp.transform);
        Resources.Register("Effect/ExpEffect", exp);
    }
}
