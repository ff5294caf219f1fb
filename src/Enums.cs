/// <summary>
/// Message types carried by MessageAggregator; cast to int as dictionary keys.
/// </summary>
public enum MessageMonitorType
{
    HeroLevelUp,
    OpenGameShop,
}

public enum SkillType
{
    eHero,
    eMonstor,
    eProps,
}

/// <summary>
/// Kind of the attack an actor is performing, kept in Actor.attackTempOnceType.
/// </summary>
public enum AttackType
{
    eRegular,
    ePhysical,
    eMagic,
}

/// <summary>
/// Level-up choices are the values 1 to 6, in the order of PageLevelUp.iconAll; eDefence lies
/// outside them and is only a fly target.
/// </summary>
public enum PlayerAttributeType
{
    eAttack = 1,
    eHpTop = 2,
    eHpRestore = 3,
    eDefenceRestore = 4,
    eStepRestore = 5,
    eSkillSlot = 6,
    eDefence = 7,
}

public enum ActorAttributeChangeType
{
    eAttack,
    eAttackMin,
    eAttackMax,
    eRealDamage,
    eDefence,
    eTempDefence,
    eHitRate,
    eMustHit,
    eAvoidRate,
    eMagicAttack,
    eMagicDefence,
    eMagicDamageStatic,
    eDBuffRefuse,
    eStepStaticCost,
    eTuxiRefuse,
}

public enum ActorAttributeOverrideType
{
    eAddUp,
    eMax,
    eMin,
}

/// <summary>
/// Middle effects sit on the board layer (effectSceneCache); Top ones above the pages.
/// </summary>
public enum EffectLayerType
{
    Middle,
    Top,
}
