/*
 * Loads skill-slot prices from the Slotprice XML into a list in document order. Get indexes that
 * list by position rather than by the Id attribute.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System;

public class SkillSlotPriceConfig
{
    public static void ReadConfig()
    {
        TextAsset ta = Resources.Load<TextAsset>("Config/Slotprice");

		XmlDocument xmlDoc = new XmlDocument();   
		xmlDoc.LoadXml(ta.text);   

		XmlNode  root = xmlDoc.SelectSingleNode("root");      
		XmlNodeList xmlCfg = root.ChildNodes;     

		foreach(XmlElement node in xmlCfg)  
		{
            SkillSlotPriceConfigRow cfg = new SkillSlotPriceConfigRow();
            cfg.id = int.Parse(node.GetAttribute("Id"));
			cfg.goldPrice = int.Parse(node.GetAttribute("_Gold"));
			cfg.gemPrice = int.Parse(node.GetAttribute("_Diamond"));
			// Id is stored in the row but not used for lookup, so the third element is always
			// index 2 whatever its Id.
			table.Add(cfg);
		}

        xmlDoc = null;
        Resources.UnloadAsset(ta);
    }

    public static SkillSlotPriceConfigRow Get(int idx)
    {
        // An out-of-range index returns the default value without logging, unlike SkillConfig.Get.
        if (idx >= 0 && idx < table.Count)
        {
            return table[idx];
        }
        else
        {
            return default(SkillSlotPriceConfigRow);
        }
    }

    private static List<SkillSlotPriceConfigRow> table = new List<SkillSlotPriceConfigRow>();
}
