/*
 * Holds the player hero's stats, its equipped skill slots, experience and level, and a per-id pool
 * of reused hero objects. Many hooks go through the hero's own skills and buffs via the Actor
 * base, then through the skill of every room cell that is opened, has a skill and is not disabled.
 * Attribute values, consumption, refusal of buffs, cooldown and the kill, attack and death events
 * all follow that pattern. Create must be used instead of new so Init runs, and BackToCache
 * returns the object to the pool. Serialize and Deserialize turn stats and hero skills into a
 * pipe-separated string and back.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class Hero : Actor
{
    //最大技能装备数
    public const int SkillMaxSlot = 8;
    public HeroConfigRow config;        //英雄配置
    public int openedSkillSlotNum;      //当前开启技能格子数目
    public int buySlotNum;              //当前购买格子数目
    /// <summary>
    /// Holds the skills in the equip slots by index; SetSkillByIdx puts each equipped skill in both
    /// this array and _skills, and RemoveSkill clears it from both.
    /// </summary>
    private Skill[] _heroSkills = new Skill[SkillMaxSlot];     //主动技能装备栏
    public int hpRestore;               //每回合结束后回血
    public int stepRestore;             //每次进入下个房间补充的step
    public int defenceRestore;          //每次进入下个房间重置临时皮

    public int level;               //等级
    private ProgressValue _exp;        //经验
    public ProgressValue exp
    {
        get { return _exp; }
    }
    //天赋技能
    public HeroSkill talentSkill;   //可能没有

    /**所选技能**/
    private Skill selectedSkill;
    /// <summary>
    /// Setting a new skill marks the old and new selections dirty. Clearing the selection also
    /// drops the old skill's target and, for a skill that can open all cells, marks every cell
    /// dirty through Cell. Selecting such a skill marks every cell dirty through the current room.
    /// Setting the same skill again does nothing.
    /// </summary>
    public Skill SelectedSkill
    {
        set
        {
            if (value == selectedSkill)
            {
                return;
            }
            Skill lastSel = selectedSkill;
            if (lastSel != null)
            {
                lastSel.IsDirty = true;
                if (value == null)
                {
                    if (CommonUtil.CanOpenAllCellFromSkill(lastSel.id))
                    {
                        Cell.SetAllCellDirty();
                    }
                    lastSel.target = null;
                }
            }
            selectedSkill = value;
            if (selectedSkill != null)
            {
                selectedSkill.IsDirty = true;
                if (CommonUtil.CanOpenAllCellFromSkill(selectedSkill.id))
                {
                    Story.curStory.room.SetAllCellDirty();
                }
            }
        }
        get
        {
            return selectedSkill;
        }
    }
    //-------------个人管理
    private static Dictionary<int, List<Hero>> Caches = new Dictionary<int, List<Hero>>();
    /// <summary>
    /// Reuses the most recently cached hero for this id when the pool has one, otherwise builds a
    /// new one; either way Init resets all stats.
    /// </summary>
    public static Hero Create(int id)
    {
        Hero hero = null;
        if (Caches.ContainsKey(id))
        {
            List<Hero> herosCache = Caches[id];
            if (herosCache.Count > 0)
            {
                hero = herosCache[herosCache.Count - 1];
                herosCache.RemoveAt(herosCache.Count - 1);
            }
        }
        if (hero == null)
        {
            hero = new Hero();
        }

        hero.Init(id);
        return hero;
    }
    /// <summary>
    /// Resets level to 1 with the level-1 exp cap, and copies stats, restore amounts and slot
    /// counts from config. It fills the default skills and the talent skill, and clears the dying
    /// flag.
    /// </summary>
    private void Init(int id)
    {
        this.id = id;
        config = HeroConfig.Get(id);
        //初始化经验
        level = 1;
        LevelUpConfigRow levelUpConfig = LevelUpConfig.Get(level);
        _exp.Value = 0;
        _exp.MaxValue = levelUpConfig.exp;
        //初始化报答
        _blood.Init = config.hpTop;
        attackMin = config.damange.start;
        attackMax = config.damange.end;
        tempDefence = config.defence;
        hitRate = CommonUtil.RandRate;
        avoidRate = 0;
        hpRestore = config.hpRestore;
        stepRestore = config.stepResotre;
        defenceRestore = config.defenceRestore;
        //解锁技能格子
        openedSkillSlotNum = config.defaultSkillSlot;
        // The slot count is fixed before the default skills are added, because SetSkillByIdx
        // rejects any index at or past openedSkillSlotNum.
        if (openedSkillSlotNum > SkillMaxSlot)
        {
            openedSkillSlotNum = SkillMaxSlot;
        }
        buySlotNum = 0;

        //添加默认技能
        int idx = 0;
        // Zero ids are skipped without taking a slot; with 2 opened slots and defaults of 5, 0, 7
        // and 9, skills 5 and 7 fill slots 0 and 1 and 9 is dropped by SetSkillByIdx.
        foreach (int skillId in config.defaultSkills)
        {
            if (skillId == 0)
            {
                continue;
            }
            Skill sk = SkillFactory.Create(skillId);
            SetSkillByIdx(idx, sk);
            idx++;
        }
        if (config.talentSkill != 0)
        {
            talentSkill = SkillFactory.Create(config.talentSkill) as HeroSkill;
        }

        isDieing = false;
    }
    //移除技能
    public void RemoveAllSkill()
    {
        // Hands every owned skill back to SkillFactory, then empties both the skill list and the
        // slots; talentSkill is left untouched.
        foreach (Skill skill in _skills)
        {
            SkillFactory.BackToCache(skill);
        }
        _skills.Clear();
        for (int i = 0; i < _heroSkills.Length; i++)
        {
            _heroSkills[i] = null;
        }
    }
    /// <summary>
    /// Besides the base removal, every slot holding this skill is cleared, so the slot array never
    /// keeps a skill the hero no longer owns.
    /// </summary>
    public override void RemoveSkill(Skill skill)
    {
        base.RemoveSkill(skill);
        for (int i = 0; i < _heroSkills.Length; i++)
        {
            if (_heroSkills[i] == skill)
            {
                _heroSkills[i] = null;
            }
        }
    }
    /// <summary>
    /// Buffs and skills are stripped before pooling, so a hero taken back from the pool starts
    /// without them and Init rebuilds its skills.
    /// </summary>
    public void BackToCache()
    {
        RemoveAllBuff();
        RemoveAllSkill();
        if (Caches.ContainsKey(id))
        {
            Caches[id].Add(this);
        }
        else
        {
            List<Hero> herosCache = new List<Hero>();
            herosCache.Add(this);
            Caches.Add(id, herosCache);
        }
    }
    /// <summary>
    /// Writes 13 fixed fields, then a triple of id, cd and slot index for each HeroSkill in
    /// _skills. For example "3|5|2|20|18|10|4|1|4|0|1|2|0|101|0|2" ends with skill 101, cd 0, in
    /// slot 2. Other skill types are not written, nor is talentSkill.
    /// </summary>
    public string Serialize() 
    {
        StringBuilder  data = new StringBuilder();
        data.Append(attackMin.ToString());
        data.Append('|');
        data.Append(attackMax.ToString());
        data.Append('|');
        data.Append(tempDefence.ToString());
        data.Append('|');
        data.Append(bloodMaxValue.ToString());
        data.Append('|');
        data.Append(bloodValue.ToString());
        data.Append('|');
        data.Append(_exp.MaxValue.ToString());
        data.Append('|');
        data.Append(_exp.Value.ToString());
        data.Append('|');
        data.Append(level.ToString());
        data.Append('|');
        data.Append(openedSkillSlotNum.ToString());
        data.Append('|');
        data.Append(buySlotNum.ToString());
        data.Append('|');
        data.Append(hpRestore.ToString());
        data.Append('|');
        data.Append(stepRestore.ToString());
        data.Append('|');
        data.Append(defenceRestore.ToString());
        foreach (Skill skill in _skills)
        {
            if (!(skill is HeroSkill))
            {
                //暂时跳过所有monstorskill
                continue;
            }
            HeroSkill hsk = skill as HeroSkill;
            data.Append('|');
            data.Append(hsk.id.ToString());
            data.Append('|');
            data.Append(hsk.cd.ToString());
            data.Append('|');
            data.Append(GetSkillIdx(hsk).ToString());
        }
        return data.ToString();
    }
    /// <summary>
    /// Reads the fields in the same order Serialize writes them. Any parse or index failure is
    /// caught and ignored, so fields read before it keep their new values and the rest keep the old
    /// ones. Existing skills are not cleared first; each restored skill replaces whatever sits in
    /// its slot.
    /// </summary>
    public void Deserialize(string data) 
    {
        string[] strs = data.Split('|');
        int i = 0;

        try
        {
            attackMin = int.Parse(strs[i++]);
            attackMax = int.Parse(strs[i++]);
            tempDefence = int.Parse(strs[i++]);
            bloodMaxValue = int.Parse(strs[i++]);
            bloodValue = int.Parse(strs[i++]);
            _exp.MaxValue = int.Parse(strs[i++]);
            _exp.Value = int.Parse(strs[i++]);
            level = int.Parse(strs[i++]);
            openedSkillSlotNum = int.Parse(strs[i++]);
            buySlotNum = int.Parse(strs[i++]);
            hpRestore = int.Parse(strs[i++]);
            stepRestore = int.Parse(strs[i++]);
            defenceRestore = int.Parse(strs[i++]);
            // Each step reads one id, cd and slot triple; a slot index of -1, written for a skill
            // outside the slots, or one past the opened slots, is rejected by SetSkillByIdx.
            for (; i < strs.Length; i += 3)
            {
                int skillId = int.Parse(strs[i]);
                HeroSkill sk = SkillFactory.Create(skillId) as HeroSkill;
                sk.cd = int.Parse(strs[i + 1]);
                int idx = int.Parse(strs[i + 2]);
                SetSkillByIdx(idx, sk);
            }
        }
        catch
        {
        }
    }
    //经验修改
    public void AddExp(int value, Cell from)
    {
        // At most one level is gained per call, and the remainder is dropped. With Value 8 of 10,
        // adding 5 gives 13; if the next level's row has exp 15, level rises, Value becomes 0 and
        // MaxValue 15. A next-level row with exp 0 stops levelling, and Value may then stay at or
        // above MaxValue. The page is notified in every case.
        _exp.Value += value;
        if (_exp.Value >= _exp.MaxValue)
        {
            LevelUpConfigRow levelUpConfig = LevelUpConfig.Get(level+1);
            if (levelUpConfig.exp != 0)
            {
                level++;
                _exp.Value = 0;
                _exp.MaxValue = levelUpConfig.exp;
                OnLevelUp();
            }
        }
        App.Instance.pageGame.OnExp(from);
    }
    /// <summary>
    /// Raises the maximum and the current blood by the same amount; a zero amount returns early
    /// with no page update.
    /// </summary>
    public void AddBloodTop(int value, Cell from)
    {
        if (value == 0)
        {
            return;
        }
        bloodMaxValue += value;
        bloodValue += value;
        App.Instance.pageGame.OnBloodAdd(from);
    }
    public void AddBlood(int value, Cell from)
    {
        if (value == 0)
        {
            return;
        }
        bloodValue += value;
        App.Instance.pageGame.OnBloodAdd(from);
    }
    public override void OnBloodSub(int val)
    {
        base.OnBloodSub(val);
        App.Instance.pageGame.OnBloodSub(null);
    }
    private void OnLevelUp()
    {
        ObserverHelper<Hero>.SendMessage(MessageMonitorType.HeroLevelUp, this, new MessageArgs<Hero>(this));
    }
    //技能获取
    public int GetSkillIdx(Skill skill)
    {
        for (int i = 0; i < _heroSkills.Length; i++)
        {
            if (_heroSkills[i] == skill)
            {
                return i;
            }
        }
        return -1;
    }
    /// <summary>
    /// Looks in the hero's own skills first, then at a skill lying on a room cell with that id,
    /// then at the talent skill.
    /// </summary>
    public override Skill GetSkill(int skid)
    {
        Skill ownSkill = base.GetSkill(skid);
        if (ownSkill != null)
        {
            return ownSkill;
        }
        Cell skCell = Story.curStory.room.GetSkillCell(skid);
        if (skCell != null)
        {
            return skCell.skill;
        }
        if (talentSkill != null && talentSkill.id == skid)
        {
            return talentSkill;
        }
        return null;
    }
    //获取所有技能(包括地图中的)
    public List<Skill> GetAllSkills()
    {
        // Returns a new list of the non-null skills in _skills only; room cells and the talent
        // skill are not included.
        List<Skill> skills = new List<Skill>();
        foreach (Skill sk in _skills)
        {
            if (sk != null)
            {
                skills.Add(sk);
            }
        }
        return skills;
    }
    public Skill GetHeroSkillByIdx(int idx)
    {
        if (idx < 0 || idx >= _heroSkills.Length)
        {
            return null;
        }
        return _heroSkills[idx];
    }
    /// <summary>
    /// Returns the first empty opened slot. When all opened slots are full it returns 0, so the
    /// first slot gets replaced, and it returns -1 only when no slot is opened.
    /// </summary>
    public int GetCanSetSlotIdx()
    {
        //计算可放置位置
        for (int i = 0; i < openedSkillSlotNum; i++)
        {
            if (_heroSkills[i] == null)
            {
                return i;
            }
        }
        if (openedSkillSlotNum > 0)
        {
            return 0;
        }
        return -1;
    }
    public bool CanSetSkillByIdx(int idx)
    {
        if (idx < 0 || idx >= openedSkillSlotNum)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Invalid indexes return silently. The slot's old skill is removed before the new one is bound
    /// to the hero, taken off any cell, and added to both the slot array and _skills.
    /// </summary>
    public void SetSkillByIdx(int idx, Skill skill)
    {
        if (!CanSetSkillByIdx(idx))
        {
            return;
        }
        RemoveSkill(_heroSkills[idx]);
        skill.host = this;
        skill.cell = null;
        _heroSkills[idx] = skill;
        _skills.Add(skill);
    }
    //---------------------属性
    public override int CacAttributeValue(ActorAttributeChangeType actorAttributeChangeType, ActorAttributeOverrideType actorAttributeOverrideType = ActorAttributeOverrideType.eAddUp)
    {
        // Combines the hero's own value with the room's. With an own value of 3 and room cells
        // giving 5 and 2, eAddUp gives 3 + 7 = 10, eMax gives 5 and eMin gives 2. Any other
        // override type gives 0.
        int ownValue = base.CacAttributeValue(actorAttributeChangeType, actorAttributeOverrideType);
        int roomValue = CacAttributeValueFromRoom(actorAttributeChangeType, actorAttributeOverrideType);
        if (actorAttributeOverrideType == ActorAttributeOverrideType.eAddUp)
        {
            return (ownValue + roomValue);
        }
        else if (actorAttributeOverrideType == ActorAttributeOverrideType.eMax)
        {
            if (roomValue > ownValue)
            {
                ownValue = roomValue;
            }
            return ownValue;
        }
        else if (actorAttributeOverrideType == ActorAttributeOverrideType.eMin)
        {
            if (roomValue < ownValue)
            {
                ownValue = roomValue;
            }
            return ownValue;
        }
        return 0;
    }
    /// <summary>
    /// A buff is refused if the hero refuses it itself or any opened, enabled room cell's skill
    /// refuses it.
    /// </summary>
    public override bool IsRefuseCustomBuff(int buffId)
    {
        bool refuse = base.IsRefuseCustomBuff(buffId);
        if (refuse)
        {
            return true;
        }
        Room room = Story.curStory.room;
        List<Cell> cells = room.AllCells();
        foreach (Cell cell in cells)
        {
            if (cell.isOpened && cell.skill != null && !cell.disable)
            {
                if (cell.skill.IsRefuseCustomBuff(buffId))
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// For eMax the running maximum starts at 0, so negative cell values never win and an empty
    /// room gives 0. For eMin it starts at int.MaxValue, so with no eligible cells the hero's own
    /// value is kept in the eMin case of CacAttributeValue.
    /// </summary>
    private int CacAttributeValueFromRoom(ActorAttributeChangeType actorAttributeChangeType, ActorAttributeOverrideType actorAttributeOverrideType = ActorAttributeOverrideType.eAddUp)
    {
        Room room = Story.curStory.room;
        if (actorAttributeOverrideType == ActorAttributeOverrideType.eAddUp)
        {
            int total = 0;
            List<Cell> cells = room.AllCells();
            foreach (Cell cell in cells)
            {
                if (cell.isOpened && cell.skill != null && !cell.disable)
                {
                    total += cell.skill.GetAttributeChangeValue(actorAttributeChangeType);
                }
            }
            return total;
        }
        else if (actorAttributeOverrideType == ActorAttributeOverrideType.eMax)
        {
            int cellValue = 0;
            int maxVal = 0;
            List<Cell> cells = room.AllCells();
            foreach (Cell cell in cells)
            {
                Skill sk = cell.skill;
                if (cell.isOpened && sk != null && !cell.disable)
                {
                    cellValue = sk.GetAttributeChangeValue(actorAttributeChangeType);
                    if (cellValue > maxVal)
                    {
                        maxVal = cellValue;
                    }
                }
            }
            return maxVal;
        }
        else if (actorAttributeOverrideType == ActorAttributeOverrideType.eMin)
        {
            int cellValue = 0;
            int minVal = int.MaxValue;
            List<Cell> cells = room.AllCells();
            foreach (Cell cell in cells)
            {
                Skill sk = cell.skill;
                if (cell.isOpened && sk != null && !cell.disable)
                {
                    cellValue = sk.GetAttributeChangeValue(actorAttributeChangeType);
                    if (cellValue < minVal)
                    {
                        minVal = cellValue;
                    }
                }
            }
            return minVal;
        }
        return 0;
    }
    /// <summary>
    /// value is consumed first by the hero's own base handling, then by room cell skills in cell
    /// order, stopping as soon as nothing is left to consume.
    /// </summary>
    public override void OnAttributeConsume(ActorAttributeChangeType changeType, ref int value)
    {
        base.OnAttributeConsume(changeType, ref value);
        if (value > 0)
        {
            Room room = Story.curStory.room;
            List<Cell> cells = room.AllCells();
            foreach (Cell cell in cells)
            {
                if (value <= 0)
                {
                    break;
                }
                if (cell.isOpened && cell.skill != null && !cell.disable)
                {
                    cell.skill.OnAttributeConsume(changeType, ref value);
                }
            }
        }  
    }
    protected override void OnKill(Actor to)
    {
        base.OnKill(to);
        Room room = Story.curStory.room;
        List<Cell> cells = room.AllCells();
        foreach (Cell cell in cells)
        {
            Skill sk = cell.skill;
            if (cell.isOpened && sk != null && !cell.disable)
            {
                sk.OnKill(to);
            }
        }
    }
    /// <summary>
    /// Guards OnDie against running twice, since AttackFromEnd and OnRoundEnd can both call it;
    /// Revive clears it.
    /// </summary>
    private bool isDieing = false;
    /// <summary>
    /// dieTimes, the death hooks and App.OnHeroDie run once per death until Revive resets the flag.
    /// </summary>
    public override void OnDie(Actor from)
    {
        if (isDieing)
        {
            return;
        }
        isDieing = true;
        Story.curStory.dieTimes++;
        base.OnDie(from);
        Room room = Story.curStory.room;
        List<Cell> cells = room.AllCells();
        foreach (Cell cell in cells)
        {
            if (cell.isOpened && cell.skill != null && !cell.disable)
            {
                cell.skill.OnDie(from);
            }
        }
        App.Instance.OnHeroDie();
    }
    /// <summary>
    /// Adds a fixed 10 blood through AddBlood, which notifies the page, then allows OnDie to run
    /// again.
    /// </summary>
    public void Revive()
    {
        AddBlood(10, null);
        isDieing = false;
    }
    protected override void AttackToBegin(Actor attackTo)
    {
        base.AttackToBegin(attackTo);
        Room room = Story.curStory.room;
        List<Cell> cells = room.AllCells();
        foreach (Cell cell in cells)
        {
            Skill sk = cell.skill;
            if (cell.isOpened && sk != null && !cell.disable)
            {
                sk.OnAttackToBegin(attackTo);
            }
        }
    }
    protected override void AttackToEnd(Actor attackTo)
    {
        base.AttackToEnd(attackTo);
        Room room = Story.curStory.room;
        List<Cell> cells = room.AllCells();
        foreach (Cell cell in cells)
        {
            Skill sk = cell.skill;
            if (cell.isOpened && sk != null && !cell.disable)
            {
                sk.OnAttackToEnd(attackTo);
            }
        }
    }
    protected override void AttackFromBegin(Actor attackFrom)
    {
        base.AttackFromBegin(attackFrom);
        Room room = Story.curStory.room;
        List<Cell> cells = room.AllCells();
        foreach (Cell cell in cells)
        {
            Skill sk = cell.skill;
            if (cell.isOpened && sk != null && !cell.disable)
            {
                sk.OnAttackFromBegin(attackFrom);
            }
        }
    }
    /// <summary>
    /// Death is checked only after the room skills have handled the attack, so their reactions run
    /// before OnDie.
    /// </summary>
    protected override void AttackFromEnd(Actor attackFrom)
    {
        base.AttackFromEnd(attackFrom);
        Room room = Story.curStory.room;
        List<Cell> cells = room.AllCells();
        foreach (Cell cell in cells)
        {
            Skill sk = cell.skill;
            if (cell.isOpened && sk != null && !cell.disable)
            {
                sk.OnAttackFromEnd(attackFrom);
            }
        }
        if (bloodValue <= 0)
        {
            OnDie(attackFrom);
        }
    }
    //---------------------
    public virtual void OnStoryBegin()
    {
        // Sets the story's step counter to the configured starting value, replacing any previous
        // value.
        Story.curStory.step.Value = config.initStep;
    }
    /// <summary>
    /// Runs the room-start hook on the hero's own skills and on the talent skill; room cell skills
    /// are not called here.
    /// </summary>
    public virtual void OnRoomBegin()
    {
        //临时护盾是否去除，保留
        foreach (Skill sk in _skills)
        {
            sk.OnRoomBegin();
        }
        if (talentSkill != null)
        {
            talentSkill.OnRoomBegin();
        }
    }
    /// <summary>
    /// Clears all buffs, heals by hpRestore and sets the story's step addition to stepRestore.
    /// tempDefence is raised to defenceRestore but never lowered: 2 becomes 5 when defenceRestore
    /// is 5, while 7 stays 7.
    /// </summary>
    public virtual void OnNextRoom()
    {
        //回血
        RemoveAllBuff();
        AddBlood(hpRestore, null);
        Story.curStory.StepAdd = stepRestore;
        App.Instance.pageGame.OnStepAdd(null);
        if (tempDefence < defenceRestore)
        {
            tempDefence = defenceRestore;
        }
    }
    /// <summary>
    /// Catches deaths from round-end effects such as buff damage, which do not pass through
    /// AttackFromEnd.
    /// </summary>
    public override void OnRoundEnd()
    {
        base.OnRoundEnd();
        if (IsDead)
        {
            OnDie(null);
        }
    }
    public override void OnCd(int cdOffset = 1)
    {
        base.OnCd(cdOffset);
        Room room = Story.curStory.room;
        List<Cell> cells = room.AllCells();
        foreach (Cell cell in cells)
        {
            Skill sk = cell.skill;
            if (cell.isOpened && sk != null && !cell.disable)
            {
                sk.OnCD(cdOffset);
            }
        }
    }
    /// <summary>
    /// Offers one unit of the eTuxiRefuse attribute to be consumed; the result is true only when a
    /// consumer brought it to exactly 0.
    /// </summary>
    public bool TryConsumeTuxi()
    {
        int remaining = 1;
        OnAttributeConsume(ActorAttributeChangeType.eTuxiRefuse, ref remaining);
        if (remaining == 0)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// The attacker is cast to Monstor and the effect is placed at its cell, with the defended
    /// amount shown as a negative number in the effect's nested Text.
    /// </summary>
    public override void OnAttackDefenced(Actor from, int defVal)
    {
        EffectBase eff = EffectFactory.Create("Effect/HeroDefence");
        Monstor mst = from as Monstor;
        eff.position = mst.cell.position;
        eff.transform.GetChild(0).GetChild(0).GetComponent<UnityEngine.UI.Text>().text = (-defVal).ToString();
        eff.Play();
    }
}
