/*
 * Loads level-up rows from Config/Uplv, each an id and an experience amount, into a static table
 * keyed by id. Get returns them once ReadConfig has run, and a repeated Id makes Add throw during
 * the load.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

public class LevelUpConfig 
{
    public static void ReadConfig()
    {

        var textAsset = Resources.Load<TextAsset>("Config/Uplv");
        XmlDocument xml = new XmlDocument();
        xml.LoadXml(textAsset.text);
        XmlNode root = xml.SelectSingleNode("root");
        XmlNodeList childList = root.ChildNodes;
        foreach (XmlElement el in childList)
        {
            LevelUpConfigRow configRow = new LevelUpConfigRow();
            
			configRow.id = int.Parse(el.GetAttribute("Id"));
			configRow.exp = int.Parse(el.GetAttribute("_Exp"));

			table.Add(configRow.id , configRow);
            
        }
        xml = null;
        Resources.UnloadAsset(textAsset);
    }

    static Dictionary<int, LevelUpConfigRow> table = new Dictionary<int, LevelUpConfigRow>();

    public static LevelUpConfigRow Get(int id)
    {
        LevelUpConfigRow configRow;
        // A miss only logs a warning and returns the default value of the row type, so callers
        // probing past the last level do not produce errors.
        if (table.TryGetValue(id, out configRow))
        {
            return configRow;
        }
        else
        {
            Debug.LogWarning(" not found cfg with id " + id);

        }

        return configRow;

    }
}
