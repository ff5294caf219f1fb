/*
 * Holds the state of one board square: its grid index, its occupying monster or skill, and its
 * open, lock and marker flags. Every setter that changes visible state raises a dirty flag, and
 * IsDirty also reports dirty monsters or skills, so the view knows what to redraw. Several
 * properties read the current story's room to check neighbours or room-wide rules, and equality
 * compares the grid index only.
 */
using UnityEngine;

public class Cell
{
    public Vector2Int idx;
    private bool _isHoll = false;
    /// <summary>
    /// Redraw flag; some setters write it directly, while others go through IsDirty, which can
    /// spread the mark to every cell.
    /// </summary>
    private bool _dirty = false;

    private Monstor _monstor = null;
    private Skill _skill = null;
    private bool _canOpenReal = false;
    private bool _isOpend = false;
    private bool _isBroken = false;
    public int _monstorNum = 0;
    private bool _tag = false;
    private bool _transport = false;
    private bool _hightLight = false;

    public static void SetAllCellDirty()
    {
        Room room = Story.curStory.room;
        var cells = room.AllCells(false);
        foreach (Cell cell in cells)
        {
            // Writes the field rather than IsDirty, so a cell holding the fly-shoot skill does not
            // call this method again.
            cell._dirty = true;
        }
    }

    public bool IsHoll
    {
        get { return _isHoll; }
        set
        {
            _isHoll = value;
            _dirty = true;
        }
    }

    public bool IsDirty
    {
        get
        {
            if (_dirty)
                return true;
            Monstor monstor = _monstor;
            if (monstor != null && monstor.IsDirty)
            {
                return true;
            }
            Skill skill = _skill;
            if (skill != null && skill.IsDirty)
            {
                return true;
            }
            return _dirty;
        }
        set
        {
            _dirty = value;
            if (_dirty)
            {
                Skill skill = this.skill;
                if (skill != null)
                {
                    // When the cell holds the fly-shoot skill, marking it dirty also marks every
                    // cell in the room dirty.
                    if (skill.id == CommonUtil.FlyShootPropSkill)
                    {
                        SetAllCellDirty();
                    }
                }
            }
            else
            {
                // Clearing also clears the occupants' own flags; otherwise the getter would keep
                // reporting dirty.
                if (_monstor != null)
                {
                    _monstor.IsDirty = false;
                }
                if (_skill != null)
                {
                    _skill.IsDirty = false;
                }
            }
        }
    }

    public Monstor monstor
    {
        get { return _monstor; }
        set
        {
            if (_monstor == value)
            {
                return;
            }
            // Links the new monster back to this cell and moves its effect to the cell's screen
            // position.
            if (value != null)
            {
                value.cell = this;
                if (value.effect != null)
                {
                    value.effect.position = this.position;
                }
            }
            else if (_monstor != null)
            {
                // Only clearing to null notifies the old monster; replacing one monster with
                // another skips OnExitCell.
                _monstor.OnExitCell(this);
            }
            _monstor = value;
            IsDirty = true;
        }
    }

    public Skill skill
    {
        get { return _skill; }
        set
        {
            if (_skill == value)
            {
                return;
            }
            if (value != null)
            {
                value.cell = this;
                // Every skill placed on a cell is hosted by the current hero.
                value.host = Story.curStory.hero;
            }
            else if (_skill != null)
            {
                _skill.OnExitCell(this);
            }
            _skill = value;
            IsDirty = true;
        }
    }

    public bool IsEmpty
    {
        get
        {
            return skill == null && monstor == null;
        }
    }

    public bool canOpenReal => _canOpenReal;
    public bool canOpen
    {
        get
        {
            // A locked cell cannot be opened, even when the room allows opening every cell.
            if (disable)
            {
                return false;
            }
            return canOpenReal || Story.curStory.room.CanOpenAllCell();
        }
        set
        {
            if (_canOpenReal == value)
            {
                return;
            }
            _canOpenReal = value;
            IsDirty = true;
        }
    }

    public bool isOpened
    {
        get { return _isOpend; }
        set
        {
            _isOpend = value;
            IsDirty = true;
        }
    }

    public bool IsBroken
    {
        get { return _isBroken; }
        set
        {
            if(_isBroken == value)
            {
                return;
            }
            _isBroken = value;
            // Like IsHoll, this writes _dirty directly and skips the fly-shoot check in the
            // IsDirty setter.
            _dirty = true;
        }
    }

