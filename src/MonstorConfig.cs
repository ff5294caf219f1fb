/*
 * Reads monster rows from Config/monster into a static table keyed by id. Each row holds stats, a
 * damage range, a drop list, skills, effects and a tips order. While loading, the drop list is
 * changed in place, as described below. ReadConfig has to run before Get.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

public class MonstorConfig 
{
    public static void ReadConfig()
    {

        var textAsset = Resources.Load<TextAsset>("Config/monster");
        XmlDocument xml = new XmlDocument();
        xml.LoadXml(textAsset.text);
        XmlNode root = xml.SelectSingleNode("root");
        XmlNodeList childList = root.ChildNodes;
        foreach (XmlElement el in childList)
        {
            MonstorConfigRow configRow = new MonstorConfigRow();
            
			configRow.id = int.Parse(el.GetAttribute("Id"));
			configRow.name = int.Parse(el.GetAttribute("_Name"));
			configRow.desc = int.Parse(el.GetAttribute("_Desc"));
			configRow.icon = el.GetAttribute("_Icon");
			configRow.image = el.GetAttribute("_Image");
			configRow.hpTop = int.Parse(el.GetAttribute("_Hp"));
			configRow.damange = ConfigUtil.SplitToRangeInt(el.GetAttribute("_Damage"));
			configRow.defence = int.Parse(el.GetAttribute("_Armor"));
			configRow.speed = int.Parse(el.GetAttribute("_Speed"));
			configRow.heroSkillDrop = int.Parse(el.GetAttribute("_HeroSkillDrop"));
			configRow.drop = ConfigUtil.SplitToIntArry(el.GetAttribute("_Drop"));
            // Turns the even-index entries into running totals and leaves the odd-index entries
            // untouched. For example, "300|5|200|7|100|9" becomes [300, 5, 500, 7, 600, 9]. An
            // empty or one-entry list is left as it is.
            for(int i= 2;i<configRow.drop.Length;i+=2)
            {
                configRow.drop[i] += configRow.drop[i - 2];
            }
			configRow.exp = int.Parse(el.GetAttribute("_Exp"));
			configRow.skill = ConfigUtil.SplitToIntArry(el.GetAttribute("_Skill"));
			// Blank effect lists become empty arrays.
			configRow.effects = ConfigUtil.SplitToStringArry(el.GetAttribute("_Effects"));
			configRow.tipsOrder = int.Parse(el.GetAttribute("_Tips"));
			table.Add(configRow.id , configRow);
            
        }
        xml = null;
        Resources.UnloadAsset(textAsset);
    }

    static Dictionary<int, MonstorConfigRow> table = new Dictionary<int, MonstorConfigRow>();

    public static MonstorConfigRow Get(int id)
    {
        MonstorConfigRow configRow;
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
