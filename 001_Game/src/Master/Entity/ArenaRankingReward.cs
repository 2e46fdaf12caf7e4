/*
 * Master-data row for a ranking reward: a ranking_reward_id, a rank_from value, gem and gold
 * amounts, and up to four items, units and equipment, each as an id/value pair. ArenaSpec carries
 * a ranking_reward_id column of the same name. The resolved Item, Unit and Equipment references
 * sit beside the packed columns and have no MessagePack indices.
 */
using System;
using MsgPack.Serialization;

namespace Master.Entity
{
	[System.Serializable]
	public class ArenaRankingReward
	{
		[MessagePackMember(0)]
		public int id;

		[MessagePackMember(1)]
		public int ranking_reward_id;

		[MessagePackMember(2)]
		public int rank_from;

		[MessagePackMember(3)]
		public int gem;

		[MessagePackMember(4)]
		public int gold;

		/// <summary>
		/// Pairs run item 5–12, unit 13–20 and equipment 21–28, each id directly followed by its
		/// value; the numeric suffix ties a pair to Item1..4, Unit1..4 and Equipment1..4 below.
		/// </summary>
		[MessagePackMember(5)]
		public int item_1_id;

		[MessagePackMember(6)]
		public int item_1_value;

		[MessagePackMember(7)]
		public int item_2_id;

		[MessagePackMember(8)]
		public int item_2_value;

		[MessagePackMember(9)]
		public int item_3_id;

		[MessagePackMember(10)]
		public int item_3_value;

		[MessagePackMember(11)]
		public int item_4_id;

		[MessagePackMember(12)]
		public int item_4_value;

		[MessagePackMember(13)]
		public int unit_1_id;

		[MessagePackMember(14)]
		public int unit_1_value;

		[MessagePackMember(15)]
		public int unit_2_id;

		[MessagePackMember(16)]
		public int unit_2_value;

		[MessagePackMember(17)]
		public int unit_3_id;

		[MessagePackMember(18)]
		public int unit_3_value;

		[MessagePackMember(19)]
		public int unit_4_id;

		[MessagePackMember(20)]
		public int unit_4_value;

		[MessagePackMember(21)]
		public int equipment_1_id;

		[MessagePackMember(22)]
		public int equipment_1_value;

		[MessagePackMember(23)]
		public int equipment_2_id;

		[MessagePackMember(24)]
		public int equipment_2_value;

		[MessagePackMember(25)]
		public int equipment_3_id;

		[MessagePackMember(26)]
		public int equipment_3_value;

		[MessagePackMember(27)]
		public int equipment_4_id;

		[MessagePackMember(28)]
		public int equipment_4_value;

		/// <summary>
		/// Resolved objects for the id columns above; without a MessagePackMember index they are
		/// not read from the packed row, so they stay null until assigned.
		/// </summary>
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

		static ArenaRankingReward()
		{
			Network.Util.MsgPackManager.PrepareType<ArenaRankingReward>();
		}
	}
}
