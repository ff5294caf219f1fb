/*
 * Describes how an action ended: whether it succeeded, what it cost, and optionally an alternative
 * action.
 */
using UnityEngine;

public class ActionResult
{
    /// <summary>
    /// Shared instances for plain success and failure, both with zero cost and no alternative.
    /// </summary>
    public static ActionResult SUCCESS = new ActionResult(true);
    public static ActionResult FAILURE = new ActionResult(false);

    private bool _succeeded;
    private int _cost;
    private ActionBase _alternative;

    public ActionResult(bool succ)
    {
        _cost = 0;
        _succeeded = succ;
        _alternative = null;
    }

    public ActionResult(int cost, float acLong = 0, bool succ = true)
    {
        _cost = cost;
        _succeeded = succ;
        _alternative = null;
    }

    /// <summary>
    /// Wrapping another action counts as success with zero cost; HeroActionClickCell returns these
    /// to hand a tap on.
    /// </summary>
    public ActionResult(ActionBase alternative)
    {
        _cost = 0;
        _succeeded = true;
        _alternative = alternative;
    }

    public bool succeeded
    {
        get
        {
            return _succeeded;
        }
    }

    public int cost
    {
        get
        {
            return _cost;
        }
    }

    public ActionBase alternative
    {
        get
        {
            return _alternative;
        }
    }
}
