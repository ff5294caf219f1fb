/*
 * Loads room rules from the Checkpoint XML into a static table keyed by room number. Each element
 * under root covers a range of room numbers, and its attributes are parsed once. The same arrays,
 * ranges and dictionaries are then shared by every row in that range. Get looks up a number and
 * falls back to the nearest lower number that exists. ReadConfig must run before Get, and running
 * it twice throws because Dictionary.Add rejects duplicate keys.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class RoomConfig
{
    public static void ReadConfig()
    {
        // The path is relative to a Resources folder, and the asset is unloaded once parsing ends.
        TextAsset ta = Resources.Load<TextAsset>("Config/Checkpoint");

		XmlDocument xmlDoc = new XmlDocument();   
		xmlDoc.LoadXml(ta.text);   

		XmlNode  root = xmlDoc.SelectSingleNode("root");      
		XmlNodeList xmlCfg = root.ChildNodes;     

		// foreach casts each child to XmlElement, so a comment or text node directly under root
		// throws.
		foreach(XmlElement node in xmlCfg)  
		{  
			RangeInt _Number = ConfigUtil.SplitToRangeInt(node.GetAttribute("_Number"));  
            //1# 怪物         // 那种怪物，-1 表示都有什么怪物      // 关卡数对应怪物
            // 怪物需求
            int[] monster = ConfigUtil.SplitToIntArry(node.GetAttribute("_Monster"));
            // 2# 怪物出现几波        波数
            RangeInt _Digital = ConfigUtil.SplitToRangeInt(node.GetAttribute("_Digital"));
            //3# 道具          1002,1,1003,2      #道具列表 -1标识随机sh关卡12用
            int[] props = ConfigUtil.SplitToIntArry(node.GetAttribute("_Props"));

            int[] propsMax = ConfigUtil.SplitToIntArry(node.GetAttribute("_PropsMax"));
            Dictionary<int, int> propsLimit = new Dictionary<int, int>();
            // Reads flat id,limit pairs: [1002,1,1003,2] becomes {1002:1, 1003:2}. A repeated id
            // throws on Add.
            for(int i = 0; i < propsMax.Length; i+=2) {
                propsLimit.Add(propsMax[i], propsMax[i + 1]);
            }

            // _PropsNum 掉落临时道具 数量
            RangeInt _PropsNum = ConfigUtil.SplitToRangeInt(node.GetAttribute("_PropsNum"));

            //4# 固定道具   1012,1016   4010固定出钥匙 #
            int[] _Fixed = ConfigUtil.SplitToIntArry(node.GetAttribute("_Fixed"));
            //  固定道具，在第几个宝箱
            int _FixedStore = int.Parse(node.GetAttribute("_FixedStore"));

            //5# 移动步数  100 200 表示 有 100步， 200 就不能前进， 直到卡宫位置 #

            int[] _Step = ConfigUtil.SplitToIntArry(node.GetAttribute("_Step"));

            RangeInt _KeyNotCarry = ConfigUtil.SplitToRangeInt(node.GetAttribute("_KeyNotCarry"));
            RangeInt _PropsCarry = ConfigUtil.SplitToRangeInt(node.GetAttribute("_PropsCarry"));
            // 9    下 		肯定是固定生成 上下  左右    随机两个
            int[] _FixedDoor = ConfigUtil.SplitToIntArry(node.GetAttribute("_FixedDoor"));
            //10   石堆 		石头堆
            RangeInt _stoneHeap = ConfigUtil.SplitToRangeInt(node.GetAttribute("_stoneHeap"));

            //16 陷阱扣除百分比
            int _Abyss = int.Parse(node.GetAttribute("_Abyss"));
            // 17 怪物上限
            int[] _MonsterMax = ConfigUtil.SplitToIntArry(node.GetAttribute("_MonsterMax"));

            Dictionary<int, int> monstorsLimit = new Dictionary<int, int>();
            for(int i = 0; i < _MonsterMax.Length; i += 2) {
                //怪物ID 上限值
                monstorsLimit.Add(_MonsterMax[i], _MonsterMax[i + 1]);
            }
            
            // Both ends of the range are included: a range from 3 to 5 makes rows 3, 4 and 5. All
            // of these rows hold references to the same arrays and dictionaries.
            for(int x = _Number.start; x <= _Number.end; x++) {
                RoomConfigRow cfg = new RoomConfigRow();
                cfg.id = x;
                cfg.monstor = monster;
                cfg.monstorNum = _Digital;
                cfg.props = props;
                cfg.propsNum = _PropsNum;
                cfg.fixedProps = _Fixed;
                cfg.fixedShop = _FixedStore;
                cfg.doorLimit = _Step;

                cfg.propsLimit = propsLimit;

                cfg.dontCarryKeyRange = _KeyNotCarry;
                cfg.carrySkillRange = _PropsCarry;
                cfg.doors = _FixedDoor;
                cfg.stonesNum = _stoneHeap;
                cfg.hollRate = _Abyss;
                cfg.monstorsLimit = monstorsLimit;
                table.Add(cfg.id, cfg);
            }
		}
      
        xmlDoc = null;
        Resources.UnloadAsset(ta);
    }

    /// <summary>
    /// Missing ids fall back step by step. If 7 is absent and 6 present, row 6 is returned. Going
    /// below 0 returns the default value.
    /// </summary>
    public static RoomConfigRow Get(int id)
    {
        if (id < 0)
        {
            return default(RoomConfigRow);
        }
        if (table.TryGetValue(id, out RoomConfigRow value))
        {
            return value;
        }
        else
        {
            return Get(id - 1);
        }
    }

    private static Dictionary<int, RoomConfigRow> table = new Dictionary<int, RoomConfigRow>();
}
