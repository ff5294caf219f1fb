/*
 * Holds one combatant's stats (blood, attack range, hit and avoid rates, temporary defence) and
 * two lists, buffs and skills, that feed every derived value through CacAttributeValue. An attack
 * runs in phases. The attacker works out damage into its attackTemp fields and copies them onto
 * the target. It then calls its own AttackToBegin, and the target's AttackFromBegin subtracts the
 * damage from blood. The AttackToEnd/AttackFromEnd pair follows: physical and magic attacks run it
 * themselves, while a regular attack needs a separate RegularAttackEnd call. Changes to blood,
 * attack bounds and buffs set _isDirty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

///
/// 角色
/// 
public abstract class Actor
{
    ///
    /// 角色id
    /// 
    public int id;
    ///
    /// 血值
    /// 
    protected ProgressValue _blood;
    ///
    /// 物理攻击下限
    /// 
    protected int _attackMin;
    ///
    /// 物理攻击上限
    /// 
    protected int _attackMax;
    ///
    /// 命中率
    /// 
    public int hitRate;
    ///
    /// 闪避率
    /// 
    public int avoidRate;
    ///
    /// 临时防御值
    /// 
    public int tempDefence;
    ///
    /// 攻击临时技能伤害类型
    /// 
    public AttackType attackTempOnceType;
    /// <summary>
    /// Damage of the attack in progress. The attacker fills it, copies it onto the target, and the
    /// target's AttackFromBegin subtracts it from blood. OnRoundBegin resets it to 0.
    /// </summary>
    public int attackTempOnceDamage;
    /// <summary>
    /// Set when a regular attack fails its hit roll and copied onto the target. Physical and magic
    /// attacks always clear it.
    /// </summary>
    public bool attackTempOnceIsMiss;
    ///
    /// 脏标记
    /// 
    protected bool _isDirty;
    ///
    /// buff列表
    /// 
    public List<Buff> _buffs = new List<Buff>();
    /// <summary>
    /// Skills contribute to attribute values alongside buffs and receive the same round, attack,
    /// death and kill hooks, always after the buffs.
    /// </summary>
    public List<Skill> _skills = new List<Skill>();

    protected Actor()
    {
    }

    ///
    /// 当前血值
    /// 
    public int bloodValue
    {
        get
        {
            return _blood.Value;
        }
        set
        {
            // Assigning the current value returns here, so no hook fires and the dirty flag stays
            // unchanged.
            if (_blood.Value == value)
            {
                return;
            }
            // The hooks get the difference from the requested value, not from what _blood holds
            // afterwards. Example: old 50, set 30, so OnBloodSub(20) runs after _blood.Value has
            // been assigned.
            int oldValue = _blood.Value;
            _blood.Value = value;
            if (value < oldValue)
            {
                OnBloodSub(oldValue - value);
            }
            else
            {
                OnBloodAdd(value - oldValue);
            }
            _isDirty = true;
        }
    }
    /// <summary>
    /// Empty in the base class; called from the bloodValue setter with the positive amount gained.
    /// </summary>
    public virtual void OnBloodAdd(int val)
    {
    }
    /// <summary>
    /// Empty in the base class; AttackFromBegin also calls it with 0 when an attack deals no
    /// damage.
    /// </summary>
    public virtual void OnBloodSub(int val)
    {
    }

    ///
    /// 血值上限
    /// 
    public int bloodMaxValue
    {
        get
        {
            return _blood.MaxValue;
        }
        set
        {
            _blood.MaxValue = value;
            _isDirty = true;
        }
    }

    ///
    /// 是否已经满血状态
    /// 
    public bool bloodIsFull
    {
        get
        {
            return _blood.IsFull;
        }
    }

    public float bloodprogressValue
    {
        get
        {
            return _blood.progressValue;
        }
    }

    ///
    /// 物理攻击下限
    /// 
    public int attackMin
    {
        get
        {
            return _attackMin;
        }
        set
        {
            _attackMin = value;
            _isDirty = true;
        }
    }


    public int attackMax
    {
        get
        {
            return _attackMax;
        }
        set
        {
            _attackMax = value;
            _isDirty = true;
        }
    }

    ///
    /// 死亡状态
    /// 
    public bool IsDead
    {
        get
        {
            // Any value at or below zero counts as dead, including negative blood left by overkill
            // damage.
            return _blood.Value <= 0;
        }
    }

    ///
    /// 脏标记
    /// 
    public bool IsDirty
    {
        get
        {
            return _isDirty;
        }
        set
        {
            _isDirty = value;
        }
    }

    /// <summary>
    /// Null is ignored. Otherwise the skill is taken off the list and handed to
    /// SkillFactory.BackToCache.
    /// </summary>
    public virtual void RemoveSkill(Skill skill)
    {
        if (skill == null)
        {
            return;
        }
        _skills.Remove(skill);
        SkillFactory.BackToCache(skill);
    }

    ///
    /// 是否具有负面buff
    /// 
    public bool HasDBuff()
    {
        // Returns on the first buff whose config is flagged as negative; an empty list gives
        // false.
        foreach (Buff buff in _buffs)
        {
            if (buff.config.isDBuff)
            {
                return true;
            }
        }
        return false;
    }

    public bool HasBuff(int buffId)
    {
        foreach (Buff buff in _buffs)
        {
            if (buff.id == buffId)
            {
                return true;
            }
        }
        return false;
    }

    public void AddBuff(int buffId)
    {
        // A row whose id is 0 is treated as not found.
        BuffConfigRow config = BuffConfig.Get(buffId);
        if (config.id == 0)
        {
            Debug.LogError("buff config row not found with id " + buffId);
            return;
        }

        // Checks run in order: a skill refusing this id, then negative-buff resistance for
        // negative buffs, then an existing buff with the same id. So an actor never holds two
        // buffs with one id through this method.
        if (IsRefuseCustomBuff(buffId))
        {
            Debug.LogError("buff is refused with id " + buffId);
            return;
        }

        if (config.isDBuff && IsRefuseDBuff())
        {
            Debug.LogError("Actor DBuff refused id = " + buffId);
            return;
        }
        if (HasBuff(buffId))
        {
            Debug.LogError("has same buff with id = " + buffId);
            return;
        }
        Buff buff = BuffFactory.Create(buffId);
        if (buff == null)
        {
            Debug.LogError("buff is null from id " + buffId);
            return;
        }
        // The host is set and the buff listed before Init runs, so Init is called on a buff
        // already attached to this actor.
        buff.host = this;
        _buffs.Add(buff);
        buff.Init();
        _isDirty = true;
    }

    public void RemoveBuff(int buffId)
    {
        // Matches are gathered first because RemoveBuff(Buff) removes from _buffs, and changing a
        // list while a foreach walks it throws InvalidOperationException.
        List<Buff> matches = new List<Buff>();
        foreach (Buff buff in _buffs)
        {
            if (buff.id == buffId)
            {
                matches.Add(buff);
            }
        }
        foreach (Buff buff in matches)
        {
            RemoveBuff(buff);
        }
    }

    ///
    /// 移除所有buff
    /// 
    public void RemoveAllBuff()
    {
        // Each buff gets OnRemove and goes back to the factory cache, and the list is cleared once
        // after the loop.
        foreach (Buff buff in _buffs)
        {
            buff.OnRemove();
            BuffFactory.BackToCache(buff);
        }
        _buffs.Clear();
        _isDirty = true;
    }

    ///
    /// 移除所有负面状态
    /// 
    public void RemoveAllDBuff()
    {
        // Same snapshot approach as RemoveBuff(int), so removals don't disturb the enumeration.
        List<Buff> dBuffs = new List<Buff>();
        foreach (Buff buff in _buffs)
        {
            if (buff.config.isDBuff)
            {
                dBuffs.Add(buff);
            }
        }
        foreach (Buff buff in dBuffs)
        {
            RemoveBuff(buff);
        }
    }

    ///
    /// 移除对应效果的buff
    /// 
    public void RemoveBuff(Buff buff)
    {
        // OnRemove runs while the buff is still in _buffs, before it is cached and taken out of
        // the list.
        buff.OnRemove();
        BuffFactory.BackToCache(buff);
        _buffs.Remove(buff);
        _isDirty = true;
    }

    ///
    /// 获取buff
    /// 
    public Buff GetBuff(int buffId)
    {
        foreach (Buff buff in _buffs)
        {
            if (buff.id == buffId)
            {
                return buff;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first skill with the id, or null if none matches.
    /// </summary>
    public virtual Skill GetSkill(int skid)
    {
        foreach (Skill skill in _skills)
        {
            if (skill.id == skid)
            {
                return skill;
            }
        }
        return null;
    }

    ///
    /// 是否能屏蔽某个external的buff
    /// 
    public virtual bool IsRefuseCustomBuff(int buffId)
    {
        // One skill refusing the buff id is enough to block AddBuff.
        foreach (Skill skill in _skills)
        {
            if (skill.IsRefuseCustomBuff(buffId))
            {
                return true;
            }
        }
        return false;
    }

    ///
    /// 是否能抵抗负面状态
    /// 
    public virtual bool IsRefuseDBuff()
    {
        // Uses the largest eDBuffRefuse contribution, so any single positive source grants
        // resistance.
        return CacAttributeValue(ActorAttributeChangeType.eDBuffRefuse, ActorAttributeOverrideType.eMax) > 0;
    }

    /// <summary>
    /// Folds one attribute over all buffs and then all skills. eAddUp sums, e.g. buffs 5 and 3 plus
    /// skill 2 give 10. eMax starts at 0, so negative entries never pull it below 0 and an empty
    /// actor gives 0. eMin starts at int.MaxValue, so an actor with no buffs or skills gives
    /// int.MaxValue. Any other override type returns 0.
    /// </summary>
    public virtual int CacAttributeValue(ActorAttributeChangeType actorAttributeChangeType, ActorAttributeOverrideType actorAttributeOverrideType = ActorAttributeOverrideType.eAddUp)
    {
        if (actorAttributeOverrideType == ActorAttributeOverrideType.eAddUp)
        {
            int value = 0;
            for (int i = _buffs.Count - 1; i >= 0; i--)
            {
                Buff buff = _buffs[i];
                value += buff.GetAttributeChangeValue(actorAttributeChangeType);
            }
            foreach(Skill skill in _skills)
            {
                value += skill.GetAttributeChangeValue(actorAttributeChangeType);
            }
            return value;
        }
        else if (actorAttributeOverrideType == ActorAttributeOverrideType.eMax)
        {
            int value = 0, valueMax = 0;
            for (int i = _buffs.Count - 1; i >= 0; i--)
            {
                Buff buff = _buffs[i];
                value = buff.GetAttributeChangeValue(actorAttributeChangeType);
                if (value > valueMax)
                {
                    valueMax = value;
                }
            }
            foreach (Skill skill in _skills)
            {
                value = skill.GetAttributeChangeValue(actorAttributeChangeType);
                if (value > valueMax)
                {
                    valueMax = value;
                }
            }
            return valueMax;
        }
        else if (actorAttributeOverrideType == ActorAttributeOverrideType.eMin)
        {
            int value = 0, valueMin = int.MaxValue;
            for (int i = _buffs.Count - 1; i >= 0; i--)
            {
                Buff buff = _buffs[i];
                value = buff.GetAttributeChangeValue(actorAttributeChangeType);
                if (value < valueMin)
                {
                    valueMin = value;
                }
            }
            foreach (Skill skill in _skills)
            {
                value = skill.GetAttributeChangeValue(actorAttributeChangeType);
                if (value < valueMin)
                {
                    valueMin = value;
                }
            }
            return valueMin;
        }
        return 0;
    }

    /// <summary>
    /// Example: attackMin 10, attackMax 20, eAttack 3, eAttackMin 1, eAttackMax 2 gives bounds 14
    /// and 25. The result is RangeInt(14, 11), whose end (start + length) is 25.
    /// </summary>
    public RangeInt CacAttackValue()
    {
        int valueAttack = CacAttributeValue(ActorAttributeChangeType.eAttack, ActorAttributeOverrideType.eAddUp);
        int valueMin = CacAttributeValue(ActorAttributeChangeType.eAttackMin, ActorAttributeOverrideType.eAddUp);
        int valueMax = CacAttributeValue(ActorAttributeChangeType.eAttackMax, ActorAttributeOverrideType.eAddUp);
        valueMin = attackMin + valueAttack + valueMin;
        valueMax = attackMax + valueAttack + valueMax;
        return new RangeInt(valueMin, valueMax - valueMin);
    }

    public bool IsRealDamage()
    {
        return CacAttributeValue(ActorAttributeChangeType.eRealDamage, ActorAttributeOverrideType.eMax) > 0;
    }

    /// <summary>
    /// Only buff and skill contributions count; there is no base defence field.
    /// </summary>
    public int CacDefenceValue()
    {
        return CacAttributeValue(ActorAttributeChangeType.eDefence, ActorAttributeOverrideType.eAddUp);
    }

    public int CacTempDefenceValue()
    {
        // Field plus modifiers. ApplyDefences reads and drains the tempDefence field directly
        // rather than calling this.
        int value = CacAttributeValue(ActorAttributeChangeType.eTempDefence, ActorAttributeOverrideType.eAddUp);
        return tempDefence + value;
    }

    public int CacHitValue()
    {
        // Base hitRate plus additive modifiers; compared against the target's CacAvoidValue in
        // RegularAttackBegin.
        int value = CacAttributeValue(ActorAttributeChangeType.eHitRate, ActorAttributeOverrideType.eAddUp);
        return hitRate + value;
    }

    public bool IsMustHit()
    {
        return CacAttributeValue(ActorAttributeChangeType.eMustHit, ActorAttributeOverrideType.eMax) > 0;
    }

    public int CacAvoidValue()
    {
        int value = CacAttributeValue(ActorAttributeChangeType.eAvoidRate, ActorAttributeOverrideType.eAddUp);
        return avoidRate + value;
    }

    /// <summary>
    /// Buffs are walked from the end, so a buff that removes itself during its hook doesn't cause
    /// the next one to be skipped. The per-attack fields are cleared after all hooks have run.
    /// </summary>
    public virtual void OnRoundBegin()
    {
        for (int i = _buffs.Count - 1; i >= 0; i--)
        {
            Buff buff = _buffs[i];
            buff.OnRoundBegin();
        }
        foreach (Skill skill in _skills)
        {
            skill.OnRoundBegin();
        }
        attackTempOnceIsMiss = false;
        attackTempOnceDamage = 0;
    }

    public virtual void OnRoundEnd()
    {
        for (int i = _buffs.Count - 1; i >= 0; i--)
        {
            Buff buff = _buffs[i];
            buff.OnRoundEnd();
        }
        foreach (Skill skill in _skills)
        {
            skill.OnRoundEnd();
        }
    }

    /// <summary>
    /// Passes the cooldown step, 1 by default, to every skill.
    /// </summary>
    public virtual void OnCd(int cdOffset = 1)
    {
        foreach (Skill skill in _skills)
        {
            skill.OnCD(cdOffset);
        }
    }

    /// <summary>
    /// Empty in the base class; ApplyDefences calls it on the target with the amount absorbed by
    /// temporary defence.
    /// </summary>
    public virtual void OnAttackDefenced(Actor from, int defVal)
    {

    }

    protected virtual void AttackToBegin(Actor attackTo)
    {
        for (int i = _buffs.Count - 1; i >= 0; i--)
        {
            Buff buff = _buffs[i];
            buff.OnAttackToBegin(attackTo);
        }
        foreach (Skill skill in _skills)
        {
            skill.OnAttackToBegin(attackTo);
        }
    }

    protected virtual void AttackToEnd(Actor attackTo)
    {
        for (int i = _buffs.Count - 1; i >= 0; i--)
        {
            Buff buff = _buffs[i];
            buff.OnAttackToEnd(attackTo);
        }
        foreach (Skill skill in _skills)
        {
            skill.OnAttackToEnd(attackTo);
        }
    }

    /// <summary>
    /// Damage lands before this actor's buffs and skills see the hit. With zero damage, the setter
    /// would return early on an unchanged value, so OnBloodSub(0) is called directly to make sure
    /// the hook still fires on a miss or a full block.
    /// </summary>
    protected virtual void AttackFromBegin(Actor attackFrom)
    {
        if (attackTempOnceDamage == 0)
        {
            OnBloodSub(0);
        }
        else
        {
            bloodValue = bloodValue - attackTempOnceDamage;
        }
        for (int i = _buffs.Count - 1; i >= 0; i--)
        {
            Buff buff = _buffs[i];
            buff.OnAttackFromBegin(attackFrom);
        }
        foreach (Skill skill in _skills)
        {
            skill.OnAttackFromBegin(attackFrom);
        }
    }

    protected virtual void AttackFromEnd(Actor attackFrom)
    {
        // A target killed by the hit skips its end-of-attack buff and skill hooks.
        if (IsDead)
        {
            return;
        }
        for (int i = _buffs.Count - 1; i >= 0; i--)
        {
            Buff buff = _buffs[i];
            buff.OnAttackFromEnd(attackFrom);
        }
        foreach (Skill skill in _skills)
        {
            skill.OnAttackFromEnd(attackFrom);
        }
    }

    /// <summary>
    /// The amount passes by ref through buffs (last to first) and then skills. Each may reduce it,
    /// and once it reaches 0 or below, no further buff or skill is called. ApplyDefences uses this
    /// with eTempDefence so buffs can absorb damage.
    /// </summary>
    public virtual void OnAttributeConsume(ActorAttributeChangeType changeType, ref int value)
    {
        if (value > 0)
        {
            for (int i = _buffs.Count - 1; i >= 0; i--)
            {
                Buff buff = _buffs[i];
                if (value > 0)
                {
                    buff.OnAttributeConsume(changeType, ref value);
                }
            }
        }
        if (value > 0)
        {
            foreach (Skill skill in _skills)
            {
                if (value > 0)
                {
                    skill.OnAttributeConsume(changeType, ref value);
                }
            }
        }
    }

    ///
    /// 普通攻击开始
    /// 
    public virtual void RegularAttackBegin(Actor attackTo)
    {
        // Cleared first so a miss leaves zero damage behind.
        attackTempOnceDamage = 0;
        attackTempOnceType = AttackType.eRegular;
        // With must-hit, hit and avoid are never compared. This flag only
        // decides whether the attack lands, not whether armour is skipped.
        bool mustHit = IsMustHit();
        // Without must-hit, the hit value minus the target's avoid value must be positive before
        // CommonUtil.IsRandomHit is asked. Example: hit 80, avoid 30 passes 50; hit 30, avoid 80
        // misses with no roll.
        int netHitVal = 0;
        if (!mustHit)
        {
            int hitVal = CacHitValue();
            int avoidVal = attackTo.CacAvoidValue();
            netHitVal = hitVal - avoidVal;
        }
        if (mustHit || (netHitVal > 0 && CommonUtil.IsRandomHit(netHitVal)))
        {
            RangeInt damageRange = CacAttackValue();
            // Unity's integer Random.Range excludes its maximum, so the +1 makes the upper bound
            // reachable. A 14..25 range rolls 14 through 25 inclusive.
            attackTempOnceDamage = UnityEngine.Random.Range(damageRange.start, damageRange.end + 1);
            if (!IsRealDamage())
            {
                ApplyDefences(attackTo);
            }
            attackTempOnceIsMiss = false;
        }
        else
        {
            attackTempOnceIsMiss = true;
            Debug.LogWarning("Miss");
        }
        // Copying the results onto the target lets its AttackFromBegin and hooks read the same
        // damage, type and miss flag.
        attackTo.attackTempOnceIsMiss = attackTempOnceIsMiss;
        attackTo.attackTempOnceDamage = attackTempOnceDamage;
        attackTo.attackTempOnceType = attackTempOnceType;
        // The attacker's hooks run before the target takes damage. The end phase is not run here;
        // the caller must call RegularAttackEnd.
        AttackToBegin(attackTo);
        attackTo.AttackFromBegin(this);
    }
    public virtual void RegularAttackEnd(Actor attackTo)
    {
        AttackToEnd(attackTo);
        attackTo.AttackFromEnd(this);
    }
    /// <summary>
    /// Flat defence is subtracted first, and a negative value raises damage. Buff absorption via
    /// eTempDefence comes next, then the target's tempDefence field is drained. Example: damage 30,
    /// defence 10 leaves 20; buffs absorb 5, leaving 15; tempDefence 8 is used up, leaving 7.
    /// OnAttackDefenced then receives 13, which counts only the temporary absorption and not the
    /// flat defence.
    /// </summary>
    private void ApplyDefences(Actor attackTo)
    {
        int defVal = attackTo.CacDefenceValue();
        attackTempOnceDamage -= defVal;
        int defValTemp = 0;
        if (attackTempOnceDamage < 0)
        {
            attackTempOnceDamage = 0;
        }
        else if (attackTempOnceDamage > 0)
        {
            int damageVal = attackTempOnceDamage;
            attackTo.OnAttributeConsume(ActorAttributeChangeType.eTempDefence, ref attackTempOnceDamage);
            defValTemp = damageVal - attackTempOnceDamage;
        }
        if (attackTempOnceDamage > 0)
        {
            // Damage larger than the field empties it. Otherwise the field keeps the remainder,
            // e.g. tempDefence 20 against 15 leaves 5 and zero damage.
            if (attackTempOnceDamage >= attackTo.tempDefence)
            {
                attackTempOnceDamage -= attackTo.tempDefence;
                defValTemp += attackTo.tempDefence;
                attackTo.tempDefence = 0;
            }
            else
            {
                defValTemp += attackTempOnceDamage;
                attackTo.tempDefence -= attackTempOnceDamage;
                attackTempOnceDamage = 0;
            }
        }
        else
        {
            // Reached when flat defence or buffs already took all damage; the tempDefence field is
            // then left untouched.
            attackTempOnceDamage = 0;
        }

        if (attackTempOnceDamage < 0)
        {
            attackTempOnceDamage = 0;
        }

        if (defValTemp > 0)
        {
            attackTo.OnAttackDefenced(this, defValTemp);
        }
    }

    ///
    /// 物理攻击开始
    /// 
    public virtual void PhysicalAttackBegin(Actor attackTo, int damageEx, bool realDamage = false)
    {
        // No hit roll is made, so this never misses. damageEx is the raw damage, and defences are
        // skipped if either the realDamage argument or the attacker's own IsRealDamage is set. The
        // end phase runs at once.
        attackTempOnceDamage = damageEx;
        attackTempOnceType = AttackType.ePhysical;
        attackTempOnceIsMiss = false;
        if (!realDamage && !IsRealDamage())
        {
            ApplyDefences(attackTo);
        }
        attackTo.attackTempOnceIsMiss = attackTempOnceIsMiss;
        attackTo.attackTempOnceDamage = attackTempOnceDamage;
        attackTo.attackTempOnceType = attackTempOnceType;
        AttackToBegin(attackTo);
        attackTo.AttackFromBegin(this);
        PhysicalAttackEnd(attackTo);
    }

    ///
    /// 物理攻击结束
    /// 
    public virtual void PhysicalAttackEnd(Actor attackTo)
    {
        AttackToEnd(attackTo);
        attackTo.AttackFromEnd(this);
    }

    ///
    /// 魔法攻击开始
    /// 
    public virtual void MagicAttackBegin(Actor attackTo, int damageEx, bool realDamage = false)
    {
        attackTempOnceDamage = damageEx;
        attackTempOnceType = AttackType.eMagic;
        attackTempOnceIsMiss = false;
        // Magic damage adds the attacker's eMagicAttack sum. The realDamage argument only skips
        // the target's eMagicDefence; the attacker's IsRealDamage isn't consulted, and temporary
        // defence is never used here.
        int selfValue = CacAttributeValue(ActorAttributeChangeType.eMagicAttack, ActorAttributeOverrideType.eAddUp);
        attackTempOnceDamage += selfValue;
        if (!realDamage)
        {
            int defValue = attackTo.CacAttributeValue(ActorAttributeChangeType.eMagicDefence, ActorAttributeOverrideType.eAddUp);
            attackTempOnceDamage -= defValue;
        }
        if (attackTempOnceDamage <= 0)
        {
            attackTempOnceDamage = 0;
        }
        else
        {
            // The smallest positive eMagicDamageStatic on the target caps the damage, e.g. 40
            // becomes 10 with a cap of 10. With no contributors, eMin returns int.MaxValue, which
            // never triggers the cap.
            int staticValue = attackTo.CacAttributeValue(ActorAttributeChangeType.eMagicDamageStatic, ActorAttributeOverrideType.eMin);
            if (staticValue > 0 && staticValue < attackTempOnceDamage)
            {
                attackTempOnceDamage = staticValue;
            }
        }

        attackTo.attackTempOnceIsMiss = attackTempOnceIsMiss;
        attackTo.attackTempOnceDamage = attackTempOnceDamage;
        attackTo.attackTempOnceType = attackTempOnceType;
        AttackToBegin(attackTo);
        attackTo.AttackFromBegin(this);
        MagicAttackEnd(attackTo);
    }

    ///
    /// 魔法攻击结束
    /// 
    public virtual void MagicAttackEnd(Actor attackTo)
    {
        AttackToEnd(attackTo);
        attackTo.AttackFromEnd(this);
    }

    ///
    /// 死亡
    /// 
    public virtual void OnDie(Actor from)
    {
        // Buffs get OnDie and the list is then cleared directly, without RemoveBuff, so their
        // OnRemove isn't called here. Skills follow, then the killer, if any, gets OnKill.
        for (int i = _buffs.Count - 1; i >= 0; i--)
        {
            Buff buff = _buffs[i];
            buff.OnDie(from);
        }
        _buffs.Clear();
        foreach (Skill skill in _skills)
        {
            skill.OnDie(from);
        }

        if (from != null)
        {
            from.OnKill(this);
        }
    }

    ///
    /// 自己杀死别人
    /// 
    protected virtual void OnKill(Actor to)
    {
        // Called from the victim's OnDie, after the victim's own buffs and skills have seen the
        // death.
        for (int i = _buffs.Count - 1; i >= 0; i--)
        {
            Buff buff = _buffs[i];
            buff.OnKill(to);
        }
        foreach (Skill skill in _skills)
        {
            skill.OnKill(to);
        }
    }

    public bool IsPoisoning
    {
        get
        {
            //中毒或剧毒状态
            return HasBuff(CommonUtil.PoisoningBuffId1) || HasBuff(CommonUtil.PoisoningBuffId2);
        }
    }

    public bool IsHiding
    {
        get
        {
            // True while the buff with CommonUtil.HidingBuffId is attached.
            return HasBuff(CommonUtil.HidingBuffId);
        }
    }
}
