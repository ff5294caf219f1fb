/*
 * Defines the Skill base class that monster, hero and prop skills extend, and SkillFactory, which
 * builds skills by config id and pools them for reuse. A Skill loads its SkillConfigRow and step
 * cost once, in the constructor. Init resets per-use state and runs on every skill that Create
 * hands out, except those whose skillType is eMonstor. Callers invoke Use, which checks CanUse,
 * opens a story round, runs the subclass's OnUse and closes the round, while the other virtual
 * hooks react to cell, round and attack events. Finished skills go back through BackToCache, and
 * Create hands them out again in last-in, first-out order.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// The target, isDraging and cd setters raise _isDirty. isDraging and cd raise it only on an actual
/// change, while target always raises it. IsDirty lets outside code read the flag and reset it.
/// </summary>
public class Skill
{
    protected bool _isDraging;
    protected int _id;
    protected int _cd;
    /// <summary>
    /// Public field, so writing _cell directly bypasses OnExitCell and OnEnterCell. Init relies on
    /// this when it nulls the field.
    /// </summary>
    public Cell _cell;
    protected bool _isDirty = false;
    protected int _cost;
    /// <summary>
    /// CanUse fails at once unless this is true. Passive skills leave it false and act only through
    /// their hooks.
    /// </summary>
    protected bool isActive;
    /// <summary>
    /// Loaded from SkillConfig in the constructor. The setter can swap the row, but _cost keeps the
    /// step value of the row loaded at construction.
    /// </summary>
    protected SkillConfigRow _config;
    public bool enable;
    /// <summary>
    /// When true, CanUse also requires target to be non-null.
    /// </summary>
    public bool needTarget;

    /// <summary>
    /// Set by OnRoundBegin, cleared by OnRoundEnd, and reset by Init.
    /// </summary>
    protected bool inRound;
    /// <summary>
    /// CanUse refuses while this is true. Within this class it is only reset, in Init.
    /// </summary>
    protected bool isUsing;
    public SkillType skillType;
    /// <summary>
    /// 技能的施放者 -可能为空 
    /// </summary>
    public Actor host;

    protected Cell _target;

    /// <summary>
    /// Plain flag with no logic in this class; it is set by skills such as PropSkill30042.
    /// </summary>
    public bool cannotDisableByMonstor;//不能被怪物技能禁用

    /// <summary>
    /// 技能占用的格子
    /// </summary>
    public Cell cell
    {
        get { return _cell; }
        set
        {
            // Assigning the current value is a no-op, so no hooks run.
            if (_cell == value)
            {
                return;
            }
            // _cell already holds the new value when OnExitCell(old) runs, so exit handlers that
            // read cell see the new cell. Moving from A to B calls OnExitCell(A) and then
            // OnEnterCell(B); assigning null calls only the exit hook.
            Cell old = _cell;
            _cell = value;
            if (old != null)
            {
                OnExitCell(old);
            }
            if (value != null)
            {
                OnEnterCell(value);
            }
        }
    }
    /// <summary>
    /// 技能的作用目标 -可能为空
    /// </summary>
    public Cell target
    {
        get { return _target; }
        set
        {
            // There is no equality check, so reassigning the same cell calls OnTargetChange(old,
            // old). In the default hook that clears the highlight and then sets it again, and the
            // skill is marked dirty either way.
            Cell old = _target;
            _target = value;
            OnTargetChange(old,_target);
            _isDirty = true;
        }
    }

    public bool isDraging {
        get { return _isDraging; }
        set
        {
            if (_isDraging == value)
            {
                return;
            }
            _isDraging = value;
            _isDirty = true;
        }
    }

    public int id
    {
        get { return _id; }
    }
    public int cd
    {
        get { return _cd; }
        // Marks the skill dirty only when the value really changes.
        set
        {
            if (_cd == value)
            {
                return;
            }
            _cd = value;
            _isDirty = true;
        }
    }
    /// <summary>
    /// Any code may clear the flag through this setter after acting on it.
    /// </summary>
    public bool IsDirty {
        get { return _isDirty; }
        set { _isDirty = value; }
    }

    public int cost
    {
        get { return _cost; }
    }

    public bool IsActive
    {
        get { return isActive; }
    }

    public SkillConfigRow config
    {
        get { return _config; }
        set
        {
            _config = value;
        }
    }

    /// <summary>
    /// Assumes SkillConfig.Get returns a row for skid, since its step is read at once as the cost.
    /// isDraging goes through its setter, which does nothing here because the field already
    /// defaults to false.
    /// </summary>
    public Skill(int skid)
    {
        _id = skid;
        isDraging = false;
        _config = SkillConfig.Get(_id);
        _cost = _config.step;
        enable = true;
    }
    /// <summary>
    /// Resets per-use state for reuse from the cache. Fields are assigned directly, so no cell or
    /// target hook runs and the dirty flag is left as it was. id, config, cost, enable and
    /// needTarget keep their values.
    /// </summary>
    public virtual void Init()
    {
        inRound = false;
        isUsing = false;
        _target = null;
        _cd = 0;
        _cell = null;
    }
    /// <summary>
    /// 返回角色属性的变化值
    /// </summary>
    /// <param name="changeType"></param>
    /// <returns></returns>
    public virtual int GetAttributeChangeValue(ActorAttributeChangeType changeType)
    {
        return 0;
    }
    /// <summary>
    /// 是否 拒绝执行在我身上的buff,某些怪物的被动技能buff
    /// </summary>
    /// <param name="buffId"></param>
    public virtual bool IsRefuseCustomBuff(int buffId)
    {
        return false;
    }
    /// <summary>
    /// 调整改变的值
    /// </summary>
    /// <returns></returns>
    public virtual void OnAttributeConsume(ActorAttributeChangeType changeType, ref int val)
    {
    }

    public virtual void OnOpenCell(Cell openedCell)
    {

    }
    public virtual void OnCloseCell(Cell closeCell)
    {

    }

    public virtual void OnEnterCell(Cell enterCell)
    {

    }
    public virtual void OnExitCell(Cell exitCell)
    {

    }
    public virtual void OnRoomBegin()
    {

    }
    public virtual void OnNextRoom()
    {

    }
    public virtual void OnRoundBegin()
    {
        inRound = true;
    }
    public virtual void OnRoundEnd()
    {
        inRound = false;
    }
    /// <summary>
    /// Counts down only from a positive cd and clamps at 0. Example: cd 2 with offset 3 gives 0,
    /// and cd 0 stays 0. A negative offset raises a positive cd instead, for instance 2 with -1
    /// gives 3. Every change goes through the cd setter and marks the skill dirty.
    /// </summary>
    public virtual void OnCD(int cdOffset = 1)
    {
        if (cd>0)
        {
            cd -= cdOffset;
            if (cd<0)
            {
                cd = 0;
            }
        }
    }

    public virtual void OnAttackToBegin(Actor attackTo) { }
    public virtual void OnAttackToEnd(Actor attackTo)
    {
    }
    public virtual void OnAttackFromBegin(Actor attackFrom) { }
    public virtual void OnAttackFromEnd(Actor attackFrom)
    {
    }
    public virtual void OnDie(Actor from)
    {
    }
    public virtual void OnKill(Actor to)
    {
    }
    /// <summary>
    /// Default highlighting moves from the old target to the new one. PropSkill30051 overrides this
    /// to highlight a whole neighbourhood.
    /// </summary>
    public virtual void OnTargetChange(Cell oldTarget,Cell newTarget)
    {
        if (oldTarget != null)
        {
            oldTarget.isHightLighted = false;
        }
        if (newTarget != null)
        {
            newTarget.isHightLighted = true;
        }
    }
    public virtual void OnUse(Actor actor)
    {
    }
    /// <summary>
    /// Checks run in order: isActive, then cd, which passes only when it is zero or below, then
    /// target when needTarget is set, and finally isUsing in both branches. Example: an active
    /// skill with cd 1 fails even if a target is chosen.
    /// </summary>
    public virtual bool CanUse(Actor actor)
    {
        if (!IsActive)
        {
            return false;
        }
        if (cd>0)
        {
            return false;
        }
        if (needTarget)
        {
            if (target==null)
            {
                return false;
            }
            return !isUsing;
        }
        return !isUsing;
    }
    /// <summary>
    /// When CanUse fails, Use returns false without opening a round. Otherwise OnUse runs between
    /// RoundBegin and RoundEnd. Many prop OnUse methods pool this instance, so after OnUse only id
    /// is read.
    /// </summary>
    public virtual bool Use(Actor actor = null)
    {
        if (!CanUse(actor))
        {
            return false;
        }
        Story.curStory.RoundBegin();
        OnUse(actor);
        // For the skill whose id equals CommonUtil.OpenedNextRoomPropSkillId, RoundEnd is called
        // with false; every other skill uses the default call.
        if (id==CommonUtil.OpenedNextRoomPropSkillId)
        {
            Story.curStory.RoundEnd(false);
        }
        else
        {
            Story.curStory.RoundEnd();
        }
        return true;
    }
    /// <summary>
    /// Plays config.effects[idx] at position when that index exists and returns the effect. For an
    /// index at or past the end it returns null and plays nothing; for example, idx 0 with an empty
    /// effects array gives null.
    /// </summary>
    public virtual EffectBase OnCustomEffect(int idx, Vector3 position)
    {
        if (config.effects.Length>idx)
        {
            var eff = EffectFactory.Create(config.effects[idx]);
            eff.position = position;
            eff.Play();
            return eff;
        }
        return null;
    }
}

/// <summary>
/// Static builder and pool for all skills, shared across every story.
/// </summary>
public class SkillFactory
{
    /// <summary>
    /// Reuses the most recently returned instance for the id, or else builds a new one through
    /// NewSkill. When the id has no cache entry, a temporary empty list is used and never stored.
    /// </summary>
    public static Skill Create(int id)
    {
        Skill skill;
        List<Skill> skills = null;
        if (!cache.TryGetValue(id,out skills))
        {
            skills = new List<Skill>();
        }
        if (skills.Count>0)
        {
            skill = skills[skills.Count-1];
            skills.RemoveAt(skills.Count-1);
        }
        else
        {
            skill = NewSkill(id);
        }
        // Init runs on every non-null skill except eMonstor ones, so a reused monster skill keeps
        // whatever state it had when it was returned.
        if (skill!=null && skill.skillType != SkillType.eMonstor)
        {
            skill.Init();
        }
        // NewSkill gives null for an unknown id. That is logged here, and null is returned to the
        // caller.
        if (skill==null)
        {
            Debug.LogError("Skill Is Null with cfgId = "+id);
        }
        return skill;
    }
    /// <summary>
    /// Stores the instance under its id without resetting it, since resetting happens in Create.
    /// There is no duplicate check: returning the same object twice lets two later Create calls
    /// hand out that one object.
    /// </summary>
    public static void BackToCache(Skill skill)
    {
        if (cache.ContainsKey(skill.id))
        {
            cache[skill.id].Add(skill);
        }
        else
        {
            var list = new List<Skill>();
            list.Add(skill);
            cache.Add(skill.id,list);
        }
    }
    /// <summary>
    /// Keyed by skill id. Each list acts as a stack, with BackToCache appending and Create removing
    /// from the end.
    /// </summary>
    private static Dictionary<int, List<Skill>> cache = new Dictionary<int, List<Skill>>();
    /// <summary>
    /// Maps ids to classes: 10001–10030 are monster skills, 20001–20019 and 20201–20212 are hero
    /// skills, and 30001–30058 are prop skills. Each case passes the id into the constructor, which
    /// loads the matching config row.
    /// </summary>
    static Skill NewSkill(int id)
    {
        Skill skill;
        switch (id)
        {
            #region 怪物
            case 10001:
                {
                    skill = new MonstorSkill10001(id);
                }
                break;
            case 10002:
                {
                    skill = new MonstorSkill10002(id);
                }
                break;
            case 10003:
                {
                    skill = new MonstorSkill10003(id);
                }
                break;
            case 10004:
                {
                    skill = new MonstorSkill10004(id);
                }
                break;
            case 10005:
                {
                    skill = new MonstorSkill10005(id);
                }
                break;
            case 10006:
                {
                    skill = new MonstorSkill10006(id);
                }
                break;
            case 10007:
                {
                    skill = new MonstorSkill10007(id);
                }
                break;
            case 10008:
                {
                    skill = new MonstorSkill10008(id);
                }
                break;
            case 10009:
                {
                    skill = new MonstorSkill10009(id);
                }
                break;
            case 10010:
                {
                    skill = new MonstorSkill10010(id);
                }
                break;
            case 10011:
                {
                    skill = new MonstorSkill10011(id);
                }
                break;
            case 10012:
                {
                    skill = new MonstorSkill10012(id);
                }
                break;
            case 10013:
                {
                    skill = new MonstorSkill10013(id);
                }
                break;
            case 10014:
                {
                    skill = new MonstorSkill10014(id);
                }
                break;
            case 10015:
                {
                    skill = new MonstorSkill10015(id);
                }
                break;
            case 10016:
                {
                    skill = new MonstorSkill10016(id);
                }
                break;
            case 10017:
                {
                    skill = new MonstorSkill10017(id);
                }
                break;
            case 10018:
                {
                    skill = new MonstorSkill10018(id);
                }
                break;
            case 10019:
                {
                    skill = new MonstorSkill10019(id);
                }
                break;
            case 10020:
                {
                    skill = new MonstorSkill10020(id);
                }
                break;
            case 10021:
                {
                    skill = new MonstorSkill10021(id);
                }
                break;
            case 10022:
                {
                    skill = new MonstorSkill10022(id);
                }
                break;
            case 10023:
                {
                    skill = new MonstorSkill10023(id);
                }
                break;
            case 10024:
                {
                    skill = new MonstorSkill10024(id);
                }
                break;
            case 10025:
                {
                    skill = new MonstorSkill10025(id);
                }
                break;
            case 10026:
                {
                    skill = new MonstorSkill10026(id);
                }
                break;
            case 10027:
                {
                    skill = new MonstorSkill10027(id);
                }
                break;
            case 10028:
                {
                    skill = new MonstorSkill10028(id);
                }
                break;
            case 10029:
                {
                    skill = new MonstorSkill10029(id);
                }
                break;
            case 10030:
                {
                    skill = new MonstorSkill10030(id);
                }
                break;
            #endregion
            #region hero
            case 20001:
                {
                    skill = new HeroSkill20001(id);
                }
                break;
            case 20002:
                {
                    skill = new HeroSkill20002(id);
                }
                break;
            case 20003:
                {
                    skill = new HeroSkill20003(id);
                }
                break;
            case 20004:
                {
                    skill = new HeroSkill20004(id);
                }
                break;
            case 20005:
                {
                    skill = new HeroSkill20005(id);
                }
                break;
            case 20006:
                {
                    skill = new HeroSkill20006(id);
                }
                break;
            case 20007:
                {
                    skill = new HeroSkill20007(id);
                }
                break;
            case 20008:
                {
                    skill = new HeroSkill20008(id);
                }
                break;
            case 20009:
                {
                    skill = new HeroSkill20009(id);
                }
                break;
            case 20010:
                {
                    skill = new HeroSkill20010(id);
                }
                break;
            case 20011:
                {
                    skill = new HeroSkill20011(id);
                }
                break;
            case 20012:
                {
                    skill = new HeroSkill20012(id);
                }
                break;
            case 20013:
                {
                    skill = new HeroSkill20013(id);
                }
                break;
            case 20014:
                {
                    skill = new HeroSkill20014(id);
                }
                break;
            case 20015:
                {
                    skill = new HeroSkill20015(id);
                }
                break;
            case 20016:
                {
                    skill = new HeroSkill20016(id);
                }
                break;
            case 20017:
                {
                    skill = new HeroSkill20017(id);
                }
                break;
            case 20018:
                {
                    skill = new HeroSkill20018(id);
                }
                break;
            case 20019:
                {
                    skill = new HeroSkill20019(id);
                }
                break;
            case 20201:
                {
                    skill = new HeroSkill20201(id);
                }
                break;
            case 20202:
                {
                    skill = new HeroSkill20202(id);
                }
                break;
            case 20203:
                {
                    skill = new HeroSkill20203(id);
                }
                break;
            case 20204:
                {
                    skill = new HeroSkill20204(id);
                }
                break;
            case 20205:
                {
                    skill = new HeroSkill20205(id);
                }
                break;
            case 20206:
                {
                    skill = new HeroSkill20206(id);
                }
                break;
            case 20207:
                {
                    skill = new HeroSkill20207(id);
                }
                break;
            case 20208:
                {
                    skill = new HeroSkill20208(id);
                }
                break;
            case 20209:
                {
                    skill = new HeroSkill20209(id);
                }
                break;
            case 20210:
                {
                    skill = new HeroSkill20210(id);
                }
                break;
            case 20211:
                {
                    skill = new HeroSkill20211(id);
                }
                break;
            case 20212:
                {
                    skill = new HeroSkill20212(id);
                }
                break;
            #endregion
            #region 道具
            case 30001:
                {
                    skill = new PropSkill30001(id);
                }
                break;
            case 30002:
                {
                    skill = new PropSkill30002(id);
                }
                break;
            case 30003:
                {
                    skill = new PropSkill30003(id);
                }
                break;
            case 30004:
                {
                    skill = new PropSkill30004(id);
                }
                break;
            case 30005:
                {
                    skill = new PropSkill30005(id);
                }
                break;
            case 30006:
                {
                    skill = new PropSkill30006(id);
                }
                break;
            case 30007:
                {
                    skill = new PropSkill30007(id);
                }
                break;
            case 30008:
                {
                    skill = new PropSkill30008(id);
                }
                break;
            case 30009:
                {
                    skill = new PropSkill30009(id);
                }
                break;
            case 30010:
                {
                    skill = new PropSkill30010(id);
                }
                break;
            case 30011:
                {
                    skill = new PropSkill30011(id);
                }
                break;
            case 30012:
                {
                    skill = new PropSkill30012(id);
                }
                break;
            case 30013:
                {
                    skill = new PropSkill30013(id);
                }
                break;
            case 30014:
                {
                    skill = new PropSkill30014(id);
                }
                break;
            case 30015:
                {
                    skill = new PropSkill30015(id);
                }
                break;
            case 30016:
                {
                    skill = new PropSkill30016(id);
                }
                break;
            case 30017:
                {
                    skill = new PropSkill30017(id);
                }
                break;
            case 30018:
                {
                    skill = new PropSkill30018(id);
                }
                break;

            case 30019:
                {
                    skill = new PropSkill30019(id);
                }
                break;

            case 30020:
                {
                    skill = new PropSkill30020(id);
                }
                break;

            case 30021:
                {
                    skill = new PropSkill30021(id);
                }
                break;
            case 30022:
                {
                    skill = new PropSkill30022(id);
                }
                break;
            case 30023:
                {
                    skill = new PropSkill30023(id);
                }
                break;
            case 30024:
                {
                    skill = new PropSkill30024(id);
                }
                break;
            case 30025:
                {
                    skill = new PropSkill30025(id);
                }
                break;
            case 30026:
                {
                    skill = new PropSkill30026(id);
                }
                break;
            case 30027:
                {
                    skill = new PropSkill30027(id);
                }
                break;

            case 30028:
                {
                    skill = new PropSkill30028(id);
                }
                break;
            case 30029:
                {
                    skill = new PropSkill30029(id);
                }
                break;
            case 30030:
                {
                    skill = new PropSkill30030(id);
                }
                break;
            case 30031:
                {
                    skill = new PropSkill30031(id);
                }
                break;
            case 30032:
                {
                    skill = new PropSkill30032(id);
                }
                break;
            case 30033:
                {
                    skill = new PropSkill30033(id);
                }
                break;
            case 30034:
                {
                    skill = new PropSkill30034(id);
                }
                break;
            case 30035:
                {
                    skill = new PropSkill30035(id);
                }
                break;
            case 30036:
                {
                    skill = new PropSkill30036(id);
                }
                break;
            case 30037:
                {
                    skill = new PropSkill30037(id);
                }
                break;
            case 30038:
                {
                    skill = new PropSkill30038(id);
                }
                break;
            case 30039:
                {
                    skill = new PropSkill30039(id);
                }
                break;
            case 30040:
                {
                    skill = new PropSkill30040(id);
                }
                break;
            case 30041:
                {
                    skill = new PropSkill30041(id);
                }
                break;
            case 30042:
                {
                    skill = new PropSkill30042(id);
                }
                break;
            case 30043:
                {
                    skill = new PropSkill30043(id);
                }
                break;

            case 30044:
                {
                    skill = new PropSkill30044(id);
                }
                break;

            case 30045:
                {
                    skill = new PropSkill30045(id);
                }
                break;
            case 30046:
                {
                    skill = new PropSkill30046(id);
                }
                break;
            case 30047:
                {
                    skill = new PropSkill30047(id);
                }
                break;
            case 30048:
                {
                    skill = new PropSkill30048(id);
                }
                break;
            // 30049 gets its own class even though it only inherits PropSkill30048, so it is
            // created and pooled under its own id.
            case 30049:
                {
                    skill = new PropSkill30049(id);
                }
                break;
            case 30050:
                {
                    skill = new PropSkill30050(id);
                }
                break;
            case 30051:
                {
                    skill = new PropSkill30051(id);
                }
                break;
            case 30052:
                {
                    skill = new PropSkill30052(id);
                }
                break;
            case 30053:
                {
                    skill = new PropSkill30053(id);
                }
                break;
            case 30054:
                {
                    skill = new PropSkill30054(id);
                }
                break;
            case 30055:
                {
                    skill = new PropSkill30055(id);
                }
                break;
            case 30056:
                {
                    skill = new PropSkill30056(id);
                }
                break;
            case 30057:
                {
                    skill = new PropSkill30057(id);
                }
                break;
            case 30058:
                {
                    skill = new PropSkill30058(id);
                }
                break;
            #endregion
            // Any id outside the listed cases falls here, and Create logs the resulting null.
            default:
                skill = null;
                break;
        }
        return skill;
    }
}
