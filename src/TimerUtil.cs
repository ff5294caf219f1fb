using System.Collections.Generic;

/// <summary>
/// Delayed and repeating calls on game time, ticked every frame as a ScheduleItemBase.
/// </summary>
public static class TimerUtil
{
    public delegate void Callback(float dt);

    class Timer
    {
        public int id;
        public float delay;
        public float left;
        public int repeat;
        public Callback callback;
    }

    /// <summary>
    /// Ticks a copy of the timer list, so callbacks may set and remove timers, their own included.
    /// </summary>
    class Ticker : ScheduleItemBase
    {
        public override void Update(float dt)
        {
            foreach (Timer timer in timers.ToArray())
            {
                if (!timers.Contains(timer))
                {
                    continue;
                }
                timer.left -= dt;
                if (timer.left > 0)
                {
                    continue;
                }
                // A last call is removed before it runs, so a callback that throws is not called
                // again.
                if (timer.repeat > 0 && --timer.repeat == 0)
                {
                    timers.Remove(timer);
                }
                timer.left += timer.delay;
                timer.callback(dt);
            }
        }
    }

    static readonly List<Timer> timers = new List<Timer>();
    static readonly Ticker ticker = new Ticker();
    static int nextId = 0;

    /// <summary>
    /// Calls back after delay seconds, repeat times; a repeat of -1 calls back every delay until
    /// RemoveTimeOut. Returns the timer's id, 0 or more.
    /// </summary>
    public static int SetTimeOut(float delay, Callback callback, int repeat = 1)
    {
        Timer timer = new Timer();
        timer.id = nextId++;
        timer.delay = delay;
        timer.left = delay;
        timer.repeat = repeat;
        timer.callback = callback;
        timers.Add(timer);
        return timer.id;
    }

    public static void RemoveTimeOut(int id)
    {
        timers.RemoveAll(t => t.id == id);
    }
}
