/*
 * Master-data row for one floor position in a dungeon. It holds up to three floor ids, each with a
 * lottery value, plus an extra floor with a rate and a points threshold. The Dungeon and floor
 * references are resolved objects outside the packed layout.
 */
using System;
using MsgPack.Serialization;

namespace Master.Entity
{
	[System.Serializable]
	public class DungeonFloorGroup
	{
		[MessagePackMember(0)]
		public int id;

		[MessagePackMember(1)]
		public int dungeon_id;

		[MessagePackMember(2)]
		public int floor_number;

		/// <summary>
		/// Lottery values pair with floor ids by suffix; this class neither sums nor normalizes
		/// them.
		/// </summary>
		[MessagePackMember(3)]
		public int floor_1_id;

		[MessagePackMember(4)]
		public int floor_1_lottery_value;

		[MessagePackMember(5)]
		public int floor_2_id;

		[MessagePackMember(6)]
		public int floor_2_lottery_value;

		[MessagePackMember(7)]
		public int floor_3_id;

		[MessagePackMember(8)]
		public int floor_3_lottery_value;

		[MessagePackMember(9)]
		public int jump_necessary_points;

		[MessagePackMember(10)]
		public int extra_rate;

		[MessagePackMember(11)]
		public int extra_floor_id;

		[NonSerialized]
		public Dungeon Dungeon;
		[NonSerialized]
		public DungeonFloor Floor1;
		[NonSerialized]
		public DungeonFloor Floor2;
		[NonSerialized]
		public DungeonFloor Floor3;
		[NonSerialized]
		public DungeonFloor ExtraFloor;

		static DungeonFloorGroup()
		{
			Network.Util.MsgPackManager.PrepareType<DungeonFloorGroup>();
		}
	}
}
