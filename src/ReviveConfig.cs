/*
 * Loads revive prices from Config/Resurrection and numbers them 1, 2, 3 and so on in document
 * order. Get returns the price row for a given count and reuses the last defined row for any
 * larger count.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

public class ReviveConfig 
{
    public static void ReadConfig()
    {

        var textAsset = Resources.Load<TextAsset>("Config/Resurrection");
        XmlDocument xml = new XmlDocument();
        xml.LoadXml(textAsset.text);
        XmlNode root = xml.SelectSingleNode("root");
        XmlNodeList childList = root.ChildNodes;

        // The ids come from the order of the rows, not from an attribute, so reordering the XML
        // changes which price each count gets.
        int autId = 1;
        foreach (XmlElement el in childList)
        {
            
            int price = int.Parse(el.GetAttribute("_Refresh"));

            ReviveConfigRow configRow = new ReviveConfigRow();
            configRow.id = autId++;
            configRow.price = price;

            table.Add(configRow.id, configRow);
        }
        xml = null;
        Resources.UnloadAsset(textAsset);
    }

    static Dictionary<int, ReviveConfigRow> table = new Dictionary<int, ReviveConfigRow>();

    public static ReviveConfigRow Get(int id)
    {
        if (id < 0)
            return default(ReviveConfigRow);

        ReviveConfigRow configRow;

        if (table.TryGetValue(id, out configRow))
        {
            return configRow;
        }
        // A missing id falls back one step at a time. With three rows, Get(7) tries 7, 6, 5 and 4
        // before it returns row 3. Get(0), or any id on an empty table, ends at -1 and returns the
        // default value.
        return Get(id - 1);
    }
}
