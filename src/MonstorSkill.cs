/*
 * Base for skills attached to a monster. It sets monster defaults, and assigning monstor also sets
 * host and copies the monster's cell. Init turns the skill on again, the two host hooks do nothing
 * here, and SetDirtyNBCells9 marks a cell and its eight neighbours dirty.
 */
using Data;
using System.Collections.Generic;
using UnityEngine;

public class MonstorSkill : Skill
{
    private Monstor _monstor;
    public MonstorSkill(int id)
        : base(id)
    {
        isActive = false;
        cannotDisableByMonstor = true;
        skillType = SkillType.eMonstor;
    }

    public Monstor monstor
    {
        get { return _monstor; }
        set
        {
            _monstor = value;
            host = value;
            // The cell is copied from the monster at the moment of assignment.
            cell = _monstor.cell;
        }
    }

    public override void Init()
    {
        base.Init();
        enable = true;
    }

    public virtual void OnHostEnable()
    {

    }

    public virtual void OnHostDisable()
    {

    }

    // 环绕设置 缓存失效
    public virtual void SetDirtyNBCells9(Cell curCell)
    {
        // A null cell is ignored and nothing is marked.
        if (curCell == null)
        {
            return;
        }
        List<Cell> neighbours = Story.curStory.room.GetNBCells8(curCell);
        foreach (var item in neighbours)
        {
            item.IsDirty = true;
        }

        curCell.IsDirty = true;
    }
}
