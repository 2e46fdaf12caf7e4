/*
 * Master-data row for an arena. It holds display text, an ArenaType and ids linking to tier data
 * and ranking rewards. It also holds three stage ids, four schedule values, win and lose points,
 * three bonus rule groups, ten bonus units with ratios, and a bgm. Packed columns use MessagePack
 * indices 0 to 38; the BonusRuleGroup and BonusUnit fields are resolved references outside that
 * layout.
 */
using System;
using MsgPack.Serialization;

namespace Master.Entity
{
	[System.Serializable]
	public partial class ArenaSpec
	{
		[MessagePackMember(0)]
		public int id;

		[MessagePackMember(1)]
		public string name;

		[MessagePackMember(2)]
		public string flavor;

		[MessagePackMember(3)]
		public ArenaType type;

		/// <summary>
		/// Key into ArenaData rows; GetTier and ArenaDatum.GetNextTier match on it together with
		/// tier.
		/// </summary>
		[MessagePackMember(4)]
		public int arena_data_id;

		/// <summary>
		/// Matches the ArenaRankingReward column of the same name.
		/// </summary>
		[MessagePackMember(5)]
		public int ranking_reward_id;

		/// <summary>
		/// Stage ids are strings, unlike the integer ids used elsewhere in this row.
		/// </summary>
		[MessagePackMember(6)]
		public string stage_1_id;

		[MessagePackMember(7)]
		public string stage_2_id;

		[MessagePackMember(8)]
		public string stage_3_id;

		/// <summary>
		/// Schedule values stored as raw uint, not DateTime; this class does not convert them or
		/// check their order.
		/// </summary>
		[MessagePackMember(9)]
		public uint opened_at;

		[MessagePackMember(10)]
		public uint started_at;

		[MessagePackMember(11)]
		public uint ended_at;

		[MessagePackMember(12)]
		public uint closed_at;

		[MessagePackMember(13)]
		public int win_points;

		[MessagePackMember(14)]
		public int lose_points;

		[MessagePackMember(15)]
		public int bonus_rule_group_1_id;

		[MessagePackMember(16)]
		public int bonus_rule_group_2_id;

		[MessagePackMember(17)]
		public int bonus_rule_group_3_id;

		/// <summary>
		/// Ten id/ratio pairs at indices 18 to 37, each id followed by its float ratio; pair n
		/// lines up with BonusUnitn below.
		/// </summary>
		[MessagePackMember(18)]
		public int bonus_unit_1_id;

		[MessagePackMember(19)]
		public float bonus_unit_1_ratio;

		[MessagePackMember(20)]
		public int bonus_unit_2_id;

		[MessagePackMember(21)]
		public float bonus_unit_2_ratio;

		[MessagePackMember(22)]
		public int bonus_unit_3_id;

		[MessagePackMember(23)]
		public float bonus_unit_3_ratio;

		[MessagePackMember(24)]
		public int bonus_unit_4_id;

		[MessagePackMember(25)]
		public float bonus_unit_4_ratio;

		[MessagePackMember(26)]
		public int bonus_unit_5_id;

		[MessagePackMember(27)]
		public float bonus_unit_5_ratio;

		[MessagePackMember(28)]
		public int bonus_unit_6_id;

		[MessagePackMember(29)]
		public float bonus_unit_6_ratio;

		[MessagePackMember(30)]
		public int bonus_unit_7_id;

		[MessagePackMember(31)]
		public float bonus_unit_7_ratio;

		[MessagePackMember(32)]
		public int bonus_unit_8_id;

		[MessagePackMember(33)]
		public float bonus_unit_8_ratio;

		[MessagePackMember(34)]
		public int bonus_unit_9_id;

		[MessagePackMember(35)]
		public float bonus_unit_9_ratio;

		[MessagePackMember(36)]
		public int bonus_unit_10_id;

		[MessagePackMember(37)]
		public float bonus_unit_10_ratio;

		[MessagePackMember(38)]
		public Bgm bgm_id;

		/// <summary>
		/// Resolved counterparts of the id columns; without MessagePackMember indices they are not
		/// read from packed data and start null.
		/// </summary>
		[NonSerialized]
		public ArenaBonusRuleGroup BonusRuleGroup1;
		[NonSerialized]
		public ArenaBonusRuleGroup BonusRuleGroup2;
		[NonSerialized]
		public ArenaBonusRuleGroup BonusRuleGroup3;
		[NonSerialized]
		public Unit BonusUnit1;
		[NonSerialized]
		public Unit BonusUnit2;
		[NonSerialized]
		public Unit BonusUnit3;
		[NonSerialized]
		public Unit BonusUnit4;
		[NonSerialized]
		public Unit BonusUnit5;
		[NonSerialized]
		public Unit BonusUnit6;
		[NonSerialized]
		public Unit BonusUnit7;
		[NonSerialized]
		public Unit BonusUnit8;
		[NonSerialized]
		public Unit BonusUnit9;
		[NonSerialized]
		public Unit BonusUnit10;

		static ArenaSpec()
		{
			Network.Util.MsgPackManager.PrepareType<ArenaSpec>();
		}
	}
}
