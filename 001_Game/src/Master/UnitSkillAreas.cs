/*
 * Holds UnitSkillArea records in static fields and resolves one by id, with 0 yielding null and
 * unknown ids throwing.
 */
using Master.Entity;
using System.Collections.Generic;

namespace Master
{
	public class UnitSkillAreas
	{
		public static List<UnitSkillArea> List;
		public static UnitSkillArea[] Array;
		public static Dictionary<int, UnitSkillArea> Dictionary;

		//! id検索
		public static UnitSkillArea GetById(int id)
		{
			if (id == 0) return null;
			return Dictionary[id];
		}
	}
}
