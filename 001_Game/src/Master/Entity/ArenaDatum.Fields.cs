/*
 * Packed columns of an arena tier row: a group key (arena_data_id), a tier number within that
 * group, points and a reward id. The other partial half adds tier lookups over these fields.
 */
using System;
using MsgPack.Serialization;

namespace Master.Entity
{
	[System.Serializable]
	public partial class ArenaDatum
	{
		[MessagePackMember(0)]
		public int id;

		[MessagePackMember(1)]
		public int arena_data_id;

		[MessagePackMember(2)]
		public string name;

		[MessagePackMember(3)]
		public int rank;

		[MessagePackMember(4)]
		public int tier;

		[MessagePackMember(5)]
		public int points;

		[MessagePackMember(6)]
		public int reward_id;

		[MessagePackMember(7)]
		public int next_start_points;

		[MessagePackMember(8)]
		public int graphic_id;

		[NonSerialized]
		public ArenaTierReward Reward;

		static ArenaDatum()
		{
			Network.Util.MsgPackManager.PrepareType<ArenaDatum>();
		}
	}
}
