/*
 * Loads experience rows from Config/Proficiency into a static table keyed by level. Each row
 * carries the experience needed, a reward, an icon and a star count. ReadConfig has to run before
 * Get.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

public class HeroExpConfig
{

    public static void ReadConfig()
    {
        var textAsset = Resources.Load<TextAsset>("Config/Proficiency");
        XmlDocument xml = new XmlDocument();
        xml.LoadXml(textAsset.text);
        XmlNode root = xml.SelectSingleNode("root");
        XmlNodeList childList = root.ChildNodes;
        foreach (XmlElement el in childList)
        {
            HeroExpConfigRow configRow = new HeroExpConfigRow();
            // The key comes from _Lv, not from an Id attribute, so Get takes a level number. A
            // repeated level makes Add throw.
            configRow.id = int.Parse(el.GetAttribute("_Lv"));
            configRow.exp = int.Parse(el.GetAttribute("_Exp"));
            configRow.reward = int.Parse(el.GetAttribute("_Reward"));
            configRow.icon = el.GetAttribute("_Icon");
            configRow.star = int.Parse(el.GetAttribute("_Stars"));
            
            table.Add(configRow.id, configRow);

        }
        xml = null;
        Resources.UnloadAsset(textAsset);
    }

    static Dictionary<int, HeroExpConfigRow> table = new Dictionary<int, HeroExpConfigRow>();

    public static HeroExpConfigRow Get(int id)
    {
        HeroExpConfigRow configRow;
        // A miss logs an error and returns the default value of the row type.
        if (table.TryGetValue(id, out configRow))
        {
            return configRow;
        }
        else
        {
            Debug.LogError(" not found cfg with id " + id);

        }

        return configRow;

    }
}
