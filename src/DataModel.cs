/*
 * Keeps the player's saved profile in PlayerPrefs behind a singleton that is created on first use:
 * coins, revive value, audio toggles, play count, unlocked hero ids and the video-watch count. The
 * constructor loads each of these fields once. Every property setter then writes the whole profile
 * back through Saving, so a change is stored as soon as it is assigned. Per-hero level and
 * experience skip the cached fields and read or write keys built from the hero id. A run in
 * progress is saved from Story.curStory and restored into it, with a flag key telling whether such
 * a run exists.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;

public class DataModel
{
    static DataModel() { }
    protected DataModel()
    {
        _gem = PlayerPrefs.GetInt("coin", 0);
        _revive = PlayerPrefs.GetInt("revive", 30);
        int audio_effect_I = PlayerPrefs.GetInt("audio_effect", 1);
        // Booleans are stored as ints: 0 means off and any other value means on.
        _audio_effect = audio_effect_I == 0 ? false : true;
        int audio_music_I = PlayerPrefs.GetInt("audio_music", 1);
        _audio_music = audio_music_I == 0 ? false : true;
        _playCount = PlayerPrefs.GetInt("playCount", 0);

        // The unlock list is stored as ids joined by underscores, so "3_7" parses to [3, 7].
        // Pieces that fail int.TryParse, including empty ones, are skipped.
        string unlockHeroStr = PlayerPrefs.GetString("unlockHero", "1001");
        string[] pieces = unlockHeroStr.Split('_');
        int heroId = 0;
        for (int i = 0; i < pieces.Length; ++i)
        {
            if (int.TryParse(pieces[i], out heroId))
            {
                _unlockHero.Add(heroId);
            }
        }
        // If nothing parsed, 0 is added so the list is never empty. An empty saved string
        // therefore becomes [0] and is saved back as "0".
        if (_unlockHero.Count == 0)
        {
            _unlockHero.Add(0);
        }
        _watch_video_count = PlayerPrefs.GetInt("videoCount", 0);
        // Saving at once writes the loaded values and defaults back for keys that were missing.
        Saving();
    }

    protected static DataModel _instance;
    public static DataModel Instance
    {
        get
        {
            // The protected constructor means outside code gets this shared instance and cannot
            // make another one with new.
            if (_instance == null)
                _instance = new DataModel();
            return _instance;
        }
    }

    protected int _gem = 0;
    public int gem
    {
        get
        {
            return _gem;
        }
        set
        {
            // The setter saves every field, not just this one, and flushes each time.
            _gem = value;
            Saving();
        }
    }
    protected int _revive = 30;
    public int reviveCoin
    {
        get
        {
            return _revive;
        }
        set
        {
            _revive = value;
            Saving();
        }
    }

    protected int _playCount = 0;
    public int playCount
    {
        get
        {
            return _playCount;
        }
        set
        {
            _playCount = value;
            Saving();
        }
    }
    protected bool _audio_music = true;
    public bool isAudioMusicOn
    {
        get
        {
            return _audio_music;
        }
        set
        {
            _audio_music = value;
            Saving();
        }
    }
    protected bool _audio_effect = true;
    public bool isAudioEffectOn
    {
        get
        {
            return _audio_effect;
        }
        set
        {
            _audio_effect = value;
            Saving();
        }
    }
    protected List<int> _unlockHero = new List<int>();
    public void SetUnlockHero(int heroId)
    {
        // A duplicate id is ignored, and Saving runs only when the list actually grows.
        if (!_unlockHero.Contains(heroId))
        {
            _unlockHero.Add(heroId);
            Saving();
        }
    }
    public bool isHeroUnlock(int heroId)
    {
        return _unlockHero.Contains(heroId);
    }
    protected int _watch_video_count = 0;
    public int WatchVideoCount
    {
        get
        {
            return _watch_video_count;
        }
        set
        {
            _watch_video_count = value;
            Saving();
        }
    }

    public void SetHeroLevel(int heroId, int lv)
    {
        // The key is the prefix followed by the id, so hero 5 uses "hero_lv_5". An unset key reads
        // back as 0.
        PlayerPrefs.SetInt("hero_lv_" + heroId, lv);
        PlayerPrefs.Save();
    }

    public int GetHeroLevel(int heroId)
    {
        return PlayerPrefs.GetInt("hero_lv_" + heroId, 0);
    }
    public void SetHeroExp(int heroId, int exp)
    {
        PlayerPrefs.SetInt("hero_exp_" + heroId, exp);
        PlayerPrefs.Save();
    }
    public int GetHeroExp(int heroId)
    {
        return PlayerPrefs.GetInt("hero_exp_" + heroId, 0);
    }

    public void Saving()
    {
        PlayerPrefs.SetInt("coin", _gem);
        PlayerPrefs.SetInt("revive", _revive);
        PlayerPrefs.SetInt("audio_effect", _audio_effect == true ? 1 : 0);
        PlayerPrefs.SetInt("audio_music", _audio_music == true ? 1 : 0);
        PlayerPrefs.SetInt("playCount", _playCount);

        string unlockIds = string.Empty;
        // Joins the ids with underscores, so [3, 7] becomes "3_7". An empty list gives an empty
        // string, which the constructor turns back into [0].
        for (int i = 0; i < _unlockHero.Count; ++i)
        {
            if (i > 0)
            {
                unlockIds += "_";
            }
            unlockIds += _unlockHero[i];
        }
        PlayerPrefs.SetString("unlockHero", unlockIds);
        PlayerPrefs.SetInt("videoCount", _watch_video_count);
        PlayerPrefs.Save();
    }

    // 存档
    public bool HasSaveStory()
    {
        // Any nonzero flag counts as a saved run. DeleteSaveStory only resets this flag and leaves
        // the other run keys in place.
        return PlayerPrefs.GetInt("SaveStory", 0) != 0;
    }
    public void DeleteSaveStory()
    {
        PlayerPrefs.SetInt("SaveStory", 0);
    }
    public void SaveStory()
    {
        // Story.curStory and its hero must be set before this call. The flag is written after the
        // run data, and a single Save flushes everything.
        Story story = Story.curStory;
        Hero hero = Story.curStory.hero;
        PlayerPrefs.SetInt("HeroId", hero.id);
        PlayerPrefs.SetString("Hero", hero.Serialize());
        PlayerPrefs.SetInt("Depth", story.depth);
        PlayerPrefs.SetInt("StepVal", story.step.Value);
        PlayerPrefs.SetInt("StepMax", story.step.MaxValue);
        PlayerPrefs.SetInt("gameGold", story.gold);
        PlayerPrefs.SetInt("SaveStory", 1);

        PlayerPrefs.Save();
    }
    public void ReadStory()
    {
        int heroId = PlayerPrefs.GetInt("HeroId", 0);
        string info = PlayerPrefs.GetString("Hero", string.Empty);
        Story story = Story.curStory;
        // The hero is rebuilt from its id before its serialized state is applied. Deserialize gets
        // an empty string if nothing was saved.
        story.hero = Hero.Create(heroId);
        story.hero.Deserialize(info);
        story.depth = PlayerPrefs.GetInt("Depth", 0);
        story.step.MaxValue = PlayerPrefs.GetInt("StepMax", 0);
        story.step.Value = PlayerPrefs.GetInt("StepVal", 0);
        story.gold = PlayerPrefs.GetInt("gameGold", 0);
    }
}
