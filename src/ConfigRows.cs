/*
 * Plain data rows, one struct per table, each keyed by an int id and carrying no logic of its own.
 * Assigning a row copies its ints and strings, but its arrays and dictionaries are references, so
 * a copy shares them with the row it came from, and changing an element through one copy changes
 * it for every other copy.
 */
using System.Collections.Generic;
using UnityEngine;

// Rows of the Config tables, filled by the *Config readers. They are structs: a missing row is
// default, with id 0 and null arrays.

public struct HeroConfigRow
{
    public int id;
    /// <summary>
    /// name and desc are ints here and in MonstorConfigRow and SkillConfigRow, while BuffConfigRow
    /// keeps them as strings.
    /// </summary>
    public int name;
    public int desc;
    public string icon;
    public string image;
    public int hpTop;
    /// <summary>
    /// A RangeInt keeps a start and a length, not a minimum and a maximum: its end is start plus
    /// length, so start 3 with length 4 gives an end of 7.
    /// </summary>
    public RangeInt damange;
    public int hpRestore;
    public int stepResotre;
    public int defence;
    public int defenceRestore;
    public int defaultSkillSlot;
    public int[] defaultSkills;
    public int[] defaultProps;
    public int talentSkill;
    public int talentDesc;
    public int hpTopUp;
    public int damangeTopUp;
    public int hpRestoreUp;
    public int stepRestoreUp;
    public int defenceRestoreUp;
    public int revivePrice;
    public int gemPrice;
    public int[] boxDropFirst;
    public int initStep;
}

public struct MonstorConfigRow
{
    public int id;
    public int name;
    public int desc;
    public string icon;
    public string image;
    public int hpTop;
    public RangeInt damange;
    public int defence;
    public int speed;
    public int heroSkillDrop;
    public int[] drop;
    public int exp;
    public int[] skill;
    public string[] effects;
    public int tipsOrder;
}

public struct SkillConfigRow
{
    public int id;
    public int name;
    public int desc;
    public string icon;
    public int[] param;
    public int cd;
    public int step;
    public int refreshCd;
    public string[] effects;
    public string UseEffects;
    public string TargetEffect;
}

public struct BuffConfigRow
{
    public int id;
    public string name;
    public string desc;
    public string icon;
    public int[] param;
    public bool isDBuff;
    public string[] effects;
}

public struct HeroExpConfigRow
{
    public int id;
    public int exp;
    public int reward;
    public string icon;
    public int star;
}

public struct LevelUpConfigRow
{
    public int id;
    public int exp;
}

public struct GameInShopConfigRow
{
    public int id;
    public int price;
}

public struct SkillSlotPriceConfigRow
{
    public int id;
    public int goldPrice;
    public int gemPrice;
}

public struct ReviveConfigRow
{
    public int id;
    public int price;
}

public struct LanguageConfigRow
{
    public int id;
    public string chinese;
    public string english;
}

public struct RoomDepthExpConfigRow
{
    public int id;
    public int exp;
}

public struct RoomConfigRow
{
    public int id;
    public int[] monstor;
    public RangeInt monstorNum;
    public int[] props;
    public RangeInt propsNum;
    public int[] fixedProps;
    public int fixedShop;
    public int[] doorLimit;
    /// <summary>
    /// propsLimit and monstorsLimit map int keys to int values; in a default row they are null, so
    /// a lookup needs a null check first.
    /// </summary>
    public Dictionary<int, int> propsLimit;
    public RangeInt dontCarryKeyRange;
    public RangeInt carrySkillRange;
    public int[] doors;
    public RangeInt stonesNum;
    public int hollRate;
    public Dictionary<int, int> monstorsLimit;
}
