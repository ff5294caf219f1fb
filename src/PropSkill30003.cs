/*
 * The same gold pickup as PropSkill30001, constructed active, with no behaviour of its own.
 */
using UnityEngine;

public class PropSkill30003 : PropSkill30001
{
    public PropSkill30003(int id) : base(id)
    {
        isActive = true;
    }
}
