/*
 * Holds UnitSkillType records in static fields and resolves one by id, null for 0, throwing for
 * unknown ids.
 */
using Master.Entity;
using System.Collections.Generic;

namespace Master
{
	public class UnitSkillTypes
	{
		public static List<UnitSkillType> List;
		public static UnitSkillType[] Array;
		public static Dictionary<int, UnitSkillType> Dictionary;

		//! id検索
		public static UnitSkillType GetById(int id)
		{
			if (id == 0) return null;
			return Dictionary[id];
		}
	}
}
