/*
 * Holds a player's arena standing for one arena_spec_id: rank, tier, a long point total, battle
 * and win counts, a ranking position and an ArenaStatusType, at MessagePack indices 0 to 7.
 */
using System;
using UnityEngine;
using MsgPack;
using MsgPack.Serialization;


namespace Network.Api
{
	[System.Serializable]
	public class UserArena
	{
		[MessagePackMember(0)]
		public int arena_spec_id;
		
		[MessagePackMember(1)]
		public int rank;
		
		[MessagePackMember(2)]
		public int tier;
		
		[MessagePackMember(3)]
		public long point;
		
		[MessagePackMember(4)]
		public int battle_count;
		
		[MessagePackMember(5)]
		public int win_count;
		
		[MessagePackMember(6)]
		public int ranking;
		
		[MessagePackMember(7)]
		public ArenaStatusType status;

		static UserArena()
		{
			Network.Util.MsgPackManager.PrepareType<UserArena>();
		}
		
		public UserArena()
		{
		}
		
		/// <summary>
		/// Stores the eight values as given; nothing here ties win_count to battle_count.
		/// </summary>
		public UserArena(int arena_spec_id, int rank, int tier, long point, int battle_count, int win_count, int ranking, ArenaStatusType status) {
			this.arena_spec_id = arena_spec_id;
			this.rank = rank;
			this.tier = tier;
			this.point = point;
			this.battle_count = battle_count;
			this.win_count = win_count;
			this.ranking = ranking;
			this.status = status;
		}
	}
}
