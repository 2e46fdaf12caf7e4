/*
 * Master-data row that groups up to ten dungeon bonus rules, each stored as a rule id plus a
 * points value, under a shared DungeonBonusRuleType and parameter. The MessagePack indices fix the
 * packed layout, while the three DungeonFloor lists are runtime back-references kept outside it.
 */
using System;
using System.Collections.Generic;
using MsgPack.Serialization;

namespace Master.Entity
{
	[System.Serializable]
	public class DungeonBonusRuleGroup
	{
		[MessagePackMember(0)]
		public int id;

		[MessagePackMember(1)]
		public string name;

		[MessagePackMember(2)]
		public DungeonBonusRuleType type;

		[MessagePackMember(3)]
		public int type_param;

		/// <summary>
		/// Ten flat id/points pairs at indices 4 to 23 rather than a collection; renumbering any
		/// index shifts every later column when existing packed data is read.
		/// </summary>
		[MessagePackMember(4)]
		public int rule_1_id;

		[MessagePackMember(5)]
		public int rule_1_points;

		[MessagePackMember(6)]
		public int rule_2_id;

		[MessagePackMember(7)]
		public int rule_2_points;

		[MessagePackMember(8)]
		public int rule_3_id;

		[MessagePackMember(9)]
		public int rule_3_points;

		[MessagePackMember(10)]
		public int rule_4_id;

		[MessagePackMember(11)]
		public int rule_4_points;

		[MessagePackMember(12)]
		public int rule_5_id;

		[MessagePackMember(13)]
		public int rule_5_points;

		[MessagePackMember(14)]
		public int rule_6_id;

		[MessagePackMember(15)]
		public int rule_6_points;

		[MessagePackMember(16)]
		public int rule_7_id;

		[MessagePackMember(17)]
		public int rule_7_points;

		[MessagePackMember(18)]
		public int rule_8_id;

		[MessagePackMember(19)]
		public int rule_8_points;

		[MessagePackMember(20)]
		public int rule_9_id;

		[MessagePackMember(21)]
		public int rule_9_points;

		[MessagePackMember(22)]
		public int rule_10_id;

		[MessagePackMember(23)]
		public int rule_10_points;

		/// <summary>
		/// Floors whose bonus_rule_group_1_id, _2_id or _3_id equals this group's id; these lists
		/// have no member index, so they are null until assigned.
		/// </summary>
		[NonSerialized]
		public List<DungeonFloor> DungeonFloors_by_bonus_rule_group_1_id;
		[NonSerialized]
		public List<DungeonFloor> DungeonFloors_by_bonus_rule_group_2_id;
		[NonSerialized]
		public List<DungeonFloor> DungeonFloors_by_bonus_rule_group_3_id;

		static DungeonBonusRuleGroup()
		{
			Network.Util.MsgPackManager.PrepareType<DungeonBonusRuleGroup>();
		}
	}
}
