// The start: a short stand-in for the Unity player. It builds the scene, runs frames, hands typed
// commands to the UI as clicks and pointer events, and prints what the screen shows. Options:
// --seed N fixes Random; --prefs DIR is the folder of the stored values (PlayerPrefs).
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class Program
{
    static App app;
    static Component pressed;
    static Component hovered;

    static int Main(string[] args)
    {
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--seed") UnityEngine.Random.InitState(int.Parse(args[i + 1]));
            if (args[i] == "--prefs") PlayerPrefs.Folder = args[i + 1];
        }
        app = Scene.Build();
        for (int i = 0; i < 500 && !app.pageStart.IsOpen; i++) PlayerLoop.RunFrame();
        string line;
        while ((line = Console.ReadLine()) != null) Run(line.Trim());
        PlayerPrefs.Save();
        return 0;
    }

    static void Frames(float seconds)
    {
        for (int i = 0; i < Math.Max(1, (int)Math.Round(seconds / PlayerLoop.FrameTime)); i++) PlayerLoop.RunFrame();
    }

    static void Run(string line)
    {
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        Console.WriteLine("> " + line);
        if (w[0].StartsWith("#")) return;
        try
        {
            switch (w[0])
            {
                case "wait":
                    Frames(float.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture));
                    break;
                case "show":
                    Show();
                    break;
                case "click":
                    Click(w[1].Split('.')[0], w[1].Split('.')[1], w.Length > 2 ? int.Parse(w[2]) : (int?)null);
                    Frames(0);
                    break;
                case "slot":
                    Slot(int.Parse(w[1]), w.Length > 2 ? w[2] : "click");
                    break;
                default:
                    Board(w[0], int.Parse(w[1]), int.Parse(w[2]));
                    break;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentOutOfRangeException)
        {
            Console.WriteLine("usage: click Page.member [n] | tap|down|up|enter|exit|drag x y | slot i [click|down|up|enter|exit] | wait seconds | show");
        }
    }

    /// <summary>Runs a handler as the engine does: an exception is printed and play goes on.</summary>
    static void Send(Action handler)
    {
        try
        {
            handler();
        }
        catch (Exception e)
        {
            Debug.LogError(e is TargetInvocationException ? e.InnerException : e);
        }
    }

    static bool TouchDisabled()
    {
        if (!app.touchMask.activeSelf) return false;
        Console.WriteLine("(touch disabled)");
        return true;
    }

    /// <summary>A page other than the board and its HUD that is open over the board, if any.</summary>
    static bool BoardCovered()
    {
        var over = Pages().FirstOrDefault(p => p.IsOpen && p != app.pageScene && p != app.pageGame);
        if (app.pageScene.IsOpen && over == null) return false;
        Console.WriteLine(over == null ? "(board not shown)" : "(" + over.GetType().Name + " is open)");
        return true;
    }

    static Page[] Pages()
    {
        return typeof(App).GetFields().Where(f => typeof(Page).IsAssignableFrom(f.FieldType)).Select(f => (Page)f.GetValue(app)).ToArray();
    }

    /// <summary>
    /// A Button or Toggle field of the page (an element n of an array field, the Button of child n
    /// of a Transform field, the Button on a GameObject field), else the page's public method, as
    /// the scene's button wired to it calls it.
    /// </summary>
    static void Click(string pageName, string member, int? n)
    {
        var page = Pages().FirstOrDefault(p => p.GetType().Name == pageName);
        if (page == null || !page.IsOpen)
        {
            Console.WriteLine("(" + pageName + " is not open)");
            return;
        }
        if (TouchDisabled()) return;
        object value = page.GetType().GetField(member, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(page);
        if (value is Array array && n.HasValue) value = array.GetValue(n.Value);
        if (value is Transform parent && n.HasValue) value = parent.GetChild(n.Value).GetComponent<Button>();
        if (value is GameObject go && go.GetComponent<Button>() != null) value = go.GetComponent<Button>();
        if (value is Component c && !c.gameObject.activeInHierarchy)
        {
            Console.WriteLine("(" + member + " is hidden)");
            return;
        }
        if (value is Button button) Send(() => button.onClick.Invoke());
        else if (value is Toggle toggle) Send(() => toggle.isOn = !toggle.isOn);
        else
        {
            var method = page.GetType().GetMethods().FirstOrDefault(m => m.Name == member
                && m.GetParameters().Select(a => a.ParameterType).SequenceEqual(n.HasValue ? new[] { typeof(int) } : Type.EmptyTypes));
            if (method == null) Console.WriteLine("(no " + member + " on " + pageName + ")");
            else Send(() => method.Invoke(page, n.HasValue ? new object[] { n.Value } : null));
        }
    }

    static PointerEventData At(Component target)
    {
        Vector3 p = target.transform.position;
        return new PointerEventData { position = new Vector2(p.x * 100 + Screen.width / 2, p.y * 100 + Screen.height / 2) };
    }

    static void Enter(Component target)
    {
        if (hovered == target) return;
        if (hovered is IPointerExitHandler exit) Send(() => exit.OnPointerExit(At(hovered)));
        hovered = target;
        Send(() => ((IPointerEnterHandler)target).OnPointerEnter(At(target)));
    }

    /// <summary>
    /// Pointer events on a board cell. Release and drag go to the pressed cell, as the engine
    /// sends them, with the position of the cell the pointer is over.
    /// </summary>
    static void Board(string action, int x, int y)
    {
        var cell = app.pageScene.cellsRoot.GetChild(y * 7 + x).GetComponent<ViewCell>();
        switch (action)
        {
            case "tap":
                Board("down", x, y);
                if (pressed != cell) return;
                Frames(0);
                Board("up", x, y);
                break;
            case "down":
                if (TouchDisabled() || BoardCovered()) return;
                Enter(cell);
                pressed = cell;
                Send(() => ((IPointerDownHandler)cell).OnPointerDown(At(cell)));
                break;
            case "up":
                var target = pressed ?? cell;
                pressed = null;
                Send(() => ((IPointerUpHandler)target).OnPointerUp(At(cell)));
                break;
            case "enter":
                Enter(cell);
                break;
            case "exit":
                hovered = null;
                Send(() => ((IPointerExitHandler)cell).OnPointerExit(At(cell)));
                break;
            case "drag":
                Enter(cell);
                if (pressed is IDragHandler drag) Send(() => drag.OnDrag(At(cell)));
                break;
            default:
                throw new FormatException();
        }
        Frames(0);
    }

    /// <summary>Pointer events on skill slot i; up while a board cell is pressed releases it here.</summary>
    static void Slot(int i, string action)
    {
        var slot = app.pageGame.skillsRoot.GetChild(i).GetComponent<ViewSkill>();
        switch (action)
        {
            case "click":
                Slot(i, "down");
                if (pressed != slot) return;
                Frames(0);
                Slot(i, "up");
                return;
            case "down":
                if (TouchDisabled() || BoardCovered()) return;
                Enter(slot);
                pressed = slot;
                Send(() => ((IPointerDownHandler)slot).OnPointerDown(At(slot)));
                break;
            case "up":
                var target = pressed ?? slot;
                pressed = null;
                Send(() => ((IPointerUpHandler)target).OnPointerUp(At(slot)));
                if (target == slot) Send(() => ((IPointerClickHandler)slot).OnPointerClick(At(slot)));
                break;
            case "enter":
                Enter(slot);
                break;
            case "exit":
                hovered = null;
                Send(() => ((IPointerExitHandler)slot).OnPointerExit(At(slot)));
                break;
            default:
                throw new FormatException();
        }
        Frames(0);
    }

    /// <summary>
    /// Each open page with its visible texts (name=text), buttons ([name]) and toggles, the fly
    /// tips, the music, and the board as its cells show it.
    /// </summary>
    static void Show()
    {
        foreach (var page in Pages().Where(p => p.IsOpen && p != app.pageScene))
        {
            var items = page.GetComponentsInChildren<Component>().Select(c =>
                c is Text t && t.text.Length > 0 && !(t.transform.parent.GetComponent<EffectBase>() != null) ? t.gameObject.name + "=" + t.text
                : c is Button ? "[" + c.gameObject.name + "]"
                : c is Toggle toggle ? c.gameObject.name + (toggle.isOn ? ":on" : ":off")
                : null).Where(s => s != null);
            Console.WriteLine(page.GetType().Name + ": " + string.Join(" ", items));
        }
        foreach (var effect in app.effectTopCache.GetComponentsInChildren<EffectBase>().Where(e => e.path == "Effect/EffectFlyTips"))
        {
            Console.WriteLine("tip: " + effect.GetComponentInChildren<Text>().text);
        }
        var music = GameObject.Find("BGM")?.GetComponent<AudioSource>();
        Console.WriteLine("music: " + (music != null && music.isPlaying ? music.clip.name : "none"));
        if (app.touchMask.activeSelf) Console.WriteLine("touch disabled");
        if (!app.pageScene.IsOpen) return;
        Console.WriteLine("slots: " + string.Join(" ", Enumerable.Range(0, app.pageGame.skillsRoot.childCount).Select(i =>
            SlotText(app.pageGame.skillsRoot.GetChild(i).GetComponent<ViewSkill>()))));
        for (int y = 0; y < 8; y++)
        {
            var row = Enumerable.Range(0, 7).Select(x => CellText(app.pageScene.cellsRoot.GetChild(y * 7 + x).GetComponent<ViewCell>()));
            Console.WriteLine("row " + y + ": " + string.Join(" ", row.Select(s => s.PadRight(10))).TrimEnd());
        }
    }

    static string Name(RawImage image)
    {
        return image.texture == null ? "?" : image.texture.name.Substring(image.texture.name.LastIndexOf('/') + 1);
    }

    /// <summary>
    /// A slot shows "_" when empty, "lock" when locked, its skill's icon name, "cdN" while cooling
    /// down, or "hidden" while its cooldown animation hides the icon.
    /// </summary>
    static string SlotText(ViewSkill v)
    {
        if (!v.content.gameObject.activeInHierarchy) return "_";
        if (v.content.transform.localScale.x == 0) return "hidden";
        if (v.cdText.gameObject.activeInHierarchy) return "cd" + v.cdText.text;
        return Name(v.content) == "lockTexture" ? "lock" : Name(v.content);
    }

    /// <summary>
    /// A closed cell is "#" when it cannot be opened and "+" when it can, with "T" when tagged;
    /// an opened one shows its number, or its icon's name with hit points or cooldown, or "_".
    /// </summary>
    static string CellText(ViewCell v)
    {
        string s = "";
        if (v.topImg.gameObject.activeInHierarchy) s = (v.topImg.texture == ViewCell.topCanOpen ? "+" : "#") + (v.tagImg.gameObject.activeInHierarchy ? "T" : "");
        if (v.monstorNum.gameObject.activeInHierarchy) s += Name(v.monstorNum).Replace("num_", "");
        if (v.contentImg.gameObject.activeInHierarchy) s += Name(v.contentImg);
        if (v.cd.gameObject.activeInHierarchy) s += "cd" + v.cdText.text;
        if (v.monstorBloodText.gameObject.activeInHierarchy) s += ":" + v.monstorBloodText.text;
        if (v.leftCnt.gameObject.activeInHierarchy) s += "(" + v.leftCnt.text + ")";
        return s.Length == 0 ? "_" : s;
    }
}
