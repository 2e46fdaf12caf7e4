/*
 * Holds UnitStateType records in static fields, resolves one by id with 0 giving null, and names
 * the two state kinds in Types.
 */
using Master.Entity;
using System.Collections.Generic;

namespace Master
{
	public class UnitStateTypes
	{
		public static List<UnitStateType> List;
		public static UnitStateType[] Array;
		public static Dictionary<int, UnitStateType> Dictionary;

		//! id検索
		public static UnitStateType GetById(int id)
		{
			if (id == 0) return null;
			return Dictionary[id];
		}

		/// <summary>
		/// Starts at 1, so no member shares the 0 that GetById treats as no record.
		/// </summary>
		public enum Types
		{
			Instant    = 1, // 瞬間
			Continuous = 2, // 継続
		}
	}
}
