using UnityEngine;

/// <summary>
/// 杆子卷轴
/// </summary>
public class PropSkill30023 : PropSkill
{
    public PropSkill30023(int id) : base(id)
    {
        isActive = true;
        _canDrag = false;
    }

    public override void Init()
    {
        base.Init();
    }
    /// <summary>
    /// Moves the story straight to the next room.
    /// </summary>
    public override void OnUse(Actor actor)
    {
        base.OnUse(actor);
        Story.curStory.NextRoom();
    }
}
