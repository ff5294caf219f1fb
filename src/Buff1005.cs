/*
 * Reuses Buff1001's behaviour unchanged under its own buff id.
 */
using UnityEngine;
public class Buff1005 : Buff1001
{
    public Buff1005(int buffId) : base(buffId)
    {

    }
}