    //怪物数量信息
    public int monstorNum
    {
        get { return _monstorNum; }
        set
        {
            if(_monstorNum == value)
            {
                return;
            }
            _monstorNum = value;
            IsDirty = true;
        }
    }

    //怪物数量未知
    public bool IsMonstorNumUnknow
    {
        get
        {
            // A cell with no monster count never reports an unknown count.
            if (monstorNum <= 0)
                return false;
            var cells = Story.curStory.room.AllCellWith(Room.CellContentType.eMonstor);
            foreach (Cell item in cells)
            {
                // Any active monster in the room with the UnknowNumberAll skill hides every count.
                if (!item.monstor.IsDisabled && item.monstor.GetSkill(CommonUtil.UnknowNumberAll) != null)
                    return true;
            }
            var nbs = Story.curStory.room.GetNBCells8(this);
            foreach (Cell item in nbs)
            {
                var monstor = item.monstor;
                // Otherwise, only an opened, active neighbour with UnknowNumberNB hides this
                // cell's count.
                if (item.isOpened && monstor != null && !monstor.IsDisabled && monstor.GetSkill(CommonUtil.UnknowNumberNB) != null)
                    return true;
            }

            return false;
        }
    }

    public bool tag
    {
        get { return _tag; }
        set
        {
            if (_tag == value)
                return;
            _tag = value;
            IsDirty = true;
        }
    }

    public bool isTransport
    {
        get { return _transport; }
        set
        {
            if (_transport == value)
                return;
            _transport = value;
            if (_transport)
            {
                // A transport cell cannot also carry a tag.
                this.tag = false;
            }
            IsDirty = true;
        }
    }

    public bool isHightLighted
    {
        get { return _hightLight; }
        set
        {
            if (_hightLight == value)
                return;
            _hightLight = value;
            IsDirty = true;
        }
    }

    //封锁
    public bool disable
    {
        get
        {
            Monstor monstor = this.monstor;
            Skill skill = this.skill;
            // An opened cell is never locked when it holds a monster or is empty; one holding a
            // skill stays lockable unless that skill sets cannotDisableByMonstor.
            if (isOpened)
            {
                if (monstor != null)
                {
                    return false;
                }
                if (skill != null)
                {
                    if (skill.cannotDisableByMonstor)
                        return false;
                }
                else
                {
                    return false;
                }
            }
            var cells = Story.curStory.room.GetNBCells8(this);
            foreach (Cell item in cells)
            {
                // Any opened neighbour among the eight whose monster can lock cells locks this
                // one.
                monstor = Story.curStory.room.GetMonstor(item.idx);
                if (item.isOpened && monstor != null && monstor.CanLockCell())
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Clears state straight through the fields, so the old monster and skill get no OnExitCell
    /// call and keep their link to this cell; only the hole flag can be kept.
    /// </summary>
    public void Reset(bool clearHoll = true)
    {
        if (clearHoll)
        {
            _isHoll = false;
        }
        _canOpenReal = false;
        _isOpend = false;
        _monstorNum = 0;
        _isBroken = false;
        _tag = false;
        _transport = false;
        _hightLight = false;
        _monstor = null;
        _skill = null;
        // Marked dirty so the view redraws the reset cell.
        _dirty = true;
    }

    public Vector3 position
    {
        get
        {
            // Resolved on every read from the scene's view cell, so it needs that view to exist.
            return App.Instance.pageScene.GetViewCell(this).transform.position;
        }
    }

    public static bool operator !=(Cell a1, Cell a2)
    {
        // The object casts keep the null tests from calling these operators recursively.
        if ((object)a1 != null)
        {
            return !a1.Equals(a2);
        }
        else
        {
            return (object)a2 != null;
        }
    }
    public static bool operator ==(Cell a1, Cell a2)
    {
        if ((object)a1 != null)
        {
            return a1.Equals(a2);
        }
        else
        {
            return (object)a2 == null;
        }
    }

    public override bool Equals(object obj)
    {
        if (obj == null)
            return false;
        var cell = obj as Cell;
        if ((object)cell == null)
            return false;
        // Two cells are equal when their grid indexes match, whatever else they hold.
        if (idx != cell.idx)
            return false;
        return true;
    }
}
