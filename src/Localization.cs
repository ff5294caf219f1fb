/*
 * Lazily created singleton that holds the text and sprites for the current language and pushes
 * them to registered UI elements. Each language maps to an XML file in Resources. Reading the file
 * fills textMap with the raw and display text per id, and the display text is reshaped with
 * ArabicFixer for Arabic. Reading also starts async sprite loads, which Update, as a
 * ScheduleItemBase, delivers when done. Changing Language reloads the file and refreshes active
 * registered texts, and lookups of unknown ids fall back to the id for text and to null for
 * images.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ArabicSupport;
using System.Xml;

public class Localization : ScheduleItemBase
{
    public enum LanguageType
    {
        English,
        Chinese,
        Arabic,
    };

    /// <summary>
    /// The current language; its file is loaded once in Init and again on each change through the
    /// setter.
    /// </summary>
    private LanguageType _language;

    private static Localization _instance;

    /// <summary>
    /// Maps each language to the Resources path of its XML file; filled in Init.
    /// </summary>
    private Dictionary<LanguageType, string> lanConfFiles = new Dictionary<LanguageType, string>();

    //注册表 文本平铺
    private Dictionary<string, List<LocalizedBase>> registerTextMap = new Dictionary<string, List<LocalizedBase>>();
    //本地配置表
    private Dictionary<string, KeyValuePair<string, string>> textMap = new Dictionary<string, KeyValuePair<string, string>>();

    //图片平铺
    private Dictionary<string, List<LocalizedImage>> registerImageMap = new Dictionary<string, List<LocalizedImage>>();
    //图片配置表
    private Dictionary<string, Sprite> imageMap = new Dictionary<string, Sprite>();


    /// <summary>
    /// Pending sprite loads and the id each belongs to; Update moves finished ones into imageMap.
    /// </summary>
    private Dictionary<ResourceRequest, string> resRequestMap = new Dictionary<ResourceRequest, string>();

    public static Localization Instance
    {
        get
        {
            if (_instance == null)
            {
                // _instance is set before Init runs, so the Instance references inside Init return
                // this same object instead of recursing.
                _instance = new Localization();
                _instance.Init();
            }
            return _instance;
        }
    }

    public LanguageType Language
    {
        get
        {
            return _language;
        }

        set
        {
            // Setting the current language again does nothing, so nothing is reloaded.
            if (_language == value)
            {
                return;
            }
            _language = value;
            ReadConfigFile(_language);

            foreach (KeyValuePair<string, List<LocalizedBase>> kvp in registerTextMap)
            {
                List<LocalizedBase> registered = kvp.Value;
                foreach (LocalizedBase lText in registered)
                {
                    // Inactive elements are skipped here; LocalizedTextUI and LocalizedText3D pull
                    // their text in OnEnable instead. Unlike Register, an id missing from the new
                    // file shows the id itself.
                    if (lText.isActiveAndEnabled)
                    {
                        if (textMap.ContainsKey(kvp.Key))
                        {
                            lText.SetText(textMap[kvp.Key].Value);
                        }
                        else
                        {
                            lText.SetText(kvp.Key);
                        }
                    }
                }
            }
        }
    }

    private void Init()
    {
        // An Arabic system language starts in English; Arabic is used only when set through
        // Language.
        if (Application.systemLanguage == SystemLanguage.Arabic)
        {
            _language = LanguageType.English;
        }
        else if (Application.systemLanguage == SystemLanguage.ChineseSimplified)
        {
            _language = LanguageType.Chinese;
        }
        else
        {
            _language = LanguageType.English;
        }
        Instance.lanConfFiles.Add(LanguageType.English, "localization/english");
        Instance.lanConfFiles.Add(LanguageType.Chinese, "localization/chinese");
        Instance.lanConfFiles.Add(LanguageType.Arabic, "localization/arabic");

        ReadConfigFile(_language);
    }

    private void ReadConfigFile(LanguageType lan)
    {
        if (!lanConfFiles.ContainsKey(lan))
        {
            Debug.LogError("Not Find Language File With:" + lan);
            return;
        }
        TextAsset langText = Resources.Load<TextAsset>(lanConfFiles[lan]);
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(langText.text);
        XmlNode rootNode = xmlDoc.SelectSingleNode("root");
        XmlNodeList languageNodeList = rootNode.ChildNodes;

        // Only the text map is rebuilt here; sprites for the new language arrive later through
        // Update.
        textMap.Clear();
        foreach (XmlElement languageElement in languageNodeList)
        {
            // Ids must be unique within a file, because Dictionary.Add throws on a repeated id; an
            // entry with no text but an image still queues the image.
            string id = languageElement.GetAttribute("id");
            string txt = languageElement.GetAttribute("text");
            if (txt != null && txt.Length > 0)
            {
                if (lan == LanguageType.Arabic)
                {
                    // The pair keeps the XML text as Key for GetSrcText and the shaped text as
                    // Value for display.
                    textMap.Add(id, new KeyValuePair<string, string>(txt, ArabicFixer.Fix(txt, true, false)));
                }
                else
                {
                    textMap.Add(id, new KeyValuePair<string, string>(txt, txt));
                }
            }
            string img = languageElement.GetAttribute("image");
            if (img != null && img.Length > 0)
            {
                ResourceRequest req = Resources.LoadAsync<Sprite>(img);
                resRequestMap.Add(req, id);
            }
        }
        xmlDoc = null;
        Resources.UnloadAsset(langText);
    }

    //向本地配置表注册本地化UI 当 conf中有该key时则匹配配置文本 否则值为设置的键值
    public void Register(string LanId, LocalizedBase localtext)
    {
        // Registering the same element twice under one id is ignored. If the id has no text yet,
        // the element keeps its current text.
        if (registerTextMap.ContainsKey(LanId))
        {
            List<LocalizedBase> registered = registerTextMap[LanId];
            if (registered.Contains(localtext))
            {
                return;
            }
            registered.Add(localtext);
            if (textMap.ContainsKey(LanId))
            {
                localtext.SetText(textMap[LanId].Value);
            }
        }
        else
        {
            List<LocalizedBase> newList = new List<LocalizedBase>();
            newList.Add(localtext);
            registerTextMap.Add(LanId, newList);
            if (textMap.ContainsKey(LanId))
            {
                localtext.SetText(textMap[LanId].Value);
            }
        }
    }

    //向本地配置表注册本地化UI 当 conf中有该key时则匹配配置图片
    public void Register(string LanId, LocalizedImage localImage)
    {
        // A sprite that has not loaded yet is delivered later by Update to every element
        // registered under the id.
        if (registerImageMap.ContainsKey(LanId))
        {
            List<LocalizedImage> registered = registerImageMap[LanId];
            if (registered.Contains(localImage))
            {
                return;
            }
            registered.Add(localImage);
            if (imageMap.ContainsKey(LanId))
            {
                localImage.SetImage(imageMap[LanId]);
            }
        }
        else
        {
            List<LocalizedImage> newList = new List<LocalizedImage>();
            newList.Add(localImage);
            registerImageMap.Add(LanId, newList);
            if (imageMap.ContainsKey(LanId))
            {
                localImage.SetImage(imageMap[LanId]);
            }
        }
    }

    /// <summary>
    /// Drops only this element from its id, so others sharing the id still get updates.
    /// </summary>
    public void UnRegister(string LanId, LocalizedBase localized)
    {
        if (registerTextMap.ContainsKey(LanId))
        {
            registerTextMap[LanId].Remove(localized);
        }
        if (registerImageMap.ContainsKey(LanId))
        {
            // For a text element the as-cast yields null, so nothing is removed from the image
            // lists.
            registerImageMap[LanId].Remove(localized as LocalizedImage);
        }
    }

    //直接获取本地化文本
    public string GetText(string LanId)
    {
        if (textMap.ContainsKey(LanId))
        {
            return textMap[LanId].Value;
        }
        else
        {
            return LanId;
        }
    }

    //直接获取本地化的图片
    public Sprite GetImage(string LanId)
    {
        if (imageMap.ContainsKey(LanId))
        {
            return imageMap[LanId];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Returns the unshaped XML text; for non-Arabic languages this equals GetText.
    /// </summary>
    public string GetSrcText(string LanId)
    {
        if (textMap.ContainsKey(LanId))
        {
            return textMap[LanId].Key;
        }
        else
        {
            return LanId;
        }
    }

    //直接适配代码中现有的文本 仅处理阿拉伯
    public static string LocalizedText(string text)
    {
        // Reading Instance creates and loads the singleton if it does not exist yet.
        if (Instance.Language == LanguageType.Arabic)
        {
            return ArabicFixer.Fix(text, true, false);
        }
        else
        {
            return text;
        }
    }

    public override void Update(float dt)
    {
        // Finished requests are collected and removed after the loop, because removing from a
        // Dictionary while enumerating it throws.
        List<ResourceRequest> removeList = new List<ResourceRequest>();
        foreach (KeyValuePair<ResourceRequest, string> kvp in resRequestMap)
        {
            string id = kvp.Value;
            if (kvp.Key.isDone)
            {
                // A sprite is pushed to every registered image, active or not; a failed load gives
                // null, which LocalizedImage.SetImage ignores.
                Sprite spr = kvp.Key.asset as Sprite;
                imageMap[id] = spr;
                if (registerImageMap.ContainsKey(id))
                {
                    List<LocalizedImage> registered = registerImageMap[id];
                    foreach (LocalizedImage lImage in registered)
                    {
                        lImage.SetImage(spr);
                    }
                }
                removeList.Add(kvp.Key);
            }
        }
        foreach (ResourceRequest request in removeList)
        {
            resRequestMap.Remove(request);
        }
    }
}
