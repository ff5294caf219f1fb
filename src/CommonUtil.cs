/*
 * Holds the game's fixed numbers and resource paths: starting amounts, skill, buff and monster
 * ids, and effect and audio paths. It also has small helpers that roll chances, play effects made
 * through EffectFactory, show a first-time info page, and sort skill ids into groups. The helpers
 * keep no state apart from the PlayerPrefs flags set by ShowFirstGuid.
 */
using UnityEngine;

public static  class CommonUtil 
{
    public const int InitGem = 0;
    public const int InitReviveCoin = 30;
    public const int InitGold = 0;
    public const int InitStep = 120;

    public const int BossMonstorId= 1056;
    /// <summary>
    /// 盾牌道具技能ID
    /// </summary>
    public const int DunPaiPropSkillId = 30011;
    /// <summary>
    /// 钥匙道具技能ID
    /// </summary>
    public const int KeyPropSKillId = 30013;
    /// <summary>
    /// 宝箱道具技能ID
    /// </summary>
    public const int BoxPropSkillId = 30022;

    public const int OpenedNextRoomPropSkillId = 30023;
    public const int NextRoomDoor1 = 30024;
    public const int NextRoomDoor2 = 30053;
    public const int NextRoomDoor3 = 30054;

    public const int PoisoningBuffId1 = 1001;
    public const int PoisoningBuffId2 = 1005;

    public const int HidingBuffId = 1008;

    public const int MonstorMoveAfterAttackFromSkillId = 10016;
    public const int MonstorLockCellSkillId = 10017;

    public const int GameShopId = 30025;

    public const int FlyShootPropSkill = 30039;
    public const int XianjinPropSkill = 30030;
    public const int HuoBaPropSkill = 30012;

    public const int BigFireBallSkill = 20008;
    public const int SuckBloodHeroSkill = 20006;

    public const int UnknowNumberAll = 10029;
    public const int UnknowNumberNB = 10030;
    public const int StonePropSkillId = 30055;

    public const string EffectFindMonstor = "Effect/prefabe/FX_Com_Find";
    public const string EffectFlyTips = "Effect/EffectFlyTips";
    public const string EffectOpenCell = "Effect/prefabe/FX_Com_Dust";

    public  const string AudioOpenShop = "music/UI_Shop";
    public  const string AudioBuyItem = "music/UI_GoldRose";
    public  const string AudioPropOut = "music/UI_Props";
    public  const string AudioPropSelected = "music/UI_PropsDestroy";
    public  const string AudioPropsDestory = "music/UI_PropsDestroy";
    public  const string AudioChageTab = "music/UI_Tab";
    public  const string AudioAttackMonstor = "music/UI_AttackMonster";
    public  const string AudioMonstorOut = "music/UI_MonsterAppeared";
    public  const string AudioMonstorDead = "music/UI_MonsterDeath";
    public  const string AudioStepAdd = "music/UI_TurnBack";
    public  const string AudioSetSkillToSlot = "music/UI_slot";
    public  const string AudioDragSkill = "music/UI_DragSkill";
    public  const string AudioGoldPick = "music/UI_GoldPick";
    public  const string AudioGoldAdd = "music/UI_GoldRose";
    public  const string AudioOpenCell = "music/UI_Floor";
    public  const string AudioBigButton = "music/UI_Button";
    public  const string AudioKeyOpenSucc = "music/UI_TheLock";
    public  const string AudioKeyOpenFail = "music/UI_lockFailure";
    public  const string AudioUseBook = "music/UI_Skill_book";
    public  const string AudioSkillCDing = "music/UI_UsingFailure";
    public  const string AudioLevelUp = "music/UI_UpLv";
    public  const string AudioMonstorAttackHero = "music/UI_MonsterAttack";
    public  const string AudioNextRoom = "music/UI_Stairs";
    public  const string AudioHPAdd = "music/UI_HpRecovery";
    public  const string AudioHeroDead = "music/UI_HeroDead";




    /// <summary>
    /// IsRandomHit measures chances against this scale, in parts per thousand.
    /// </summary>
    public const int RandRate = 1000;
    public static bool IsRandomHit(int val)
    {
        // Random.Range with int bounds leaves out the maximum, so the roll falls in 0..999. A val
        // of 250 hits 25% of the time, a val of 0 or less never hits, and a val of 1000 or more
        // always hits.
        return Random.Range(0, RandRate) < val;
    }

    public static void ShowFlyTips(string tips)
    {
        EffectBase eb = EffectFactory.Create(EffectFlyTips);
        // The tips prefab needs a Text component on its first child's first child, or GetComponent
        // returns null and the assignment throws.
        eb.transform.GetChild(0).GetChild(0).GetComponent<UnityEngine.UI.Text>().text = tips;
        eb.transform.localPosition = Vector3.zero;
        eb.Play(true);
    }

    /// <summary>
    /// Spawns the find effect at a world position and plays it with audio.
    /// </summary>
    public static void PlayFindEffect(Vector3 position)
    {
        EffectBase eb = EffectFactory.Create(EffectFindMonstor);
        eb.position = position;
        eb.Play(true);
    }

    /// <summary>
    /// audioEnable is passed through to Play, so callers can open several cells without stacking
    /// sounds.
    /// </summary>
    public static void PlayOpenCellEffect(Vector3 position,bool audioEnable = true)
    {
        EffectBase eb = EffectFactory.Create(EffectOpenCell);
        eb.position = position;
        eb.Play(audioEnable);
    }

    public static bool IsGameShop(Skill skill)
    {
        // A null skill counts as not being the shop.
        if (skill == null)
            return false;

        return GameShopId == skill.id;
    }

    public static void ShowFirstGuid(Monstor monstor)
    {
        // Each monster id gets its own PlayerPrefs key, so a monster's info page opens only the
        // first time it is met on this device.
        string seenKey = "g_m_" + monstor.id;
        if( PlayerPrefs.GetInt(seenKey,0) == 0)
        {
            App.Instance.pageMonstorInfo.Show(monstor);
            // The flag is written after Show, so the page counts as seen once it has opened.
            PlayerPrefs.SetInt(seenKey,1);
        }
    }

    public static void ShowFirstGuid(Skill skill)
    {
        // Skills use a separate "g_s_" key prefix, so a skill id and a monster id with the same
        // number do not share one flag.
        string seenKey = "g_s_" + skill.id;
        if (PlayerPrefs.GetInt(seenKey, 0) == 0)
        {
            App.Instance.pageSkillInfo.Show(skill);
            PlayerPrefs.SetInt(seenKey, 1);
        }
    }

    public static bool CanOpenAllCellFromSkill(int skId)
    {
        // Only these two skill ids qualify.
        if(skId == HuoBaPropSkill  ||  skId == BigFireBallSkill)
        {
            return true;
        }
        return false;
    }

    public static bool IsDoor(int skId)
    {
        // Any of the three door ids counts as a door.
        if(skId == NextRoomDoor1
            || skId == NextRoomDoor2
            || skId == NextRoomDoor3)
        {
            return true;
        }
        return false;
    }
}
