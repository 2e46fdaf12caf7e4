/*
 * Holds UnitStateIcon records in static fields and resolves one by id, null for 0, throwing for
 * unknown ids.
 */
using Master.Entity;
using System.Collections.Generic;

namespace Master
{
	public class UnitStateIcons
	{
		public static List<UnitStateIcon> List;
		public static UnitStateIcon[] Array;
		public static Dictionary<int, UnitStateIcon> Dictionary;

		//! id検索
		public static UnitStateIcon GetById(int id)
		{
			if (id == 0) return null;
			return Dictionary[id];
		}
	}
}
