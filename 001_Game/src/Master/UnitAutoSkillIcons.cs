/*
 * Holds UnitAutoSkillIcon records in static fields and finds one by id, with 0 giving null and
 * unknown ids throwing.
 */
using Master.Entity;
using System.Collections.Generic;

namespace Master
{
	public class UnitAutoSkillIcons
	{
		public static List<UnitAutoSkillIcon> List;
		public static UnitAutoSkillIcon[] Array;
		public static Dictionary<int, UnitAutoSkillIcon> Dictionary;

		//! id検索
		public static UnitAutoSkillIcon GetById(int id)
		{
			if (id == 0) return null;
			return Dictionary[id];
		}
	}
}
