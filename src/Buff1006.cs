/*
 * Reuses Buff1001's behaviour unchanged under its own buff id.
 */
using UnityEngine;
public class Buff1006 : Buff1001
{
    public Buff1006(int buffId) : base(buffId)
    {

    }
}
