/*
 * Represents a monster standing on a room cell: its config-driven stats, an optional looping
 * effect, an optional carried skill, and a pool of reused objects per id. Create takes a pooled
 * monster or builds one with its config skills, then Init resets it. OnDie gives the hero
 * experience, clears the cell, drops skills, plays a death effect and pools the object. Cell, move
 * and enable changes are passed on to the monster's skills and buffs. Move locks the story's round
 * while the icon tween runs and unlocks it when the tween completes.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Monstor : Actor
{
    //-----配置
    public MonstorConfigRow config;
    public EffectBase effect;
    private Cell _cell; 	//所在地图格子
    /// <summary>
    /// Assigning a different cell first runs the exit hooks for the old cell, then the enter hooks
    /// for the new one. Init writes _cell directly so that reset fires neither.
    /// </summary>
    public Cell cell
    {
        get
        {
            return _cell;
        }
        set
        {
            if (_cell == value)
            {
                return;
            }
            Cell oldCell = _cell;
            _cell = value;
            if (oldCell != null)
            {
                OnExitCell(oldCell);
            }
            if (value != null)
            {
                OnEnterCell(value);
            }
        }
    }
    public int speed;	//移动速度
    public bool enable;     //是否已激活(行动，可锁定)

    public int dieExp;      //死后贡献经验
    private Skill _carrySkill;      //携带技能,偷袭坏蛋时用
    /// <summary>
    /// Changing the carried skill marks the monster dirty; setting the same value again does
    /// nothing.
    /// </summary>
    public Skill carrySkill
    {
        set
        {
            if (_carrySkill == value)
            {
                return;
            }
            _carrySkill = value;
            _isDirty = true;
        }
        get
        {
            return _carrySkill;
        }
    }
    public bool isTuxi;

    //-------管理
    private static Dictionary<int, List<Monstor>> caches = new Dictionary<int, List<Monstor>>();
    /// <summary>
    /// Config and skills are built only for a new monster; a pooled one keeps the skills it already
    /// had, since BackToCache does not remove them.
    /// </summary>
    public static Monstor Create(int id)
    {
        Monstor monstor = null;
        if (caches.ContainsKey(id))
        {
            List<Monstor> monstorCache = caches[id];
            if (monstorCache.Count > 0)
            {
                monstor = monstorCache[monstorCache.Count - 1];
                monstorCache.RemoveAt(monstorCache.Count - 1);
            }
        }
        if (monstor == null)
        {
            monstor = new Monstor();
            monstor.id = id;
            monstor.config = MonstorConfig.Get(id);
            foreach (int skillId in monstor.config.skill)
            {
                if (skillId == 0)
                {
                    continue;
                }
                MonstorSkill sk = SkillFactory.Create(skillId) as MonstorSkill;
                sk.monstor = monstor;
                monstor._skills.Add(sk);
            }
        }

        monstor.Init();
        return monstor;
    }
    /// <summary>
    /// Resets stats from config, creates and plays the first configured effect if any, re-inits
    /// each skill, and enables the monster, which restores speed.
    /// </summary>
    public void Init()
    {
        _cell = null;
        _blood.Init = config.hpTop;
        attackMin = config.damange.start;
        attackMax = config.damange.end;
        tempDefence = config.defence;
        dieExp = config.exp;
        hitRate = CommonUtil.RandRate;
        avoidRate = 0;
        if (config.effects.Length > 0)
        {
            effect = EffectFactory.Create(config.effects[0]);
            effect.Play();
        }
        else
        {
            effect = null;
        }
        foreach (Skill sk in _skills)
        {
            sk.Init();
        }
        Enable();
    }
    /// <summary>
    /// Hands back the effect and carried skill, removes the monster from its room cell and clears
    /// its buffs; skills stay attached for reuse.
    /// </summary>
    public void BackToCache()
    {
        if (caches.ContainsKey(id))
        {
            caches[id].Add(this);
        }
        else
        {
            List<Monstor> monstorCache = new List<Monstor>();
            monstorCache.Add(this);
            caches.Add(id, monstorCache);
        }
        if (effect != null)
        {
            effect.Back();
            effect = null;
        }
        if (carrySkill != null)
        {
            SkillFactory.BackToCache(carrySkill);
            carrySkill = null;
        }
        //从房间放逐
        Story.curStory.room.SetMonstor(cell, null);
        RemoveAllBuff();
    }
    //死后掉落物品
    private void Drop()
    {
        // The configured hero skill is dropped only while the hero lacks it. Hero.GetSkill also
        // checks room skill cells and the talent skill, so one already on the map blocks the drop.
        int heroSkillDrop = config.heroSkillDrop;
        if (heroSkillDrop != 0 && Story.curStory.hero.GetSkill(heroSkillDrop) == null)
        {
            //掉落英雄技能
            if (cell.skill != null)
            {
                // The monster's cell already holds a skill, so the drop flies to the nearest
                // opened empty cell; with no such cell nothing drops.
                Cell nCell = Story.curStory.room.MinDistanceCellWithOpened(cell, Room.CellContentType.eNone);
                if (nCell != null)
                {
                    Skill skill = SkillFactory.Create(heroSkillDrop);
                    EffectFactory.MoveIcon(skill.config.icon, cell.position, nCell.position, 0.3f, 
                        () =>
                        {
                            Story.curStory.room.SetSkill(nCell, skill);
                            ViewCell view = App.Instance.pageScene.GetViewCell(nCell);
                            view.PlayDrop(skill);
                            CommonUtil.PlayOpenCellEffect(nCell.position);
                        });
                }
            }
            else
            {
                Skill skill = SkillFactory.Create(heroSkillDrop);
                Story.curStory.room.SetSkill(cell, skill);
                ViewCell view = App.Instance.pageScene.GetViewCell(cell);
                view.PlayDrop(skill);
            }
        }
        else if (cell.skill == null)
        {
            // config.drop holds threshold and skill id pairs, and the first threshold above the
            // roll wins. With drop = [300, 5, 800, 7], a roll of 450 fails 300 and passes 800,
            // dropping skill 7; a roll of 900 drops nothing.
            int roll = Random.Range(0, 1001);
            for (int i = 0; i < config.drop.Length; i += 2)
            {
                if (roll < config.drop[i])
                {
                    Skill skill = SkillFactory.Create(config.drop[i + 1]);
                    Story.curStory.room.SetSkill(cell, skill);
                    App.Instance.pageScene.GetViewCell(cell).PlayDrop(skill);
                    break;
                }
            }
        }
        
        DropCarry();
    }
    /// <summary>
    /// The nearest opened empty cell is used, falling back to the monster's own cell. dropSk keeps
    /// the skill for the delayed callback, because carrySkill is cleared at once rather than when
    /// the icon lands.
    /// </summary>
    private void DropCarry() 
    {
        if (carrySkill == null)
        {
            return;
        }
        Skill dropSk = carrySkill;
        Cell toCell = Story.curStory.room.MinDistanceCellWithOpened(cell, Room.CellContentType.eNone);
        if (toCell == null)
        {
            toCell = cell;
        }
        Vector3 viewDst = toCell.position;
        EffectFactory.MoveIcon(dropSk.config.icon, cell.position, viewDst, 0.3f,
            ()=> {
                Story.curStory.room.SetSkill(toCell, dropSk);
                CommonUtil.PlayOpenCellEffect(viewDst);
            });
        carrySkill = null;
    }
    public override void OnDie(Actor from)
    {
        // Order matters: experience is credited at the current cell, the monster leaves the room,
        // drops are placed, the death effect plays at the cell, and only then is the object
        // pooled.
        base.OnDie(from);
        //英雄经验获取
        Story.curStory.hero.AddExp(dieExp, cell);
        //戒掉并清理信息
        Story.curStory.room.SetMonstor(cell, null);
        //掉落物品,特效什么。。
        Drop();
        //死亡特效
        if (id == CommonUtil.BossMonstorId)
        {
            Story.curStory.hasBoss = false;
            EffectBase effect = EffectFactory.Create("Effect/prefabe/FX_Com_BossDead");
            effect.position = cell.position;
            effect.Play();
        }
        else
        {
            EffectBase effect = EffectFactory.Create("Effect/prefabe/FX_Com_Dead");
            effect.position = cell.position;
            effect.Play();
        }
        BackToCache();
    }
    /// <summary>
    /// The death check follows the base attack handling, so a monster killed by this attack dies
    /// once the hit finishes.
    /// </summary>
    protected override void AttackFromEnd(Actor attackFrom)
    {
        base.AttackFromEnd(attackFrom);
        if (IsDead)
        {
            OnDie(attackFrom);
        }
    }
    /// <summary>
    /// A regular attack ends the monster's ambush state.
    /// </summary>
    public override void RegularAttackEnd(Actor attackTo)
    {
        base.RegularAttackEnd(attackTo);
        isTuxi = false;
    }
    //-----------循环

    public virtual void OnNextRoom()
    {
        // Buffs are walked from the end so that a buff removing itself here does not make the loop
        // skip the next one.
        for (int i = _buffs.Count - 1; i >= 0; i--)
        {
            Buff buff = _buffs[i];
            buff.OnNextRoom();
        }
        foreach (Skill sk in _skills)
        {
            sk.OnNextRoom();
        }

    }
    //-------属性
    public bool CanLockCell() 
    {
        // Only an enabled monster that owns the cell-locking skill can lock cells.
        return enable && GetSkill(CommonUtil.MonstorLockCellSkillId) != null;
    }
    /// <summary>
    /// Enable and Disable set speed to the configured value or 0, mark the monster dirty, and
    /// notify each skill, cast as MonstorSkill.
    /// </summary>
    public void Enable()
    {
        enable = true;
        speed = config.speed;
        _isDirty = true;
        foreach (Skill sk in _skills)
        {
            MonstorSkill msk = sk as MonstorSkill;
            msk.OnHostEnable();
        }
    }
    public bool IsDisabled
    {
        get
        {
            return !enable;
        }
    }
    public void Disable()
    {
        enable = false;
        speed = 0;
        _isDirty = true;
        foreach (Skill sk in _skills)
        {
            MonstorSkill msk = sk as MonstorSkill;
            msk.OnHostDisable();
        }
    }

    //--------行为
    //通用移动
    public RawImage Move(Cell from, Cell to, float dt, VoidCallFunc onComplete = null)
    {
        // The source cell is emptied at once, but the monster is placed on the target cell only
        // when the tween completes, before the caller's callback runs.
        Story.curStory.room.SetMonstor(from, null);
        return Move(from.position, to.position, dt, ()=>
        {
            Story.curStory.room.SetMonstor(to, this);
            if (onComplete != null)
            {
                onComplete();
            }
        });
    }
    /// <summary>
    /// The round stays locked from the tween's start until it completes. Meanwhile the monster's
    /// effect is hidden and buffs get OnMoveBegin; on completion the icon is handed back, the
    /// caller's callback runs, the effect reappears at the destination and buffs get OnMoveEnd.
    /// </summary>
    public RawImage Move(Vector3 from, Vector3 to, float dt, VoidCallFunc onComplete = null)
    {
        RawImage icon = EffectFactory.CreateIcon(config.icon);
        icon.transform.position = from;
        Story.curStory.LockRound();
        icon.transform.DOMove(to, dt).onComplete = () =>
        {
            EffectFactory.BackIcon(icon);
            Story.curStory.UnLockRound();
            if (onComplete != null)
            {
                onComplete();
            }
            if (effect != null)
            {
                effect.position = to;
                effect.gameObject.SetActive(true);
            }
            foreach (Buff buff in _buffs)
            {
                buff.OnMoveEnd(from, to, dt);
            }
        };
        if (effect != null)
        {
            effect.gameObject.SetActive(false);
        }
        foreach (Buff buff in _buffs)
        {
            buff.OnMoveBegin(from, to, dt);
        }
        AudioManager.PlayEffect("music/UI_Floor");
        return icon;
    }
    public override void OnBloodAdd(int val)
    {
        base.OnBloodAdd(val);
    }
    public override void OnBloodSub(int val)
    {
        base.OnBloodSub(val);
        // When the hit counts as a miss, the blood number is not shown on the cell.
        if (attackTempOnceIsMiss)
        {
            return;
        }
        //打击特效
        ViewCell view = App.Instance.pageScene.GetViewCell(cell);
        view.PlayMonstorBlood(val);
    }
    /// <summary>
    /// Shows the defended amount as a negative number at the monster's cell and marks that cell
    /// dirty.
    /// </summary>
    public override void OnAttackDefenced(Actor from, int defVal)
    {
        EffectBase eff = EffectFactory.Create("Effect/MonstorDefence");
        eff.position = cell.position;
        eff.transform.GetChild(0).GetChild(0).GetComponent<UnityEngine.UI.Text>().text = (-defVal).ToString();
        eff.Play();
        cell.IsDirty = true;
    }
    //怪物行为
    public virtual void OnOpenCell(Cell openedCell)
    {
        foreach (Skill skill in _skills)
        {
            skill.OnOpenCell(openedCell);
        }
        foreach (Buff buff in _buffs)
        {
            buff.OnOpenCell(openedCell);
        }
    }
    public virtual void OnCloseCell(Cell closeCell)
    {
        foreach (Skill skill in _skills)
        {
            skill.OnCloseCell(closeCell);
        }
        foreach (Buff buff in _buffs)
        {
            buff.OnCloseCell();
        }
    }
    public virtual void OnEnterCell(Cell enterCell)
    {
        foreach (Skill skill in _skills)
        {
            skill.OnEnterCell(enterCell);
        }
    }
    public virtual void OnExitCell(Cell exitCell) 
    {
        foreach (Skill skill in _skills)
        {
            skill.OnExitCell(exitCell);
        }
    }
}
