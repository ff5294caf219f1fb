/*
 * Tests how stored preferences are parsed, how ProgressValue clamps its value and maximum, how the
 * config readers fall back for out-of-range ids, and how switching the Localization language
 * updates localized components. The tests share global state: PlayerPrefs, GameState.Load and the
 * Localization singleton. The finally blocks restore that state even when an assertion fails.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// xUnit does not run tests in the same collection in parallel, so these tests do not interleave
/// their changes to the shared global state.
/// </summary>
[Collection("Game state")]
public class StoredRulesTests
{
    class FreshModel : DataModel
    {
    }

    /// <summary>
    /// The prefs must be written before the model is constructed, because the assertions read the
    /// values back through the new instance.
    /// </summary>
    static DataModel Stored(string unlockHero, int music, int effect)
    {
        PlayerPrefs.SetString("unlockHero", unlockHero);
        PlayerPrefs.SetInt("audio_music", music);
        PlayerPrefs.SetInt("audio_effect", effect);
        return new FreshModel();
    }

    [Fact]
    public void DataModelParsesStoredValues()
    {
        GameState.Load();
        // This instance is captured before Stored overwrites the prefs, and the finally block
        // calls its Saving.
        var model = DataModel.Instance;
        try
        {
            // The test expects underscore-separated ids, with the non-numeric and empty parts
            // dropped and the cleaned list written back. A stored 0 means off and any nonzero
            // value, such as 2, means on.
            var mixed = Stored("1002_x__1003", 0, 2);
            Assert.True(mixed.isHeroUnlock(1002));
            Assert.True(mixed.isHeroUnlock(1003));
            Assert.False(mixed.isHeroUnlock(1001));
            Assert.False(mixed.isAudioMusicOn);
            Assert.True(mixed.isAudioEffectOn);
            Assert.Equal("1002_1003", PlayerPrefs.GetString("unlockHero", null));

            // An empty string yields a single unlocked hero 0, and "0" is written back.
            var empty = Stored("", 1, 0);
            Assert.True(empty.isHeroUnlock(0));
            Assert.False(empty.isHeroUnlock(1001));
            Assert.True(empty.isAudioMusicOn);
            Assert.False(empty.isAudioEffectOn);
            Assert.Equal("0", PlayerPrefs.GetString("unlockHero", null));
        }
        finally
        {
            model.Saving();
        }
    }

    [Fact]
    public void ProgressValueClampsAndTracksProgress()
    {
        var p = new ProgressValue();
        // A negative Init clamps both Value and MaxValue to 0. A zero maximum counts as full and
        // gives progress 0 rather than dividing by zero.
        p.Init = -5;
        Assert.Equal(0, p.Value);
        Assert.Equal(0, p.MaxValue);
        Assert.True(p.HasMax && p.IsFull);
        Assert.Equal(0f, p.progressValue);

        p.Init = 120;
        Assert.Equal(120, p.Value);
        Assert.Equal(1f, p.progressValue);
        p.Value = 30;
        // 30 / 120 gives 0.25.
        Assert.Equal(0.25f, p.progressValue);
        Assert.False(p.HasMax || p.IsFull);
        p.Value = 500;
        Assert.Equal(120, p.Value);
        p.Value = -1;
        Assert.Equal(0, p.Value);
        Assert.Equal(0f, p.progressValue);

        p.Value = 80;
        // Lowering the maximum below the value leaves Value at 80. Only the self-assignment on the
        // next lines re-clamps it to 50 and sets HasMax.
        p.MaxValue = 50;
        Assert.Equal(80, p.Value);
        Assert.True(p.IsFull);
        Assert.False(p.HasMax);
        p.Value = p.Value;
        Assert.Equal(50, p.Value);
        Assert.True(p.HasMax);
        p.MaxValue = -3;
        Assert.Equal(0, p.MaxValue);
        Assert.Equal(0f, p.progressValue);
    }

    [Fact]
    public void ConfigReadersFallBack()
    {
        GameState.Load();
        // Rooms 4 and 6 share one monstor reference. Id 1200 falls back to id 999, and
        // non-positive ids give empty entries.
        Assert.Equal(5, RoomConfig.Get(5).id);
        Assert.Same(RoomConfig.Get(4).monstor, RoomConfig.Get(6).monstor);
        Assert.Equal(999, RoomConfig.Get(1200).id);
        Assert.Equal(0, RoomConfig.Get(0).id);
        Assert.Null(RoomConfig.Get(-2).monstor);

        Assert.Equal(10, ReviveConfig.Get(1).price);
        // Revive ids past 4 reuse the price 80.
        Assert.Equal(80, ReviveConfig.Get(4).price);
        Assert.Equal(80, ReviveConfig.Get(9).price);
        Assert.Equal(0, ReviveConfig.Get(0).price);

        Assert.Equal(30, SkillSlotPriceConfig.Get(0).goldPrice);
        Assert.Equal(16, SkillSlotPriceConfig.Get(4).gemPrice);
        Assert.Equal(0, SkillSlotPriceConfig.Get(5).goldPrice);
        Assert.Equal(0, SkillSlotPriceConfig.Get(-1).goldPrice);

        // Hero exp entry 25 has exp 0 but reward 6, and 26 is past the table.
        Assert.Equal(175, HeroExpConfig.Get(5).exp);
        Assert.Equal(1, HeroExpConfig.Get(5).star);
        Assert.Equal(0, HeroExpConfig.Get(25).exp);
        Assert.Equal(6, HeroExpConfig.Get(25).reward);
        Assert.Null(HeroExpConfig.Get(26).icon);
        Assert.Equal(10, LevelUpConfig.Get(1).exp);
        Assert.Equal(135, LevelUpConfig.Get(15).exp);
        Assert.Equal(0, LevelUpConfig.Get(16).exp);

        Assert.Equal("Wanderer", LanguageConfig.Language(301001));
        // An unknown language id returns the number itself as text, while Get returns an empty
        // entry with id 0.
        Assert.Equal("99999", LanguageConfig.Language(99999));
        Assert.Equal(0, LanguageConfig.Get(99999).id);
    }

    [Fact]
    public void LanguageSwitchesTextsAndLocalizedComponents()
    {
        GameState.Load();
        var label = new GameObject("label");
        // Each object starts inactive, so its localized component takes the language set below
        // when it is enabled.
        label.SetActive(false);
        var text = label.AddComponent<Text>();
        label.AddComponent<LocalizedTextUI>().languageId = "ui_start";
        var mesh = new GameObject("mesh");
        mesh.SetActive(false);
        var text3D = mesh.AddComponent<TextMesh>();
        mesh.AddComponent<LocalizedText3D>().languageId = "ui_back";
        var hidden = new GameObject("hidden");
        hidden.SetActive(false);
        var hiddenText = hidden.AddComponent<Text>();
        hidden.AddComponent<LocalizedTextUI>().languageId = "ui_heroes";
        Localization.Instance.Language = Localization.LanguageType.English;
        label.SetActive(true);
        mesh.SetActive(true);
        hidden.SetActive(true);
        // The hidden object keeps its English text while inactive, and it picks up the new
        // language only when reactivated.
        hidden.SetActive(false);
        var twin = new GameObject("twin");
        twin.SetActive(false);
        twin.AddComponent<Text>();
        var twinText = twin.AddComponent<LocalizedTextUI>();
        twinText.languageId = "ui_start";
        twin.SetActive(true);
        // Because OnDestroy is non-public, it is invoked through reflection, which runs the
        // component's teardown without destroying the object.
        typeof(LocalizedBase).GetMethod("OnDestroy", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(twinText, null);
        twin.SetActive(false);
        try
        {
            Assert.Equal("Start", text.text);
            Assert.Equal("Back", text3D.text);
            Assert.Equal("Heroes", hiddenText.text);
            Assert.Equal("no_such_id", Localization.Instance.GetText("no_such_id"));

            Localization.Instance.Language = Localization.LanguageType.Chinese;
            Assert.Equal("开始", text.text);
            Assert.Equal("返回", text3D.text);
            Assert.Equal("流浪者", LanguageConfig.Language(301001));
            Assert.Equal("Heroes", hiddenText.text);
            hidden.SetActive(true);
            Assert.Equal("英雄", hiddenText.text);

            Localization.Instance.Language = Localization.LanguageType.Arabic;
            Assert.Equal("ابدأ", text.text);
            Assert.Equal("رجوع", text3D.text);
            Assert.Equal("الأبطال", hiddenText.text);
            Assert.Equal("ابدأ", Localization.Instance.GetSrcText("ui_start"));
            // Under Arabic, this id resolves to the English text.
            Assert.Equal("Wanderer", LanguageConfig.Language(301001));
        }
        finally
        {
            Localization.Instance.Language = Localization.LanguageType.English;
        }
        // Restoring English in the finally block updates the label back.
        Assert.Equal("Start", text.text);
    }
}
