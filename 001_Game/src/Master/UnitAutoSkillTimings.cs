/*
 * Static lookup table for UnitAutoSkillTiming records keyed by method id, plus the MethodId enum
 * naming the four timings.
 */
using Master.Entity;
using System.Collections.Generic;

namespace Master
{
	public class UnitAutoSkillTimings
	{
		public static List<UnitAutoSkillTiming> List;
		public static UnitAutoSkillTiming[] Array;
		public static Dictionary<int, UnitAutoSkillTiming> Dictionary;

		//! method_id検索
		public static UnitAutoSkillTiming GetByMethodId(int id)
		{
			if (id == 0) return null;
			return Dictionary[id];
		}

		public enum MethodId
		{
			/// <summary>
			/// GetByMethodId takes int, so pass (int)MethodId.OnAppear, which is 4; 0 is no member
			/// and returns null.
			/// </summary>
			OnActionEnd    = 1,    // 行動終了時
			OnActionStart  = 2,    // 行動開始時
			OnInstant      = 3,    // 即時
			OnAppear       = 4,    // 出現した瞬間
		}
	}
}
