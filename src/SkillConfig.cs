/*
 * Loads skill definitions from the Skill XML, one row per element, keyed by its Id attribute. Name
 * and description are parsed as integers. Get returns the row for an id, or logs an error and
 * returns the default value.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class SkillConfig
{
    public static void ReadConfig()
    {
        TextAsset ta = Resources.Load<TextAsset>("Config/Skill");

		XmlDocument xmlDoc = new XmlDocument();   
		xmlDoc.LoadXml(ta.text);   

		XmlNode  root = xmlDoc.SelectSingleNode("root");      
		XmlNodeList xmlCfg = root.ChildNodes;
        // 技能配置表
        foreach(XmlElement node in xmlCfg)  
		{
			SkillConfigRow cfg = new SkillConfigRow();
			// A duplicate Id throws on Add, and a missing numeric attribute makes int.Parse throw.
			cfg.id = int.Parse(node.GetAttribute("Id"));
			cfg.name = int.Parse(node.GetAttribute("_Name"));
			cfg.desc = int.Parse(node.GetAttribute("_Desc"));
            cfg.icon = node.GetAttribute("_Icon");
            // 技能级别对应不同的值
			cfg.param = ConfigUtil.SplitToIntArry(node.GetAttribute("_Val1"));
			cfg.cd = int.Parse(node.GetAttribute("_Cd"));
			cfg.step = int.Parse(node.GetAttribute("_Step"));
			cfg.refreshCd = int.Parse(node.GetAttribute("_CdRestore"));
			cfg.effects = ConfigUtil.SplitToStringArry(node.GetAttribute("_Effects"));


            // Text attributes are kept as they are; an absent one becomes an empty string.
            cfg.UseEffects = node.GetAttribute("_UseEffects");

            cfg.TargetEffect = node.GetAttribute("_ObjectiveEffects");

			table.Add(cfg.id, cfg);
		}

        xmlDoc = null;
        Resources.UnloadAsset(ta);
    }

    public static SkillConfigRow Get(int id)
    {
        if (table.TryGetValue(id, out SkillConfigRow value))
        {
            return value;
        }
        else
        {
            // On a miss, value still holds the default set by TryGetValue, and that is what is
            // returned after logging.
            Debug.LogError(" not found cfg with id " + id);
            return value;
        }
    }

    private static Dictionary<int, SkillConfigRow> table = new Dictionary<int, SkillConfigRow>();
}
