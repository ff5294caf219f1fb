/*
 * Base for every game action: Perform does the work and reports an ActionResult.
 */
using UnityEngine;

public abstract class ActionBase
{
    public abstract ActionResult Perform();
}
