/*
 * Loads a room-depth to experience table from the Exp XML, with one exp value shared by every
 * depth in each element's range. Get falls back to the nearest lower depth, and ReadConfig must
 * run once before it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class RoomDepthExpConfig
{
    public static void ReadConfig()
    {
        TextAsset ta = Resources.Load<TextAsset>("Config/Exp");

		XmlDocument xmlDoc = new XmlDocument();   
		xmlDoc.LoadXml(ta.text);   

		XmlNode  root = xmlDoc.SelectSingleNode("root");      
		XmlNodeList xmlCfg = root.ChildNodes;     

		foreach(XmlElement node in xmlCfg)  
		{  
			RangeInt _Number = ConfigUtil.SplitToRangeInt(node.GetAttribute("_Number"));  
			// A missing _Exp attribute gives an empty string and makes int.Parse throw.
			int exp = int.Parse(node.GetAttribute("_Exp"));  
            for(int x = _Number.start; x <= _Number.end; x++) {
                RoomDepthExpConfigRow cfg = new RoomDepthExpConfigRow();
                cfg.id = x;
                cfg.exp = exp;
                table.Add(cfg.id, cfg);
            }
		}
      
        xmlDoc = null;
        Resources.UnloadAsset(ta);
    }

    /// <summary>
    /// If depths 1 to 10 are defined and 15 is asked for, recursion steps down to 10. Below 0 the
    /// default value is returned.
    /// </summary>
    public static RoomDepthExpConfigRow Get(int id)
    {
        if (id < 0)
        {
            return default(RoomDepthExpConfigRow);
        }
        if (table.TryGetValue(id, out RoomDepthExpConfigRow value))
        {
            return value;
        }
        else
        {
            return Get(id - 1);
        }
    }

    private static Dictionary<int, RoomDepthExpConfigRow> table = new Dictionary<int, RoomDepthExpConfigRow>();
}
