/*
 * Loads text rows from Config/Language, each with a Chinese and an English string, into a static
 * table keyed by id. Language then picks the string for the current Localization setting.
 * ReadConfig has to run before any lookup.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

public static class LanguageConfig
{
    public static void ReadConfig()
    {

        var textAsset = Resources.Load<TextAsset>("Config/Language");
        XmlDocument xml = new XmlDocument();
        xml.LoadXml(textAsset.text);
        XmlNode root = xml.SelectSingleNode("root");
        XmlNodeList childList = root.ChildNodes;
        foreach (XmlElement el in childList)
        {
            LanguageConfigRow configRow = new LanguageConfigRow();
            
			configRow.id = int.Parse(el.GetAttribute("Id"));
			configRow.chinese = el.GetAttribute("_Chinese");
			configRow.english = el.GetAttribute("_English");

			table.Add(configRow.id , configRow);
            
        }
        xml = null;
        Resources.UnloadAsset(textAsset);
    }

    static Dictionary<int, LanguageConfigRow> table = new Dictionary<int, LanguageConfigRow>();

    public static LanguageConfigRow Get(int id)
    {
        LanguageConfigRow configRow;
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
    /// Chinese gets the chinese column, and every other language setting gets the english column.
    /// An unknown id logs an error and returns the id as text, so 42 shows as "42".
    /// </summary>
    public static string Language(int id)
    {
        LanguageConfigRow configRow;
        if (table.TryGetValue(id, out configRow))
        {
            if(Localization.Instance.Language == Localization.LanguageType.Chinese)
            {
                return configRow.chinese;
            }
            else
            {
                return configRow.english;
            }
        }
        else
        {
            Debug.LogError(" not found cfg with id " + id);

        }

        return id.ToString();

    }


}
