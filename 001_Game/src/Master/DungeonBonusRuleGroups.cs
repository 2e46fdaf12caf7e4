/*
 * Bonus rule group lookups: GetById reads Dictionary, returning null for id 0 and throwing
 * KeyNotFoundException for any other missing id.
 */
using System.Collections.Generic;
using Master.Entity;

namespace Master
{
	public class DungeonBonusRuleGroups
	{
		public static List<DungeonBonusRuleGroup> List;

		public static DungeonBonusRuleGroup[] Array;

		public static Dictionary<int, DungeonBonusRuleGroup> Dictionary;

		public static DungeonBonusRuleGroup GetById(int id)
		{

            if(id == 0)
            {
                return null;
            }
            
			return Dictionary[id];

		}

		/// <summary>
		/// Walks Array in order and returns a new list of the groups with the given rule type,
		/// empty when none match.
		/// </summary>
		public static List<DungeonBonusRuleGroup> GetByType(DungeonBonusRuleType param)
		{

			var list = new List<DungeonBonusRuleGroup>();

			for(int i = 0; i < Array.Length; i++)
			{
				if(Array[i].type == param)
				{
					list.Add(Array[i]);
				}
			}

			return list;

		}


	}

}
