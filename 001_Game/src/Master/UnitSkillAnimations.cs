/*
 * Holds UnitSkillAnimation records in static fields and resolves one by id, returning null for 0
 * and throwing on an unknown id.
 */
using Master.Entity;
using System.Collections.Generic;

namespace Master
{
	public class UnitSkillAnimations
	{
		public static List<UnitSkillAnimation> List;
		public static UnitSkillAnimation[] Array;
		public static Dictionary<int, UnitSkillAnimation> Dictionary;

		//! id検索
		public static UnitSkillAnimation GetById(int id)
		{
			if (id == 0) return null;
			return Dictionary[id];
		}
	}
}
