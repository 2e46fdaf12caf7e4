/*
 * Master-data row for one dungeon floor. It holds a stage id, clear points, treasure and enemy
 * appearance settings, three bonus rule groups, three clear and three defeat conditions, and a
 * bgm. The resolved BonusRuleGroup references and four reverse lists of DungeonFloorGroup rows sit
 * outside the packed layout and link this floor to the groups that name it.
 */
using System;
using System.Collections.Generic;
using MsgPack.Serialization;

namespace Master.Entity
{
	[System.Serializable]
	public class DungeonFloor
	{
		[MessagePackMember(0)]
		public int id;

		[MessagePackMember(1)]
		public string ref_name;

		[MessagePackMember(2)]
		public string floor_name;

		[MessagePackMember(3)]
		public string stage_id;

		[MessagePackMember(4)]
		public int clear_points;

		[MessagePackMember(5)]
		public int treasure_box_quality;

		[MessagePackMember(6)]
		public int enemy_appearance_number;

		[MessagePackMember(7)]
		public int enemy_appearance_color;

		/// <summary>
		/// Ids into DungeonBonusRuleGroup; each group's DungeonFloors_by_bonus_rule_group_n_id list
		/// is the reverse side of column n.
		/// </summary>
		[MessagePackMember(8)]
		public int bonus_rule_group_1_id;

		[MessagePackMember(9)]
		public int bonus_rule_group_2_id;

		[MessagePackMember(10)]
		public int bonus_rule_group_3_id;

		[MessagePackMember(11)]
		public string flavor;

		/// <summary>
		/// Conditions are type/param/flavor triples at indices 12 to 29. The defeat triples reuse
		/// the QuestClearCondition enum, so its values have to cover both clear and defeat cases.
		/// </summary>
		[MessagePackMember(12)]
		public QuestClearCondition floor_clear_condition_1_type;

		[MessagePackMember(13)]
		public int floor_clear_condition_1_param;

		[MessagePackMember(14)]
		public string floor_clear_condition_1_flavor;

		[MessagePackMember(15)]
		public QuestClearCondition floor_clear_condition_2_type;

		[MessagePackMember(16)]
		public int floor_clear_condition_2_param;

		[MessagePackMember(17)]
		public string floor_clear_condition_2_flavor;

		[MessagePackMember(18)]
		public QuestClearCondition floor_clear_condition_3_type;

		[MessagePackMember(19)]
		public int floor_clear_condition_3_param;

		[MessagePackMember(20)]
		public string floor_clear_condition_3_flavor;

		[MessagePackMember(21)]
		public QuestClearCondition floor_defeat_condition_1_type;

		[MessagePackMember(22)]
		public int floor_defeat_condition_1_param;

		[MessagePackMember(23)]
		public string floor_defeat_condition_1_flavor;

		[MessagePackMember(24)]
		public QuestClearCondition floor_defeat_condition_2_type;

		[MessagePackMember(25)]
		public int floor_defeat_condition_2_param;

		[MessagePackMember(26)]
		public string floor_defeat_condition_2_flavor;

		[MessagePackMember(27)]
		public QuestClearCondition floor_defeat_condition_3_type;

		[MessagePackMember(28)]
		public int floor_defeat_condition_3_param;

		[MessagePackMember(29)]
		public string floor_defeat_condition_3_flavor;

		[MessagePackMember(30)]
		public Bgm bgm_id;

		/// <summary>
		/// Resolved groups for the three id columns; they are not packed and stay null until
		/// assigned.
		/// </summary>
		[NonSerialized]
		public DungeonBonusRuleGroup BonusRuleGroup1;
		[NonSerialized]
		public DungeonBonusRuleGroup BonusRuleGroup2;
		[NonSerialized]
		public DungeonBonusRuleGroup BonusRuleGroup3;
		/// <summary>
		/// DungeonFloorGroup rows that name this floor in floor_1_id, floor_2_id, floor_3_id or
		/// extra_floor_id, one list per column. So one floor can belong to several groups through
		/// different slots.
		/// </summary>
		[NonSerialized]
		public List<DungeonFloorGroup> DungeonFloorGroups_by_floor_1_id;
		[NonSerialized]
		public List<DungeonFloorGroup> DungeonFloorGroups_by_floor_2_id;
		[NonSerialized]
		public List<DungeonFloorGroup> DungeonFloorGroups_by_floor_3_id;
		[NonSerialized]
		public List<DungeonFloorGroup> DungeonFloorGroups_by_extra_floor_id;

		static DungeonFloor()
		{
			Network.Util.MsgPackManager.PrepareType<DungeonFloor>();
		}
	}
}
