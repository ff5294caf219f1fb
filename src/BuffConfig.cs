/*
 * Loads buff rows from the Config/Buff XML resource into a static table keyed by id, and returns
 * them through Get. ReadConfig has to run before Get, because until it does every lookup misses.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

public class BuffConfig 
{
    public static void ReadConfig()
    {

        var textAsset = Resources.Load<TextAsset>("Config/Buff");
        XmlDocument xml = new XmlDocument();
        xml.LoadXml(textAsset.text);
        XmlNode root = xml.SelectSingleNode("root");
        XmlNodeList childList = root.ChildNodes;
        // Every child of root is cast to XmlElement, so a non-element child throws. Id and _Debuff
        // must parse as integers. A repeated Id makes Add throw, so the load runs only once.
        foreach (XmlElement el in childList)
        {
            BuffConfigRow configRow = new BuffConfigRow();
            
			configRow.id = int.Parse(el.GetAttribute("Id"));
			configRow.name = el.GetAttribute("_Name");
			configRow.desc = el.GetAttribute("_Describe");
			configRow.icon = el.GetAttribute("_Icon");
			configRow.param = ConfigUtil.SplitToIntArry(el.GetAttribute("_Discrete"));
			// Any nonzero value counts as a debuff, so 2 reads as true.
			configRow.isDBuff = int.Parse(el.GetAttribute("_Debuff")) != 0;
			configRow.effects = ConfigUtil.SplitToStringArry(el.GetAttribute("_Effects"));

			table.Add(configRow.id , configRow);
            
        }
        xml = null;
        Resources.UnloadAsset(textAsset);
    }

    static Dictionary<int, BuffConfigRow> table = new Dictionary<int, BuffConfigRow>();

    public static BuffConfigRow Get(int id)
    {
        BuffConfigRow configRow;
        // On a miss it logs an error and returns the default value of the row type.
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
