/*
 * Reads every hero row from Config/Hero into a static table keyed by id. Each row holds its stats,
 * its per-level increases, its default skills and props, and its prices. Other code reads the rows
 * through Get or All once ReadConfig has run.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

public class HeroConfig 
{

    public static void ReadConfig()
    {
        var textAsset = Resources.Load<TextAsset>("Config/Hero");
        XmlDocument xml = new XmlDocument();
        xml.LoadXml(textAsset.text);
        XmlNode root = xml.SelectSingleNode("root");
        XmlNodeList childList = root.ChildNodes;
        // Every attribute parsed with int.Parse must be present and numeric. A missing one comes
        // back from GetAttribute as an empty string, and int.Parse then throws, which stops the
        // whole load.
        foreach (XmlElement el in childList)
        {
            HeroConfigRow configRow = new HeroConfigRow();
            
			configRow.id = int.Parse(el.GetAttribute("Id"));
			// _Name and _Desc are stored as integers, not text.
			configRow.name = int.Parse(el.GetAttribute("_Name"));
			configRow.desc = int.Parse(el.GetAttribute("_Desc"));
			configRow.icon = el.GetAttribute("_Icon");
			configRow.image = el.GetAttribute("_Image");
			configRow.hpTop = int.Parse(el.GetAttribute("_Hp"));
			// A value such as "3|7" becomes a range that starts at 3 with length 4. A single
			// number gives length 0.
			configRow.damange = ConfigUtil.SplitToRangeInt(el.GetAttribute("_Damage"));
			configRow.hpRestore = int.Parse(el.GetAttribute("_HpRestor"));
			configRow.stepResotre = int.Parse(el.GetAttribute("_Round"));
			configRow.defence = int.Parse(el.GetAttribute("_Armor"));
			configRow.defenceRestore = int.Parse(el.GetAttribute("_ArmorRestore"));
			configRow.defaultSkillSlot = int.Parse(el.GetAttribute("_Bar"));
			// Blank lists come back as empty arrays, not null.
			configRow.defaultSkills = ConfigUtil.SplitToIntArry(el.GetAttribute("_DefaultSk"));
			configRow.defaultProps = ConfigUtil.SplitToIntArry(el.GetAttribute("_Defaultprops"));
			configRow.talentSkill = int.Parse(el.GetAttribute("_Talent"));
			configRow.talentDesc = int.Parse(el.GetAttribute("_TalkTalent"));
			configRow.hpTopUp = int.Parse(el.GetAttribute("_HpUp"));
			configRow.damangeTopUp = int.Parse(el.GetAttribute("_DamageUp"));
			configRow.hpRestoreUp = int.Parse(el.GetAttribute("_HpRestoreUp"));
			configRow.stepRestoreUp = int.Parse(el.GetAttribute("_RoundRestoreUp"));
			configRow.defenceRestoreUp = int.Parse(el.GetAttribute("_ArmorRestoreUp"));
			configRow.revivePrice = int.Parse(el.GetAttribute("_Resurrection"));
			configRow.gemPrice = int.Parse(el.GetAttribute("_Diamond"));
			configRow.boxDropFirst = ConfigUtil.SplitToIntArry(el.GetAttribute("_Val1"));

			configRow.initStep = int.Parse(el.GetAttribute ("_BasisRound"));
			table.Add(configRow.id , configRow);
            
        }
        xml = null;
        Resources.UnloadAsset(textAsset);
    }

    static Dictionary<int, HeroConfigRow> table = new Dictionary<int, HeroConfigRow>();

    public static HeroConfigRow Get(int id)
    {
        HeroConfigRow configRow;
        // A miss only logs a warning and returns the default value of the row type.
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

    /// <summary>
    /// Returns the live table itself, so any change a caller makes alters what Get returns later.
    /// </summary>
    public static Dictionary<int, HeroConfigRow> All()
    {
        return table;
    }
}
