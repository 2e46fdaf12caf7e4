/*
 * Master-data row for a tier reward: a name, gem and gold amounts, and up to four items, units and
 * equipment, each as an id/value pair. ArenaDatum.reward_id points here, and
 * ArenaData_by_reward_id holds the reverse list. That list and the resolved Item, Unit and
 * Equipment fields sit outside the packed MessagePack layout.
 */
using System;
using System.Collections.Generic;
using MsgPack.Serialization;

namespace Master.Entity
{
	[System.Serializable]
	public class ArenaTierReward
	{
		[MessagePackMember(0)]
		public int id;

		[MessagePackMember(1)]
		public string name;

		[MessagePackMember(2)]
		public int gem;

		[MessagePackMember(3)]
		public int gold;

		/// <summary>
		/// Indices run item 4–11, unit 12–19 and equipment 20–27. That is one lower than in
		/// ArenaRankingReward, whose ranking_reward_id and rank_from stand where name sits here. So
		/// the two packed layouts are not interchangeable despite their matching field names.
		/// </summary>
		[MessagePackMember(4)]
		public int item_1_id;

		[MessagePackMember(5)]
		public int item_1_value;

		[MessagePackMember(6)]
		public int item_2_id;

		[MessagePackMember(7)]
		public int item_2_value;

		[MessagePackMember(8)]
		public int item_3_id;

		[MessagePackMember(9)]
		public int item_3_value;

		[MessagePackMember(10)]
		public int item_4_id;

		[MessagePackMember(11)]
		public int item_4_value;

		[MessagePackMember(12)]
		public int unit_1_id;

		[MessagePackMember(13)]
		public int unit_1_value;

		[MessagePackMember(14)]
		public int unit_2_id;

		[MessagePackMember(15)]
		public int unit_2_value;

		[MessagePackMember(16)]
		public int unit_3_id;

		[MessagePackMember(17)]
		public int unit_3_value;

		[MessagePackMember(18)]
		public int unit_4_id;

		[MessagePackMember(19)]
		public int unit_4_value;

		[MessagePackMember(20)]
		public int equipment_1_id;

		[MessagePackMember(21)]
		public int equipment_1_value;

		[MessagePackMember(22)]
		public int equipment_2_id;

		[MessagePackMember(23)]
		public int equipment_2_value;

		[MessagePackMember(24)]
		public int equipment_3_id;

		[MessagePackMember(25)]
		public int equipment_3_value;

		[MessagePackMember(26)]
		public int equipment_4_id;

		[MessagePackMember(27)]
		public int equipment_4_value;

		[NonSerialized]
		public Item Item1;
		[NonSerialized]
		public Unit Unit1;
		[NonSerialized]
		public Equipment Equipment1;
		[NonSerialized]
		public Item Item2;
		[NonSerialized]
		public Unit Unit2;
		[NonSerialized]
		public Equipment Equipment2;
		[NonSerialized]
		public Item Item3;
		[NonSerialized]
		public Unit Unit3;
		[NonSerialized]
		public Equipment Equipment3;
		[NonSerialized]
		public Item Item4;
		[NonSerialized]
		public Unit Unit4;
		[NonSerialized]
		public Equipment Equipment4;
		/// <summary>
		/// Tier rows whose reward_id equals this id; null until assigned, so callers cannot rely on
		/// an empty list.
		/// </summary>
		[NonSerialized]
		public List<ArenaDatum> ArenaData_by_reward_id;

		static ArenaTierReward()
		{
			Network.Util.MsgPackManager.PrepareType<ArenaTierReward>();
		}
	}
}
