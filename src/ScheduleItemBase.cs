/*
 * Base for per-frame tasks: each instance adds itself to Schedule's list when constructed, so
 * Schedule calls its Update with the frame delta.
 */
using UnityEngine;

/// <summary>
/// 任务框
/// </summary>
public class ScheduleItemBase
{
    public ScheduleItemBase()
    {
        Schedule.Register(this);
    }
    ~ScheduleItemBase()
    {
        Schedule.UnRegister(this);
    }
    public virtual void Update(float dt)
    {

    }
}
