/*
 * Holds UnitSkillVfx records in static fields and looks one up by id, null for 0, throwing
 * otherwise when absent.
 */
using Master.Entity;
using System.Collections.Generic;

namespace Master
{
	public class UnitSkillVfxes
	{
		public static List<UnitSkillVfx> List;
		public static UnitSkillVfx[] Array;
		public static Dictionary<int, UnitSkillVfx> Dictionary;

		//! id検索
		public static UnitSkillVfx GetById(int id)
		{
			if (id == 0) return null;
			return Dictionary[id];
		}
	}
}
