/*
 * Each time the host starts being attacked, one random unopened cell chosen with the eMonstor
 * content type is marked isTransport and a custom effect plays on it; nothing happens when no cell
 * is returned.
 */
using UnityEngine;

public class MonstorSkill10025 : MonstorSkill
{
    public MonstorSkill10025(int id) : base(id)
    {
    }

    public override void Init()
    {
        base.Init();
    }

    public override void OnAttackFromBegin(Actor attackFrom)
    {
        base.OnAttackFromBegin(attackFrom);
        var cell = Story.curStory.room.RandomCellWithNotOpened(Room.CellContentType.eMonstor);
        if (cell != null)
        {
            cell.isTransport = true;
            OnCustomEffect(0, cell.position);
        }
    }
}
