/*
 * Hands out buff instances by config id, reusing ones returned through BackToCache before
 * constructing new ones. The static cache keeps a stack of idle buffs per id, so Create takes the
 * most recently returned buff, and NewBuff maps each known id to its class.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuffFactory
{
    private static Dictionary<int, List<Buff>> cache = new Dictionary<int, List<Buff>>();
    public static Buff Create(int id)
    {
        List<Buff> list = null;
        if (!cache.TryGetValue(id, out list))
        {
            // This empty list is not stored in the cache; an id's entry is first added by
            // BackToCache.
            list = new List<Buff>();
        }
        Buff buff = null;
        if (list.Count > 0)
        {
            buff = list[list.Count - 1];
            list.RemoveAt(list.Count - 1);
        }
        else
        {
            buff = NewBuff(id);
        }
        // Ids outside 1001 to 1008 make NewBuff return null, which is logged and then passed on to
        // the caller.
        if (buff == null)
        {
            Debug.LogError("Buff Is Null with cfgId = " + id);
        }
        return buff;
    }

    public static void BackToCache(Buff buff)
    {
        // Buffs are filed under their own id, so a returned buff is handed out again only for that
        // same id.
        if (cache.ContainsKey(buff.id))
        {
            cache[buff.id].Add(buff);
        }
        else
        {
            List<Buff> list = new List<Buff>();
            list.Add(buff);
            cache.Add(buff.id, list);
        }
    }

    private static Buff NewBuff(int id)
    {
        Buff buff = null;
        switch (id)
        {
            case 1001:
                buff = new Buff1001(id);
                break;
            case 1002:
                buff = new Buff1002(id);
                break;
            case 1003:
                buff = new Buff1003(id);
                break;
            case 1004:
                buff = new Buff1004(id);
                break;
            case 1005:
                buff = new Buff1005(id);
                break;
            case 1006:
                buff = new Buff1006(id);
                break;
            case 1007:
                buff = new Buff1007(id);
                break;
            case 1008:
                buff = new Buff1008(id);
                break;
            default:
                buff = null;
                break;
        }
        return buff;
    }
}
