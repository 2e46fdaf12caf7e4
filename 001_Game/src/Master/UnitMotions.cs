/*
 * Holds UnitMotion records in static fields and finds one by id, null for 0 and throwing for
 * unknown ids.
 */
using Master.Entity;
using System.Collections.Generic;

namespace Master
{
	public class UnitMotions
	{
		public static List<UnitMotion> List;
		public static UnitMotion[] Array;
		public static Dictionary<int, UnitMotion> Dictionary;

		//! id検索
		public static UnitMotion GetById(int id)
		{
			if (id == 0) return null;
			return Dictionary[id];
		}
	}
}
