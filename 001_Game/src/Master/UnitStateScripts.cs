/*
 * Holds UnitStateScript records in static fields and finds one by id, with 0 giving null and
 * unknown ids throwing.
 */
using Master.Entity;
using System.Collections.Generic;

namespace Master
{
	public class UnitStateScripts
	{
		public static List<UnitStateScript> List;
		public static UnitStateScript[] Array;
		public static Dictionary<int, UnitStateScript> Dictionary;

		//! id検索
		public static UnitStateScript GetById(int id)
		{
			if (id == 0) return null;
			return Dictionary[id];
		}
	}
}
