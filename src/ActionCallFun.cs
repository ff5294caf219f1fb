/*
 * Wraps a VoidCallFunc so it can run as an action; Perform calls it once and always reports
 * success.
 */
using UnityEngine;

public class ActionCallFun : ActionBase
{
    private VoidCallFunc _call;

    public ActionCallFun(VoidCallFunc call, float dt = 0f)
    {
        _call = call;
    }

    public override ActionResult Perform()
    {
        _call();
        return ActionResult.SUCCESS;
    }
}
