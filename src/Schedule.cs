using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives every registered ScheduleItemBase with the frame delta; the list is static, so items run
/// no matter which Schedule instance updates.
/// </summary>
public class Schedule : MonoBehaviour
{
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // A copy is walked, so an item Update may register or unregister items.
        foreach (var item in list.ToArray())
        {
            item.Update(Time.deltaTime);
        }
    }
    static List<ScheduleItemBase> list = new List<ScheduleItemBase>();
    public static void Register(ScheduleItemBase item)
    {
        if (item == null) return;
        list.Add(item);
    }
    public static void UnRegister(ScheduleItemBase item)
    {
        if (item == null) return;
        list.Remove(item);
    }
}
