/*
 * Keeps the 7-by-8 grid of cells for one room and runs its life cycle. RoomBegin loads the depth's
 * config, and Reset scatters monsters, props, a door with keys, stones and at most one holl over
 * the cells outside a small starting block, keeping them in monstorList, skillList and hollCells.
 * StartGame chains RandomMove, which shuffles contents on a timer, into CloseAllOneByOne, which
 * clears the board ring by ring. That ends in OnCloseOneByOneFinished, which deals the kept
 * contents onto random cells and opens the starting block. During play OpenCell recounts neighbour
 * numbers through getNb, sets openability and transport marks, and may move the door.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class Room
{
    /// <summary>
    /// The grid is ColCnt columns by RowCnt rows, 56 cells in all. x runs over columns 0..6 and y
    /// over rows 0..7, and every bounds check in this class tests those ranges.
    /// </summary>
    public const int RowCnt = 8;
    public const int ColCnt = 7;

    /// <summary>
    /// Content filter for the AllCellWith* and RandomCellWith* queries. eNone matches cells with
    /// neither monster nor skill, and eNotNone matches any content. A cell holding both a monster
    /// and a skill is classed only as eMonstor.
    /// </summary>
    public enum CellContentType
    {
        eNone,
        eSkill,
        eMonstor,
        eNotNone,
    }

    /// <summary>
    /// Jagged array indexed [x][y], outer by column. Init fills every slot once from the
    /// constructor, and later rooms reuse these cells through Reset and Clear.
    /// </summary>
    Cell[][] _cells = new Cell[ColCnt][];
	/// <summary>
	/// Loaded by RoomBegin from the story depth. Reset and AutoChangeNextDoorPos both read it, so
	/// they need RoomBegin to have run first.
	/// </summary>
	RoomConfigRow config;

    public Room()
    {
        Init();
    }

    Skill dragSkill;
    public Skill DragSkill
    {
        get
        {
            return dragSkill;
        }
        set
        {
            dragSkill = value;
        }
    }
    public Vector2Int DragDstIdx;
    /// <summary>
    /// Set by Reset to the placed monster with the highest tipsOrder above zero. The first such
    /// monster wins ties, and the field stays null when every tipsOrder is zero or less.
    /// </summary>
    public Monstor needShowTipsMonstor;

    /// <summary>
    /// CloseAllOneByOne sets needStopMove to halt a running RandomMove timer, and StartGame clears
    /// it again. RoomBegin raises waitStart and StartGame lowers it, so the shuffle runs once per
    /// room.
    /// </summary>
    bool needStopMove = false;
    bool waitStart = false;

    /// <summary>
    /// Builds each cell with its own grid index, which the neighbour helpers and distance checks
    /// read back through cell.idx.
    /// </summary>
    void Init()
    {
        for (int x = 0; x < ColCnt; x++)
        {
            _cells[x] = new Cell[RowCnt];
            for (int y = 0; y < RowCnt; y++)
            {
                _cells[x][y] = new Cell();
                _cells[x][y].idx = new Vector2Int(x, y);
            }
        }
    }


    /// <summary>
    /// Indices of the starting block chosen by Reset. OnCloseOneByOneFinished reopens exactly these
    /// cells and may put config.fixedShop on one of them.
    /// </summary>
    List<Vector2Int> openedCells = new List<Vector2Int>();
    /// <summary>
    /// Every cell outside the starting block. Reset fills this list, and OnCloseOneByOneFinished
    /// consumes it without replacement as it deals monsters, skills and the holl back out.
    /// </summary>
    List<Cell> notOpenedCells = new List<Cell>();
    List<Cell> hollCells = new List<Cell>();

    /// <summary>
    /// monstorList and skillList keep what Reset placed on free cells. The contents therefore
    /// survive CloseAllOneByOne nulling the cell fields and can be dealt again afterwards. Skills
    /// given to monsters to carry are held by those monsters and never enter skillList.
    /// </summary>
    List<Monstor> monstorList = new List<Monstor>();
    List<Skill> skillList = new List<Skill>();
    

    /// <summary>
    /// Builds a fresh layout in a fixed order: starting block, monsters, the hero's default props,
    /// a door and its keys, fixed props with their box keys, random props, stones and at most one
    /// holl. Every piece takes a random cell from freeCells and removes it, so no two pieces share
    /// a cell, and later stages get only what earlier ones left.
    /// </summary>
    public void Reset()
    {
        List<Vector2Int> freeCells = new List<Vector2Int>();

        openedCells.Clear();
        notOpenedCells.Clear();
        hollCells.Clear();
        monstorList.Clear();
        skillList.Clear();

        // Picks a 2x2 block half the time, else half of the rest a 3-wide by 2-tall block, else a
        // 2-wide by 3-tall block. Random.Range with ints excludes the max, so with ColCnt 7 a
        // 3-wide start x is 0..4 and startX + 2 stays within 6.
        if (UnityEngine.Random.Range(0, 100) < 50)
        {
            // For the 2x2 block, Range(0, ColCnt - 1) gives 0..5 and Range(0, RowCnt - 1) gives
            // 0..6, so startX + 1 and startY + 1 stay on the grid.
            int startX = UnityEngine.Random.Range(0, ColCnt - 1);
            int startY = UnityEngine.Random.Range(0, RowCnt - 1);
            openedCells.Add(new Vector2Int(startX, startY));
            openedCells.Add(new Vector2Int(startX + 1, startY));
            openedCells.Add(new Vector2Int(startX, startY + 1));
            openedCells.Add(new Vector2Int(startX + 1, startY + 1));
        }
        else if (UnityEngine.Random.Range(0, 100) < 50)
        {
            int startX = UnityEngine.Random.Range(0, ColCnt - 2);
            int startY = UnityEngine.Random.Range(0, RowCnt - 1);
            openedCells.Add(new Vector2Int(startX, startY));
            openedCells.Add(new Vector2Int(startX + 1, startY));
            openedCells.Add(new Vector2Int(startX + 2, startY));
            openedCells.Add(new Vector2Int(startX, startY + 1));
            openedCells.Add(new Vector2Int(startX + 1, startY + 1));
            openedCells.Add(new Vector2Int(startX + 2, startY + 1));
        }
        else
        {
            // For the 2-wide by 3-tall block startY is 0..5, so startY + 2 reaches at most row 7.
            int startX = UnityEngine.Random.Range(0, ColCnt - 1);
            int startY = UnityEngine.Random.Range(0, RowCnt - 2);
            openedCells.Add(new Vector2Int(startX, startY));
            openedCells.Add(new Vector2Int(startX, startY + 1));
            openedCells.Add(new Vector2Int(startX, startY + 2));
            openedCells.Add(new Vector2Int(startX + 1, startY));
            openedCells.Add(new Vector2Int(startX + 1, startY + 1));
            openedCells.Add(new Vector2Int(startX + 1, startY + 2));
        }

        for (int x = 0; x < ColCnt; x++)
        {
            for (int y = 0; y < RowCnt; y++)
            {
                Vector2Int cellIdx = new Vector2Int(x, y);
                // Each of the 56 cells is checked against the four or six block entries. The other
                // 52 or 50 cells become the placement pool and the later dealing pool.
                if (!openedCells.Contains(cellIdx))
                {
                    freeCells.Add(cellIdx);
                    notOpenedCells.Add(_cells[x][y]);
                }
                // Every cell is marked opened here, in the block or not. Until the close sequence
                // runs, the whole board counts as opened for RandomCellWithOpened and the other
                // opened-cell queries.
                _cells[x][y].isOpened = true;
            }
        }

        int rndIdx = 0;
        int needNum = 0;

        Vector2Int idx;

        Dictionary<int, int> monstorsLimit = config.monstorsLimit;
        Dictionary<int, int> hasMonstors = new Dictionary<int, int>();

        int monstorId;
        int hasMonstorNum;
        int maxTipsOrder = 0;
        int limit;

        needShowTipsMonstor = null;

        List<Monstor> tempCarrySkillMonstors = new List<Monstor>();
        // Random.Range with ints excludes the end. A monstorNum range of 3 to 6 therefore yields
        // 3, 4 or 5 monsters before limits and free space cut the number down.
        needNum = UnityEngine.Random.Range(config.monstorNum.start, config.monstorNum.end);

        int monstorTryTimes = 100;
        // The try counter drops on every pass, including passes that skip a capped id through
        // continue. At most 100 draws are made, so fewer monsters than needNum may be placed.
        while (needNum > 0 && freeCells.Count > 0 && monstorTryTimes-- > 0)
        {
            monstorId = config.monstor[UnityEngine.Random.Range(0, config.monstor.Length)];

            // Ids absent from monstorsLimit are uncapped. For a capped id the count in hasMonstors
            // is raised before placement, so a limit of 2 lets the first two draws of that id
            // through and skips the third.
            if (monstorsLimit.TryGetValue(monstorId, out limit))
            {
                if (limit <= 0)
                {
                    continue;
                }
                if (hasMonstors.TryGetValue(monstorId, out hasMonstorNum))
                {
                    if (hasMonstorNum >= limit)
                    {
                        continue;
                    }
                    else
                    {
                        hasMonstors[monstorId]++;
                    }
                }
                else
                {
                    hasMonstors.Add(monstorId, 1);
                }
            }

            rndIdx = UnityEngine.Random.Range(0, freeCells.Count);
            idx = freeCells[rndIdx];
            freeCells.RemoveAt(rndIdx);

            Monstor monstor = Monstor.Create(monstorId);

            SetMonstor(idx, monstor);
            // Every placed monster starts as a candidate to carry a key or prop. Each carry
            // assignment below takes the front of this list and removes it, so a monster carries
            // at most one skill from Reset.
            tempCarrySkillMonstors.Add(monstor);
            monstorList.Add(monstor);
            // Placed monsters stay disabled until OnCloseOneByOneFinished deals them out again and
            // calls Enable.
            monstor.Disable();
            if (monstor.config.tipsOrder > maxTipsOrder)
            {
                maxTipsOrder = monstor.config.tipsOrder;
                needShowTipsMonstor = monstor;
            }
            needNum--;
        }

        Dictionary<int, int> hasProps = new Dictionary<int, int>();
        PropSkill skill;
        // Default props from the hero's config are placed before the door and every other prop, so
        // they take cells first. Once free cells run out, the remaining default props are skipped.
        foreach (int propId in Story.curStory.hero.config.defaultProps)
        {
            if (freeCells.Count > 0)
            {
                skill = SkillFactory.Create(propId) as PropSkill;
                rndIdx = UnityEngine.Random.Range(0, freeCells.Count);
                idx = freeCells[rndIdx];
                freeCells.RemoveAt(rndIdx);
                SetSkill(idx, skill);
                // hasProps counts props of each id placed so far, so default and fixed props count
                // toward propsLimit in the random stage below.
                hasProps.Add(propId, 1);
                skillList.Add(skill);
            }
            else
            {
                break;
            }
        }

        //setup carry
        int carryNum = UnityEngine.Random.Range(config.dontCarryKeyRange.start, config.dontCarryKeyRange.end);
        // Assumes at least one free cell remains; an empty freeCells makes this index throw.
        rndIdx = UnityEngine.Random.Range(0, freeCells.Count);
        idx = freeCells[rndIdx];
        freeCells.RemoveAt(rndIdx);
        int doorId = config.doors[UnityEngine.Random.Range(0, config.doors.Length)];
        skill = SkillFactory.Create(doorId) as PropSkill;
        SetSkill(idx, skill);
        skillList.Add(skill);
        // The door's own config decides how many keys are made, through param[1].
        int keyNum = skill.config.param[1];
        for (int i = 0; i < keyNum; i++)
        {
            skill = SkillFactory.Create(CommonUtil.KeyPropSKillId) as PropSkill;
            // carryNum is the number of keys that go on free cells before monsters start carrying
            // them. With carryNum 1, three keys and two monsters, the first key takes a free cell
            // and drops carryNum to 0, and the second and third go to the two monsters. A key with
            // no monster and no free cell returns to the cache.
            if (tempCarrySkillMonstors.Count > 0 && carryNum <= 0)
            {
                tempCarrySkillMonstors[0].carrySkill = skill;
                tempCarrySkillMonstors.RemoveAt(0);
            }
            else if (freeCells.Count > 0)
            {
                rndIdx = UnityEngine.Random.Range(0, freeCells.Count);
                idx = freeCells[rndIdx];
                freeCells.RemoveAt(rndIdx);
                SetSkill(idx, skill);
                skillList.Add(skill);
                carryNum--;
            }
            else
            {
                SkillFactory.BackToCache(skill);
            }
        }

        //固定的
        for (int i = 0; i < config.fixedProps.Length; i += 3)
        {
            // fixedProps is read in triples of id, minimum and exclusive maximum, so a triple of
            // id, 1, 3 places one or two copies of that id. Each copy takes a free cell first and
            // goes to a carrying monster only when no cell is free.
            needNum = UnityEngine.Random.Range(config.fixedProps[i + 1], config.fixedProps[i + 2]);
            while (needNum > 0)
            {
                int propSkillId = config.fixedProps[i];
                skill = SkillFactory.Create(propSkillId) as PropSkill;
                if (freeCells.Count > 0)
                {
                    rndIdx = UnityEngine.Random.Range(0, freeCells.Count);
                    idx = freeCells[rndIdx];
                    freeCells.RemoveAt(rndIdx);
                    SetSkill(idx, skill);
                    skillList.Add(skill);
                }
                else if (tempCarrySkillMonstors.Count > 0)
                {
                    tempCarrySkillMonstors[0].carrySkill = skill;
                    tempCarrySkillMonstors.RemoveAt(0);
                }
                else
                {
                    // With no cell and no monster left, the remaining copies of this id are
                    // dropped, but the outer loop still moves on to the next triple.
                    SkillFactory.BackToCache(skill);
                    break;
                }

                if (hasProps.ContainsKey(propSkillId))
                {
                    hasProps[propSkillId]++;
                }
                else
                {
                    hasProps.Add(propSkillId, 1);
                }

                //extra
                if (propSkillId == CommonUtil.BoxPropSkillId)
                {
                    // Each box copy that found a home brings one extra key. The same carryNum rule
                    // applies as for door keys, so box keys and door keys share one carryNum
                    // budget.
                    skill = SkillFactory.Create(CommonUtil.KeyPropSKillId) as PropSkill;
                    if (tempCarrySkillMonstors.Count > 0 && carryNum <= 0)
                    {
                        tempCarrySkillMonstors[0].carrySkill = skill;
                        tempCarrySkillMonstors.RemoveAt(0);
                    }
                    else if (freeCells.Count > 0)
                    {
                        rndIdx = UnityEngine.Random.Range(0, freeCells.Count);
                        idx = freeCells[rndIdx];
                        freeCells.RemoveAt(rndIdx);
                        SetSkill(idx, skill);
                        skillList.Add(skill);
                        carryNum--;
                    }
                    else
                    {
                        SkillFactory.BackToCache(skill);
                    }
                }
                needNum--;
            }
        }

        // Random props: needNum and canCarrySkillNum both come from exclusive-end ranges.
        // canCarrySkillNum caps how many draggable props go to monsters instead of cells.
        needNum = UnityEngine.Random.Range(config.propsNum.start, config.propsNum.end);
        Dictionary<int, int> propsLimit = config.propsLimit;
        int hasSkillNum;
        int canCarrySkillNum = UnityEngine.Random.Range(config.carrySkillRange.start, config.carrySkillRange.end);

        int tryTimes = 100;
        // As with monsters, a skipped capped draw still uses up a try, so at most 100 draws are
        // made.
        while (needNum > 0 && tryTimes-- > 0)
        {
            int propSkillId = config.props[UnityEngine.Random.Range(0, config.props.Length)];

            if (propsLimit.TryGetValue(propSkillId, out limit))
            {
                if (limit <= 0)
                {
                    continue;
                }
                if (hasProps.TryGetValue(propSkillId, out hasSkillNum))
                {
                    if (hasSkillNum >= limit)
                    {
                        continue;
                    }
                    else
                    {
                        hasProps[propSkillId]++;
                    }
                }
                else
                {
                    hasProps.Add(propSkillId, 1);
                }
            }

            skill = SkillFactory.Create(propSkillId) as PropSkill;
            // A draggable prop goes to the next monster while both allowance and monsters remain.
            // Any other prop, including a non-draggable one, needs a free cell.
            if (skill.canDrag && canCarrySkillNum > 0 && tempCarrySkillMonstors.Count > 0)
            {
                tempCarrySkillMonstors[0].carrySkill = skill;
                tempCarrySkillMonstors.RemoveAt(0);
                canCarrySkillNum--;
            }
            else if (freeCells.Count > 0)
            {
                rndIdx = UnityEngine.Random.Range(0, freeCells.Count);
                idx = freeCells[rndIdx];
                freeCells.RemoveAt(rndIdx);
                SetSkill(idx, skill);
                skillList.Add(skill);
            }
            else
            {
                SkillFactory.BackToCache(skill);
                // The limit count was raised before placement, so it is taken back for a prop that
                // found no home. Ids without a limit were never counted in this stage and are left
                // alone.
                if (propsLimit.ContainsKey(propSkillId))
                {
                    hasProps[propSkillId]--;
                }
                break;
            }
            needNum--;
        }

        //train stone
        needNum = UnityEngine.Random.Range(config.stonesNum.start, config.stonesNum.end);
        // Stones are placed only while free cells remain. Their count comes from config.stonesNum,
        // whose end is exclusive.
        while (needNum > 0 && freeCells.Count > 0)
        {
            skill = SkillFactory.Create(CommonUtil.StonePropSkillId) as PropSkill;
            rndIdx = UnityEngine.Random.Range(0, freeCells.Count);
            idx = freeCells[rndIdx];
            freeCells.RemoveAt(rndIdx);
            SetSkill(idx, skill);
            skillList.Add(skill);

            needNum--;
        }

        //holl
        if (freeCells.Count > 0)
        {
            // At most one holl per room, drawn with config.hollRate. It is recorded in hollCells
            // so the close sequence can move it.
            if (CommonUtil.IsRandomHit(config.hollRate))
            {
                rndIdx = UnityEngine.Random.Range(0, freeCells.Count);
                idx = freeCells[rndIdx];
                freeCells.RemoveAt(rndIdx);
                Cell cell = GetCell(idx);
                cell.IsHoll = true;
                hollCells.Add(cell);
            }
        }
    }

    /// <summary>
    /// Shuffles contents across the board on a 0.05 second timer with touch disabled. Each tick
    /// draws one not-yet-drawn movable cell, skipping empty ones, and moves its skill or monster to
    /// a random empty cell over 0.2 seconds. The callback runs once no movable cell is left or
    /// needStopMove has been set.
    /// </summary>
    void RandomMove(VoidCallFunc voidCallFunc)
    {
        App.Instance.DisableTouch();
        List<Cell> movableCells = new List<Cell>();
        List<Cell> placeholders = new List<Cell>();
        // AllCells() leaves out the holl. Cells holding a PropSkill that cannot be dragged are
        // also left out, so those props stay where Reset put them.
        foreach (Cell cell in AllCells())
        {
            if (cell.skill != null && cell.skill.skillType == SkillType.eProps)
            {
                var skill = cell.skill as PropSkill;
                if (skill.canDrag == false)
                {
                    continue;
                }
            }
            movableCells.Add(cell);
        }

        int tid = 0;
        tid = TimerUtil.SetTimeOut(0.05f, (dt) =>
        {
            if (needStopMove)
            {
                TimerUtil.RemoveTimeOut(tid);
                voidCallFunc?.Invoke();
                return;
            }
            Cell fromCell = null;
            do
            {
                fromCell = null;
                // Each drawn cell is removed from movableCells, so a cell is considered at most
                // once. A cell drawn while empty is not revisited, even if something moves into it
                // later.
                if (movableCells.Count == 0)
                {
                    break;
                }
                int rndIdx = UnityEngine.Random.Range(0, movableCells.Count);
                fromCell = movableCells[rndIdx];
                movableCells.RemoveAt(rndIdx);
            } while (fromCell.IsEmpty);
            if (fromCell == null)
            {
                TimerUtil.RemoveTimeOut(tid);
                voidCallFunc?.Invoke();
                return;
            }
            // After Reset every cell is opened, so this draws from all empty, non-holl cells on
            // the board.
            Cell toCell = RandomCellWithOpened(CellContentType.eNone);

            // With no empty cell, the tick ends with the drawn cell already discarded. Its content
            // stays put, and the next tick moves on to another cell.
            if (toCell == null)
            {
                return;
            }

            // A reserved destination still looks empty until its move completes, so placeholders
            // holds the targets of moves in flight. The completion callbacks release them.
            while (placeholders.Contains(toCell))
            {
                toCell = RandomCellWithOpened(CellContentType.eNone);
            }

            placeholders.Add(toCell);

            if (fromCell.skill != null)
            {
                var skill = fromCell.skill as PropSkill;
                skill.Move(fromCell, toCell, 0.2f, () =>
                {
                    placeholders.Remove(toCell);
                });
            }
            else if (fromCell.monstor != null)
            {
                fromCell.monstor.Move(fromCell, toCell, 0.2f, () =>
                {
                    placeholders.Remove(toCell);
                });
            }
        }, -1);
    }

    /// <summary>
    /// Closes the board in rings from the outside in, one ring every 0.2 seconds, with touch and
    /// every skill disabled first. A cell closes once its index lies at least dst from the centre
    /// (3, 3.5), and dst starts at 4 and falls by 1 per tick. Corner (0,0) is about 4.61 away and
    /// closes on the first tick, while (3,3) at 0.5 waits for dst 0 on the fifth.
    /// </summary>
    void CloseAllOneByOne(VoidCallFunc voidCallFunc)
    {
        App.Instance.DisableTouch();
        List<Cell> remainingCells = new List<Cell>();
        // AllCells(true) includes the holl, so it closes along with everything else.
        foreach (var c in AllCells(true))
        {
            remainingCells.Add(c);
            if (c.skill != null)
            {
                c.skill.enable = false;
            }
        }

        int tid = 0;
        List<Cell> closeList = new List<Cell>();
        int dst = 4;
        Vector2 center = new Vector2(3, 3.5f);
        tid = TimerUtil.SetTimeOut(0.2f, (dt) =>
        {
            closeList.Clear();
            for (int i = remainingCells.Count - 1; i >= 0; i--)
            {
                if (Vector2.Distance(remainingCells[i].idx, center) >= dst)
                {
                    closeList.Add(remainingCells[i]);
                    remainingCells.RemoveAt(i);
                }
            }
            dst--;
            // Finished is judged before this tick's batch is closed, and that batch is still
            // processed below. The callback and OnCloseOneByOneFinished then run 1.2 seconds
            // later.
            bool isFinished = remainingCells.Count == 0;
            if (isFinished)
            {
                TimerUtil.RemoveTimeOut(tid);
                // Setting needStopMove makes any shuffle timer still running stop on its next
                // tick.
                needStopMove = true;
                TimerUtil.SetTimeOut(1.2f, (dt1) => {
                    voidCallFunc?.Invoke();
                    OnCloseOneByOneFinished();
                });
            }
            foreach (Cell cell in closeList)
            {
                // Only the cell fields are cleared; the monster and skill objects stay in
                // monstorList and skillList for redealing. isOpened is cleared only when each
                // cell's dust effect completes.
                cell.monstor = null;
                cell.skill = null;
                cell.canOpen = false;
                var fx = EffectFactory.Create("Effect/prefabe/FX_Com_DustRe");
                fx.position = cell.position;
                fx.Play(false);
                fx.onComplete = () =>
                {
                    cell.isOpened = false;
                };
            }
        }, -1);
    }

    /// <summary>
    /// Redeals the kept contents. After every cell is reset, each monster, then each skill, then
    /// the holl takes a distinct random cell from notOpenedCells, and the starting block is
    /// reopened. Each kept monster, skill and holl took its own cell from that same pool in Reset,
    /// and skills added through AddBeginSkill draw from it too. The lists are cleared after
    /// dealing, so a second run would deal nothing.
    /// </summary>
    void OnCloseOneByOneFinished()
    {
        foreach (Cell cell in AllCells(true))
        {
            cell.Reset();
        }

        foreach (Monstor monstor in monstorList)
        {
            // Enable undoes the Disable applied in Reset.
            monstor.Enable();
            int rndIdx = UnityEngine.Random.Range(0, notOpenedCells.Count);
            Cell cell = notOpenedCells[rndIdx];
            notOpenedCells.RemoveAt(rndIdx);
            cell.monstor = monstor;
        }

        monstorList.Clear();

        foreach (Skill skill in skillList)
        {
            // Skills disabled by CloseAllOneByOne are enabled again as they are dealt.
            skill.enable = true;
            int rndIdx = UnityEngine.Random.Range(0, notOpenedCells.Count);
            Cell cell = notOpenedCells[rndIdx];
            notOpenedCells.RemoveAt(rndIdx);
            cell.skill = skill;
        }
        skillList.Clear();

        foreach (Cell holl in hollCells)
        {
            int rndIdx = UnityEngine.Random.Range(0, notOpenedCells.Count);
            Cell cell = notOpenedCells[rndIdx];
            notOpenedCells.RemoveAt(rndIdx);
            // The holl moves to a fresh unopened cell, and the cell it sat on during the shuffle
            // is cleared first, so a pick of that same cell keeps the holl.
            holl.IsHoll = false;
            cell.IsHoll = true;
        }
        hollCells.Clear();

        foreach (Vector2Int idx in openedCells)
        {
            Cell cell = GetCell(idx);
            cell.Reset();
            // Opened through the variant without AutoChangeNextDoorPos and with checkTransport
            // false. The starting block therefore never moves the door and marks no transport
            // cells.
            OpenCellWithNotAutoChangeDoor(cell, false);
        }

        // A fixedShop id of 0 means no shop. Otherwise the shop goes on a random starting-block
        // cell through SetSkill by index, which also sets the skill's cell and host.
        if (config.fixedShop != 0)
        {
            Skill skill = SkillFactory.Create(config.fixedShop);
            int rndIdx = UnityEngine.Random.Range(0, openedCells.Count);
            SetSkill(openedCells[rndIdx], skill);
        }

        App.Instance.EnableTouch();
    }

    /// <summary>
    /// GetCell and the other accessors by index do no bounds checking, so an index outside 0..6 by
    /// 0..7 throws IndexOutOfRangeException.
    /// </summary>
    public Cell GetCell(Vector2Int idx)
    {
        return _cells[idx.x][idx.y];
    }

    public Skill GetSkill(Vector2Int idx)
    {
        return GetCell(idx).skill;
    }

    public Monstor GetMonstor(Vector2Int idx)
    {
        return GetCell(idx).monstor;
    }

    public Cell GetCell(int x, int y)
    {
        return _cells[x][y];
    }

    public Skill GetSkill(int x, int y)
    {
        return _cells[x][y].skill;
    }

    public Monstor GetMonstor(int x, int y)
    {
        return _cells[x][y].monstor;
    }

    /// <summary>
    /// Links the skill back to its cell and makes the hero its host. A null skill only clears the
    /// cell.
    /// </summary>
    public void SetSkill(Vector2Int idx, Skill skill)
    {
        GetCell(idx).skill = skill;
        if (skill != null)
        {
            skill.cell = _cells[idx.x][idx.y];
            skill.host = Story.curStory.hero;
        }
    }

    /// <summary>
    /// Links the monster back to its cell. A null monster only clears the cell.
    /// </summary>
    public void SetMonstor(Vector2Int idx, Monstor monstor)
    {
        GetCell(idx).monstor = monstor;
        if (monstor != null)
        {
            monstor.cell = _cells[idx.x][idx.y];
        }
    }

    /// <summary>
    /// Unlike the index overload, this sets only the cell field, leaving skill.cell and host as
    /// they were. A null cell is ignored.
    /// </summary>
    public void SetSkill(Cell cell, Skill skill)
    {
        if (cell == null)
        {
            return;
        }
        cell.skill = skill;
    }

    /// <summary>
    /// Sets only cell.monstor and leaves monstor.cell as it was. A null cell is ignored.
    /// </summary>
    public void SetMonstor(Cell cell, Monstor monstor)
    {
        if (cell == null)
        {
            return;
        }
        cell.monstor = monstor;
    }

    //切换cell格子开关
    public void CloseCell(Cell cell)
    {
        // Clears the open, transport and tag flags, then notifies the monster if there is one,
        // else the skill. A cell holding both notifies only the monster.
        cell.isOpened = false;
        cell.isTransport = false;
        cell.tag = false;
        if (cell.monstor != null)
        {
            cell.monstor.OnCloseCell(cell);
        }
        else if (cell.skill != null)
        {
            cell.skill.OnCloseCell(cell);
        }
    }

    /// <summary>
    /// Opens the cell without the door relocation that OpenCell runs first; the starting block is
    /// opened this way.
    /// </summary>
    public void OpenCellWithNotAutoChangeDoor(Cell cell, bool checkTransport = true, bool needExp = false)
    {
        _OpenCell(cell, checkTransport, needExp);
    }

    /// <summary>
    /// AutoChangeNextDoorPos must run before _OpenCell. It returns early for an opened cell, so
    /// calling it afterwards would never move the door.
    /// </summary>
    public void OpenCell(Cell cell, bool checkTransport = true, bool needExp = false)
    {
        AutoChangeNextDoorPos(cell);
        _OpenCell(cell, checkTransport, needExp);
    }

    /// <summary>
    /// Opening a cell that is null or already opened does nothing, so repeat calls change nothing.
    /// </summary>
    void _OpenCell(Cell cell, bool checkTransport = true, bool needExp = false)
    {
        if (cell == null)
        {
            return;
        }
        if (cell.isOpened)
        {
            return;
        }
        cell.canOpen = true;
        cell.isOpened = true;
        cell.tag = false;
        cell.isTransport = false;
        // The cell's own count covers its unopened neighbours that hold a monster or the
        // XianjinPropSkill skill.
        cell.monstorNum = getNb(cell);

        // Opened neighbours are recounted because getNb skips opened cells. This cell's content no
        // longer adds to their numbers now that it is open.
        List<Cell> around8 = GetNBCells8(cell);
        foreach (var c in around8)
        {
            if (c.isOpened)
            {
                c.monstorNum = getNb(c);
            }
        }

        // Unopened orthogonal neighbours become openable. A holl only unlocks a neighbour that
        // already touches another opened orthogonal cell. For a holl at (2,2), neighbour (2,3)
        // gets canOpen false when its other neighbours (1,3), (3,3) and (2,4) are all closed.
        List<Cell> around4 = GetNBCells4(cell);
        foreach (var c in around4)
        {
            if (!c.isOpened)
            {
                if (cell.IsHoll)
                {
                    var cNbs = GetNBCells4(c);
                    bool noOtherOpen = true;
                    foreach (var nb in cNbs)
                    {
                        if (nb.isOpened && nb != cell)
                        {
                            noOtherOpen = false;
                            break;
                        }
                    }
                    if (noOtherOpen)
                    {
                        c.canOpen = false;
                    }
                    else
                    {
                        c.canOpen = true;
                    }
                }
                else
                {
                    c.canOpen = true;
                }
            }
        }

        // The monster takes precedence over the skill for the open notification.
        if (cell.monstor != null)
        {
            cell.monstor.OnOpenCell(cell);
        }
        else if (cell.skill != null)
        {
            cell.skill.OnOpenCell(cell);
        }
        if (needExp)
        {
            // needExp grants the hero one experience point for this cell.
            Story.curStory.hero.AddExp(1, cell);
        }

        // Marks as transport every unopened neighbour region that CheckMonstorRegion shows to be
        // made only of monsters or 30030 skills, so such cells can be treated as known without
        // opening them.
        if (checkTransport)
        {
            var startTime = System.DateTime.Now;
            List<Cell> opens = new List<Cell>();
            List<Cell> tempOpens = new List<Cell>();

            // Walks start from each of the up to 8 neighbours, opened ones included. Each walk
            // examines its start cell's own neighbours, and this newly opened cell is skipped
            // inside the walk because it is opened.
            var arr = GetNBCells8(cell);
            foreach (var c in arr)
            {
                // Cells already marked transport are skipped as walk starting points but are still
                // reached as neighbours inside CheckMonstorRegion.
                if (c.isTransport)
                {
                    continue;
                }
                bool ok = true;
                CheckMonstorRegion(c, ref opens, ref tempOpens, ref ok);
            }

            // opens may hold duplicates from CheckMonstorRegion; the isTransport check keeps each
            // cell's find effect from playing twice.
            foreach (var c in opens)
            {
                if (!c.isTransport)
                {
                    c.isTransport = true;
                    CommonUtil.PlayFindEffect(c.position);
                }
            }

            Debug.Log("step = " + (System.DateTime.Now - startTime).Ticks);
        }
    }

    /// <summary>
    /// Gathers, through orthogonal steps, the opened cells connected to cell that still have at
    /// least one unopened orthogonal neighbour. opens doubles as the visited set, so each such cell
    /// is added once. An opened cell whose in-bounds sides are all opened is neither added nor
    /// walked through, which ends the walk there.
    /// </summary>
    private void CollectOpenedBorderCells(Cell cell, ref List<Cell> opens)
    {
        var arr = GetNBCells4(cell);
        foreach (var cs in arr)
        {
            if (cs.isOpened)
            {
                if (opens.Contains(cs))
                {
                    continue;
                }
                else
                {
                    bool allNbsOpened = true;
                    var arr1 = GetNBCells4(cs);
                    foreach (var c1 in arr1)
                    {
                        if (!c1.isOpened)
                        {
                            allNbsOpened = false;
                            break;
                        }
                    }
                    if (!allNbsOpened)
                    {
                        opens.Add(cs);
                        CollectOpenedBorderCells(cs, ref opens);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Deduces hidden cells from a number. Among the unopened 8-neighbours, transport ones add to
    /// monstorNum only if they hold a monster, and the rest are hidden. When hidden plus known
    /// monsters equals cell.monstorNum, each hidden neighbour is marked transport, given its own
    /// count and checked the same way. With a count of 2, one transport neighbour holding a monster
    /// and one hidden neighbour give 1 + 1 = 2, so the hidden one is marked.
    /// </summary>
    private void MarkTransportByNumber(Cell cell)
    {
        // A zero count stops the deduction, and so does a cell holding a non-draggable PropSkill.
        if (cell.monstorNum == 0)
        {
            return;
        }

        var skill = GetSkill(cell.idx);
        if (skill != null)
        {
            var pskill = skill as PropSkill;
            if (pskill != null && pskill.canDrag == false)
            {
                return;
            }
        }

        var hiddenCells = new List<Cell>();
        var arr = GetNBCells8(cell);
        int emptyCellNum = 0, monstorNum = 0;
        foreach (var c in arr)
        {
            if (!c.isOpened)
            {
                if (c.isTransport)
                {
                    if (GetMonstor(c.idx) != null)
                    {
                        monstorNum++;
                    }
                }
                else
                {
                    emptyCellNum++;
                    hiddenCells.Add(c);
                }
            }
        }

        if (emptyCellNum + monstorNum == cell.monstorNum)
        {
            // Recursion ends because each marked cell is transport from then on and is never
            // hidden again in a later call.
            foreach (var hiddenCell in hiddenCells)
            {
                hiddenCell.isTransport = true;
                hiddenCell.monstorNum = getNb(hiddenCell);
                MarkTransportByNumber(hiddenCell);
            }
        }
    }

    /// <summary>
    /// Depth-first walk that clears allMonstors as soon as any reachable unopened, unmarked
    /// 8-neighbour is not openable or is neither a monster nor a 30030 skill; cells are added to
    /// monstors only after their own subtree kept allMonstors true.
    /// </summary>
    private void CheckMonstorRegion(Cell cell, ref List<Cell> monstors, ref List<Cell> tempMonstors, ref bool allMonstors)
    {
        // Each call starts by setting allMonstors true, so the value a caller sees after a
        // recursive call reflects only that subtree's walk.
        allMonstors = true;

        var arr = GetNBCells8(cell);
        foreach (var c in arr)
        {
            if (!c.isOpened && !c.isTransport)
            {
                // A neighbour that cannot really be opened fails the region at once.
                if (!c.canOpenReal)
                {
                    allMonstors = false;
                    return;
                }
                else
                {
                    var monstor = c.monstor;
                    var skill = c.skill;
                    if (monstor == null)
                    {
                        if (skill == null)
                        {
                            allMonstors = false;
                            return;
                        }
                        else
                        {
                            if (skill.id != CommonUtil.XianjinPropSkill)
                            {
                                allMonstors = false;
                                return;
                            }
                        }
                    }

                    // tempMonstors holds only the current path: a cell is added before recursing
                    // and removed after. This stops cycles along one path but lets another branch
                    // walk the same cell again, so monstors can receive it more than once.
                    if (tempMonstors.Contains(c))
                    {
                        continue;
                    }

                    tempMonstors.Add(c);
                    CheckMonstorRegion(c, ref monstors, ref tempMonstors, ref allMonstors);
                    tempMonstors.Remove(c);

                    // Cells already added stay in monstors when a later sibling fails. If unopened
                    // neighbour A holds a monster and comes before an empty neighbour B, A is
                    // added after its subtree passes and remains even though B then clears
                    // allMonstors.
                    if (allMonstors)
                    {
                        monstors.Add(c);
                    }
                    else
                    {
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the in-bounds 8-neighbours in x-major order: 3 for a corner, 5 for an edge cell and
    /// 8 inside. A null cell gives an empty list.
    /// </summary>
    public List<Cell> GetNBCells8(Cell cell)
    {
        var arr = new List<Cell>();
        if (cell == null)
        {
            return arr;
        }

        for (int i = -1; i <= 1; i++)
        {
            for (int j = -1; j <= 1; j++)
            {
                int idxX, idxY;
                idxX = cell.idx.x + i;
                idxY = cell.idx.y + j;

                if (idxX >= 0 && idxX < ColCnt && idxY >= 0 && idxY < RowCnt)
                {
                    if (i != 0 || j != 0)
                    {
                        arr.Add(_cells[idxX][idxY]);
                    }
                }
            }
        }

        return arr;
    }

    /// <summary>
    /// The test j != i &amp;&amp; j + i != 0 keeps only offsets where exactly one of i and j is
    /// zero, that is (-1,0), (0,-1), (0,1) and (1,0). Unlike GetNBCells8, there is no null check.
    /// </summary>
    public List<Cell> GetNBCells4(Cell cell)
    {
        var arr = new List<Cell>();
        for (int i = -1; i <= 1; i++)
        {
            for (int j = -1; j <= 1; j++)
            {
                int idxX, idxY;
                idxX = cell.idx.x + i;
                idxY = cell.idx.y + j;
                if ((idxX >= 0 && idxX < ColCnt && idxY >= 0 && idxY < RowCnt) && j != i && j + i != 0)
                {
                    arr.Add(GetCell(idxX, idxY));
                }
            }
        }
        return arr;
    }

    /// <summary>
    /// Counts unopened 8-neighbours that hold a monster or a skill with id XianjinPropSkill, so the
    /// result is 0..8. The cell's own content is not counted.
    /// </summary>
    public int getNb(Cell cell)
    {
        int idxX, idxY;
        int nbMonstorNum = 0;
        for (int i = -1; i <= 1; i++)
        {
            for (int j = -1; j <= 1; j++)
            {
                idxX = cell.idx.x + i;
                idxY = cell.idx.y + j;
                if (idxX >= 0 && idxX < ColCnt && idxY >= 0 && idxY < RowCnt)
                {
                    if (i != 0 || j != 0)
                    {
                        if (_cells[idxX][idxY].monstor != null && !_cells[idxX][idxY].isOpened)
                        {
                            nbMonstorNum++;
                        }
                        else if (_cells[idxX][idxY].skill != null && !_cells[idxX][idxY].isOpened && _cells[idxX][idxY].skill.id == CommonUtil.XianjinPropSkill)
                        {
                            nbMonstorNum++;
                        }
                    }
                }
            }
        }
        return nbMonstorNum;
    }

    /// <summary>
    /// Visits cells column by column and calls the skill hook before the monster hook on each cell.
    /// </summary>
    public void OnRoundBegin()
    {
        Cell cell;
        for (int i = 0; i < ColCnt; i++)
        {
            for (int j = 0; j < RowCnt; j++)
            {
                cell = _cells[i][j];
                if (cell.skill != null)
                {
                    cell.skill.OnRoundBegin();
                }
                if (cell.monstor != null)
                {
                    cell.monstor.OnRoundBegin();
                }
            }
        }
    }

    public void OnRoundEnd()
    {
        Cell cell;
        for (int i = 0; i < ColCnt; i++)
        {
            for (int j = 0; j < RowCnt; j++)
            {
                cell = _cells[i][j];
                if (cell.skill != null)
                {
                    cell.skill.OnRoundEnd();
                }
                if (cell.monstor != null)
                {
                    cell.monstor.OnRoundEnd();
                }
            }
        }

        // Once the story's step value reaches zero or below, one boss is spawned. CreateBoss sets
        // hasBoss, which keeps later rounds from spawning another.
        if (Story.curStory.step.Value <= 0 && !Story.curStory.hasBoss)
        {
            CreateBoss();
        }
    }

    /// <summary>
    /// Picks a boss cell by falling back through six queries: opened empty, unopened empty, opened
    /// with a skill, opened with a monster, unopened with a skill, unopened with a monster.
    /// Displaced skills and monsters go back to their caches. Holl cells and unopened transport
    /// cells are never chosen, and with no candidate left no boss is made.
    /// </summary>
    void CreateBoss()
    {
        var cell = RandomCellWithOpened(CellContentType.eNone);
        if (cell == null)
        {
            cell = RandomCellWithNotOpened(CellContentType.eNone);
        }
        if (cell == null)
        {
            cell = RandomCellWithOpened(CellContentType.eSkill);
            if (cell != null)
            {
                SkillFactory.BackToCache(cell.skill);
                cell.skill = null;
            }
        }
        if (cell == null)
        {
            cell = RandomCellWithOpened(CellContentType.eMonstor);
            if (cell != null)
            {
                cell.monstor.BackToCache();
                cell.monstor = null;
            }
        }
        if (cell == null)
        {
            cell = RandomCellWithNotOpened(CellContentType.eSkill);
            if (cell != null)
            {
                SkillFactory.BackToCache(cell.skill);
                cell.skill = null;
            }
        }
        if (cell == null)
        {
            cell = RandomCellWithNotOpened(CellContentType.eMonstor);
            if (cell != null)
            {
                cell.monstor.BackToCache();
                cell.monstor = null;
            }
        }

        if (cell == null)
        {
            return;
        }

        // An unopened pick is opened first through OpenCell, so door relocation and transport
        // marking run before the boss arrives.
        if (!cell.isOpened)
        {
            OpenCell(cell, true);
        }

        var boss = Monstor.Create(CommonUtil.BossMonstorId);
        Story.curStory.hasBoss = true;
        Story.curStory.boosTimes++;

        // The boss flies in from the scene's door over one second and is set on the cell only on
        // arrival. Rounds stay locked from then until the entry effect completes.
        boss.Move(App.Instance.pageScene.doorPos.position, cell.position, 1f, () =>
        {
            SetMonstor(cell, boss);
            var fx = EffectFactory.Create("Effect/prefabe/FX_Com_BossIN");
            fx.position = cell.position;
            fx.Play(true);
            Story.curStory.LockRound();
            fx.onComplete = () =>
            {
                Story.curStory.UnLockRound();
            };
        });
    }

    public bool IsWaittingStart { get { return waitStart; } }
    /// <summary>
    /// Acts once per RoomBegin. It lowers waitStart so repeat calls do nothing, clears needStopMove
    /// left set by the previous close, and chains the shuffle into the ring close.
    /// </summary>
    public void StartGame()
    {
        if (IsWaittingStart)
        {
            waitStart = false;
            needStopMove = false;
            RandomMove(() => {
                CloseAllOneByOne(null);
            });
        }
    }

    /// <summary>
    /// config must be loaded before Reset, which reads it throughout. Reset also clears skillList,
    /// so skills passed to AddBeginSkill before this point are discarded. The room is saved after
    /// the hero's room-begin hook and before the pages are told, and an analytics event named after
    /// the depth is logged last.
    /// </summary>
    public void RoomBegin()
    {
        waitStart = true;
        config = RoomConfig.Get(Story.curStory.depth);
        Reset();
        Story.curStory.hero.OnRoomBegin();
        Story.curStory.Save();
        App.Instance.pageScene.OnRoomBegin();
        App.Instance.pageGame.OnRoomBegin();

        Firebase.Analytics.FirebaseAnalytics.LogEvent("Room" + Story.curStory.depth);
    }

    /// <summary>
    /// Monsters get the hook whether their cell is opened or not. A skill gets it only when its
    /// cell has no monster, is not disabled and is opened.
    /// </summary>
    public void OnNextRoom()
    {
        Cell cell;
        for (int i = 0; i < ColCnt; i++)
        {
            for (int j = 0; j < RowCnt; j++)
            {
                cell = _cells[i][j];
                if (cell.monstor != null)
                {
                    cell.monstor.OnNextRoom();
                }
                else
                {
                    if (cell.skill != null && !cell.disable)
                    {
                        if (!cell.isOpened)
                        {
                            continue;
                        }
                        cell.skill.OnNextRoom();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns every monster and skill on the board to its cache and resets each cell with
    /// Reset(true). Only cell contents are visited; monstorList, skillList and skills carried by
    /// monsters are not touched here.
    /// </summary>
    public void Clear()
    {
        Cell cell;
        for (int i = 0; i < ColCnt; i++)
        {
            for (int j = 0; j < RowCnt; j++)
            {
                cell = _cells[i][j];
                if (cell.monstor != null)
                {
                    cell.monstor.BackToCache();
                }
                if (cell.skill != null)
                {
                    SkillFactory.BackToCache(cell.skill);
                }
                cell.Reset(true);
            }
        }
    }

    /// <summary>
    /// Column-major list of cells. The holl is left out unless containsHoll is true.
    /// </summary>
    public List<Cell> AllCells(bool containsHoll = false)
    {
        List<Cell> arr = new List<Cell>();
        Cell cell;
        for (int i = 0; i < ColCnt; i++)
        {
            for (int j = 0; j < RowCnt; j++)
            {
                cell = _cells[i][j];
                if (cell.IsHoll && !containsHoll)
                {
                    continue;
                }
                arr.Add(cell);
            }
        }
        return arr;
    }

    /// <summary>
    /// Filters all non-holl cells by content alone, opened or not. CellContentType decides how a
    /// cell with both a monster and a skill is classed.
    /// </summary>
    public List<Cell> AllCellWith(CellContentType cellContentType = CellContentType.eNone)
    {
        List<Cell> arr = new List<Cell>();
        foreach (Cell cell in AllCells())
        {
            if (cell.IsHoll)
            {
                continue;
            }
            if (cell.monstor != null)
            {
                if (cellContentType == CellContentType.eMonstor || cellContentType == CellContentType.eNotNone)
                {
                    arr.Add(cell);
                }
            }
            else
            {
                if (cell.skill != null)
                {
                    if (cellContentType == CellContentType.eSkill || cellContentType == CellContentType.eNotNone)
                    {
                        arr.Add(cell);
                    }
                }
                else
                {
                    if (cellContentType == CellContentType.eNone)
                    {
                        arr.Add(cell);
                    }
                }
            }
        }
        return arr;
    }

    /// <summary>
    /// Only unopened cells marked transport are considered.
    /// </summary>
    public List<Cell> AllCellWithTransport(CellContentType cellContentType = CellContentType.eNone)
    {
        List<Cell> arr = new List<Cell>();
        foreach (Cell cell in AllCells())
        {
            if (cell.IsHoll)
            {
                continue;
            }
            if (cell.isTransport && !cell.isOpened)
            {
                if (cell.monstor != null)
                {
                    if (cellContentType == CellContentType.eMonstor || cellContentType == CellContentType.eNotNone)
                    {
                        arr.Add(cell);
                    }
                }
                else
                {
                    if (cell.skill != null)
                    {
                        if (cellContentType == CellContentType.eSkill || cellContentType == CellContentType.eNotNone)
                        {
                            arr.Add(cell);
                        }
                    }
                    else
                    {
                        if (cellContentType == CellContentType.eNone)
                        {
                            arr.Add(cell);
                        }
                    }
                }
            }
        }
        return arr;
    }

    /// <summary>
    /// Only opened cells are considered; right after Reset that is every cell.
    /// </summary>
    public List<Cell> AllCellWithOpened(CellContentType cellContentType = CellContentType.eNone)
    {
        List<Cell> arr = new List<Cell>();
        foreach (Cell cell in AllCells())
        {
            if (cell.IsHoll)
            {
                continue;
            }
            if (cell.isOpened)
            {
                if (cell.monstor != null)
                {
                    if (cellContentType == CellContentType.eMonstor || cellContentType == CellContentType.eNotNone)
                    {
                        arr.Add(cell);
                    }
                }
                else
                {
                    if (cell.skill != null)
                    {
                        if (cellContentType == CellContentType.eSkill || cellContentType == CellContentType.eNotNone)
                        {
                            arr.Add(cell);
                        }
                    }
                    else
                    {
                        if (cellContentType == CellContentType.eNone)
                        {
                            arr.Add(cell);
                        }
                    }
                }
            }
        }
        return arr;
    }

    /// <summary>
    /// Only cells that are neither opened nor marked transport are considered, so deduced cells are
    /// excluded.
    /// </summary>
    public List<Cell> AllCellWithNotOpened(CellContentType cellContentType = CellContentType.eNone)
    {
        List<Cell> arr = new List<Cell>();
        foreach (Cell cell in AllCells())
        {
            if (cell.IsHoll)
            {
                continue;
            }

            if (!cell.isOpened && !cell.isTransport)
            {
                if (cell.monstor != null)
                {
                    if (cellContentType == CellContentType.eMonstor || cellContentType == CellContentType.eNotNone)
                    {
                        arr.Add(cell);
                    }
                }
                else
                {
                    if (cell.skill != null)
                    {
                        if (cellContentType == CellContentType.eSkill || cellContentType == CellContentType.eNotNone)
                        {
                            arr.Add(cell);
                        }
                    }
                    else
                    {
                        if (cellContentType == CellContentType.eNone)
                        {
                            arr.Add(cell);
                        }
                    }
                }
            }
        }
        return arr;
    }

    /// <summary>
    /// Each RandomCellWith* helper returns null for an empty match and otherwise picks uniformly
    /// from the filtered list.
    /// </summary>
    public Cell RandomCellWith(CellContentType cellContentType = CellContentType.eNone)
    {
        List<Cell> arr = this.AllCellWith(cellContentType);
        if (arr.Count == 0)
        {
            return null;
        }
        return arr[UnityEngine.Random.Range(0, arr.Count)];
    }

    public Cell RandomCellWithOpened(CellContentType cellContentType = CellContentType.eNone)
    {
        List<Cell> arr = this.AllCellWithOpened(cellContentType);
        if (arr.Count == 0)
        {
            return null;
        }
        return arr[UnityEngine.Random.Range(0, arr.Count)];
    }

    /// <summary>
    /// Uses Euclidean distance between grid indices. Strict &lt; keeps the first minimum in
    /// column-major order, so from (3,3) with candidates (3,4) and (4,3) at distance 1 it returns
    /// (3,4). A cell that matches the filter itself is returned at distance 0.
    /// </summary>
    public Cell MinDistanceCellWithOpened(Cell cell, CellContentType cellContentType = CellContentType.eNone)
    {
        List<Cell> arr = this.AllCellWithOpened(cellContentType);
        if (arr.Count == 0)
        {
            return null;
        }

        var min = float.MaxValue;
        float dst;
        Cell minCell = null;

        foreach (var c in arr)
        {
            dst = Vector2.Distance(c.idx, cell.idx);
            if (dst < min)
            {
                min = dst;
                minCell = c;
            }
        }

        return minCell;
    }

    public Cell RandomCellWithNotOpened(CellContentType cellContentType = CellContentType.eNone)
    {
        List<Cell> arr = this.AllCellWithNotOpened(cellContentType);
        if (arr.Count == 0)
        {
            return null;
        }
        return arr[UnityEngine.Random.Range(0, arr.Count)];
    }

    public Cell RandomCellWithTransport(CellContentType cellContentType = CellContentType.eNone)
    {
        List<Cell> arr = AllCellWithTransport(cellContentType);

        if (arr.Count == 0)
        {
            return null;
        }
        return arr[UnityEngine.Random.Range(0, arr.Count)];
    }

    /// <summary>
    /// Returns the first cell in column-major order holding skillId, opened or not and holl
    /// included, or null when none does.
    /// </summary>
    public Cell GetSkillCell(int skillId)
    {
        Skill skill;
        for (int x = 0; x < ColCnt; x++)
        {
            for (int y = 0; y < RowCnt; y++)
            {
                skill = _cells[x][y].skill;
                if (skill != null && skill.id == skillId)
                {
                    return _cells[x][y];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// With several doors, the first in column-major order is returned; null when there is none.
    /// </summary>
    public Cell FindDoorCell()
    {
        Skill skill;
        for (int x = 0; x < ColCnt; x++)
        {
            for (int y = 0; y < RowCnt; y++)
            {
                skill = _cells[x][y].skill;
                if (skill != null && CommonUtil.IsDoor(skill.id))
                {
                    return _cells[x][y];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Collects every opened cell holding a skill with this id, in column-major order.
    /// </summary>
    public List<Cell> GetOpenedSkillCells(int id)
    {
        List<Cell> cells = new List<Cell>();
        Skill skill;
        for (int i = 0; i < ColCnt; i++)
        {
            for (int j = 0; j < RowCnt; j++)
            {
                skill = _cells[i][j].skill;
                if (_cells[i][j].isOpened && skill != null && skill.id == id)
                {
                    cells.Add(_cells[i][j]);
                }
            }
        }
        return cells;
    }

    /// <summary>
    /// True when the hero's selected skill qualifies through CommonUtil.CanOpenAllCellFromSkill.
    /// Otherwise true only when some opened cell that is not disabled holds an enabled
    /// FlyShootPropSkill.
    /// </summary>
    public bool CanOpenAllCell()
    {
        if (Story.curStory.hero.SelectedSkill != null)
        {
            if (CommonUtil.CanOpenAllCellFromSkill(Story.curStory.hero.SelectedSkill.id))
            {
                return true;
            }
        }
        Cell cell;
        Skill skill;
        for (int x = 0; x < ColCnt; x++)
        {
            for (int y = 0; y < RowCnt; y++)
            {
                cell = _cells[x][y];
                skill = cell.skill;
                if (cell.isOpened && skill != null)
                {
                    if (skill.id == CommonUtil.FlyShootPropSkill && skill.enable && !cell.disable)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Marks all 56 cells as dirty, holl included.
    /// </summary>
    public void SetAllCellDirty()
    {
        for (int i = 0; i < ColCnt; i++)
        {
            for (int j = 0; j < RowCnt; j++)
            {
                _cells[i][j].IsDirty = true;
            }
        }
    }

    /// <summary>
    /// Recounted on each read by scanning all cells, holl included.
    /// </summary>
    public int OpenedCellsCount
    {
        get
        {
            int count = 0;
            for (int x = 0; x < ColCnt; x++)
            {
                for (int y = 0; y < RowCnt; y++)
                {
                    if (_cells[x][y].isOpened)
                    {
                        count++;
                    }
                }
            }
            return count;
        }
    }

    /// <summary>
    /// Relocates the door as a cell is about to open, based on how many cells are open now. Below
    /// doorLimit[0], opening the door cell moves the door to a random unopened, non-transport empty
    /// cell. At doorLimit[1] or above, opening an empty cell pulls the door into it if the door
    /// still sits on an unopened, non-transport cell. With limits of 10 and 30, nothing changes
    /// between 10 and 29 opened cells.
    /// </summary>
    public void AutoChangeNextDoorPos(Cell cell)
    {
        // Opened and transport cells are skipped, so this only acts when called before the cell is
        // opened.
        if (cell == null || cell.isOpened || cell.isTransport)
        {
            return;
        }
        var openedCellsCount = OpenedCellsCount;
        if (openedCellsCount < config.doorLimit[0])
        {
            if(cell.skill != null && CommonUtil.IsDoor(cell.skill.id))
            {
                Cell newCell = RandomCellWithNotOpened();
                if (newCell == null)
                {
                    return;
                }
                newCell.skill = cell.skill;
                cell.skill = null;
            }
        }
        else if(openedCellsCount >= config.doorLimit[1] && cell.IsEmpty)
        {
            Cell doorCell = FindDoorCell();

            if(doorCell == null || doorCell.isOpened || doorCell.isTransport)
            {
                return;
            }

            cell.skill = doorCell.skill;
            doorCell.skill = null;
        }
    }

    /// <summary>
    /// Skills added here are dealt onto a random unopened cell in OnCloseOneByOneFinished, along
    /// with those from Reset.
    /// </summary>
    public void AddBeginSkill(Skill skill)
    {
        skillList.Add(skill);
    }
}
