/*
 * Holds UnitSkillCondition records with Dictionary keyed by method id; 0 yields null and an
 * unknown method id throws KeyNotFoundException.
 */
using Master.Entity;
using System.Collections.Generic;

namespace Master
{
	public class UnitSkillConditions
	{
		public static List<UnitSkillCondition> List;
		public static UnitSkillCondition[] Array;
		public static Dictionary<int, UnitSkillCondition> Dictionary;

		//! method_id検索
		public static UnitSkillCondition GetByMethodId(int id)
		{
			if (id == 0) return null;
			return Dictionary[id];
		}
	}
}
