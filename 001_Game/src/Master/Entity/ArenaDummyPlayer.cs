/*
 * Master-data row for a preset arena opponent: name, flavor text, rank, tier and point values,
 * plus five enemy id columns, all read by MessagePack index.
 */
using System;
using MsgPack.Serialization;

namespace Master.Entity
{
	[System.Serializable]
	public class ArenaDummyPlayer
	{
		[MessagePackMember(0)]
		public int id;

		[MessagePackMember(1)]
		public string name;

		[MessagePackMember(2)]
		public string flavor;

		[MessagePackMember(3)]
		public int rank;

		[MessagePackMember(4)]
		public int tier;

		[MessagePackMember(5)]
		public int point;

		/// <summary>
		/// Five fixed enemy id slots at indices 6 to 10; this class does not resolve them to
		/// objects.
		/// </summary>
		[MessagePackMember(6)]
		public int enemy_id_1;

		[MessagePackMember(7)]
		public int enemy_id_2;

		[MessagePackMember(8)]
		public int enemy_id_3;

		[MessagePackMember(9)]
		public int enemy_id_4;

		[MessagePackMember(10)]
		public int enemy_id_5;

		static ArenaDummyPlayer()
		{
			Network.Util.MsgPackManager.PrepareType<ArenaDummyPlayer>();
		}
	}
}
