/*
 * Bonus rule lookups keyed by id through Dictionary, with id 0 giving null; GetByType filters the
 * same rows by DungeonBonusRuleType.
 */
using System.Collections.Generic;
using Master.Entity;

namespace Master
{
	public class DungeonBonusRules
	{
		public static List<DungeonBonusRule> List;

		public static DungeonBonusRule[] Array;

		public static Dictionary<int, DungeonBonusRule> Dictionary;

		public static DungeonBonusRule GetById(int id)
		{

            if(id == 0)
            {
                return null;
            }
            
			return Dictionary[id];

		}

		public static List<DungeonBonusRule> GetByType(DungeonBonusRuleType param)
		{

			var list = new List<DungeonBonusRule>();

			// Results keep Array order, and a type with no rows yields an empty list.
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
