/*
 * Holds UnitSkillText records in static fields and finds one by id, null for 0, throwing for
 * unknown ids.
 */
using Master.Entity;
using System.Collections.Generic;

namespace Master
{
	public class UnitSkillTexts
	{
		public static List<UnitSkillText> List;
		public static UnitSkillText[] Array;
		public static Dictionary<int, UnitSkillText> Dictionary;

		//! id検索
		public static UnitSkillText GetById(int id)
		{
			if (id == 0) return null;
			return Dictionary[id];
		}
	}
}
