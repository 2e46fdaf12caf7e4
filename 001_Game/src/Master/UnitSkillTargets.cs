/*
 * Static lookup table for UnitSkillTarget records, resolved by id through Dictionary, plus the
 * Target enum naming six target groups.
 */
using Master.Entity;
using System.Collections.Generic;

namespace Master
{
	public class UnitSkillTargets
	{
		public static List<UnitSkillTarget> List;
		public static UnitSkillTarget[] Array;
		public static Dictionary<int, UnitSkillTarget> Dictionary;

		//! id検索
		public static UnitSkillTarget GetById(int id)
		{
			if (id == 0) return null;
			return Dictionary[id];
		}

		public enum Target
		{
			SameTeam                = 1, // 同軍
			OtherTeam               = 2, // 異軍
			BothTeams               = 3, // 両軍
			Myself                  = 4, // 自分
			SameTeamIncludedMyself  = 5, // 同軍(自分含む)
			/// <summary>
			/// Null is a member with value 6, separate from the 0 that GetById treats as no record.
			/// </summary>
			Null                    = 6, // 空

		}
	}
}
