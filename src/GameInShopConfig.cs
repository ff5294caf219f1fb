/*
 * Loads in-game shop rows (an id and a price) from Config/Shop into a static table, and returns
 * them by id or by id band. ReadConfig has to run first. The two list methods scan the whole table
 * on each call and return a new list each time.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

public  static class GameInShopConfig 
{
    public static void ReadConfig()
    {

        var textAsset = Resources.Load<TextAsset>("Config/Shop");
        XmlDocument xml = new XmlDocument();
        xml.LoadXml(textAsset.text);
        XmlNode root = xml.SelectSingleNode("root");
        XmlNodeList childList = root.ChildNodes;
        // Id and _Price must parse as integers, and a repeated Id makes Add throw.
        foreach (XmlElement el in childList)
        {
            GameInShopConfigRow configRow = new GameInShopConfigRow();
            
			configRow.id = int.Parse(el.GetAttribute("Id"));
			configRow.price = int.Parse(el.GetAttribute("_Price"));

			table.Add(configRow.id , configRow);
            
        }
        xml = null;
        Resources.UnloadAsset(textAsset);
    }

    static Dictionary<int, GameInShopConfigRow> table = new Dictionary<int, GameInShopConfigRow>();

    public static GameInShopConfigRow Get(int id)
    {
        GameInShopConfigRow configRow;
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

    /// <summary>
    /// Picks the rows whose ids lie in 30000..39999. With an empty table it returns an empty list.
    /// </summary>
    public static List<GameInShopConfigRow> GetPropsSkills()
    {
        var rows = new List<GameInShopConfigRow>();
        foreach(var kv in table)
        {
            if (kv.Key >= 30000 && kv.Key < 40000)
                rows.Add(kv.Value);

        }
        return rows;
    }


    /// <summary>
    /// Picks the rows whose ids lie in 20000..29999.
    /// </summary>
    public static List<GameInShopConfigRow> GetHeroSkills()
    {
        var rows = new List<GameInShopConfigRow>();
        foreach (var kv in table)
        {
            if (kv.Key >= 20000 && kv.Key < 30000)
                rows.Add(kv.Value);

        }
        return rows;
    }

}
