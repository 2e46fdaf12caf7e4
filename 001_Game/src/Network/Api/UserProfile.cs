/*
 * Describes another player as shown to this user: id, name and level, arena rank and tier, best
 * arena rank name and points, an arena deck, one BattleUnit, last login time, and follow, helped
 * and removed flags. The fields fill MessagePack indices 0 to 12 in declaration order.
 * max_arena_rank_name and max_arena_point match UserScore by name and type, but sit at indices 5
 * and 6 instead of 0 and 1.
 */
using System;
using UnityEngine;
using MsgPack;
using MsgPack.Serialization;


namespace Network.Api
{
	[System.Serializable]
	public class UserProfile
	{
		[MessagePackMember(0)]
		public long user_id;
		
		[MessagePackMember(1)]
		public string player_name;
		
		[MessagePackMember(2)]
		public int player_level;
		
		[MessagePackMember(3)]
		public int arena_rank;
		
		[MessagePackMember(4)]
		public int arena_tier;
		
		[MessagePackMember(5)]
		public string max_arena_rank_name;
		
		[MessagePackMember(6)]
		public int max_arena_point;
		
		[MessagePackMember(7)]
		public BattleUnit[] arena_deck;
		
		[MessagePackMember(8)]
		public uint last_login_time;
		
		[MessagePackMember(9)]
		public BattleUnit unit;
		
		[MessagePackMember(10)]
		public bool is_follow;
		
		[MessagePackMember(11)]
		public bool is_helped;
		
		[MessagePackMember(12)]
		public bool removed;

		static UserProfile()
		{
			Network.Util.MsgPackManager.PrepareType<UserProfile>();
		}
		
		public UserProfile()
		{
		}
		
		/// <summary>
		/// Assigns all 13 values as given; the arena_deck array and the unit object are stored by
		/// reference.
		/// </summary>
		public UserProfile(long user_id, string player_name, int player_level, int arena_rank, int arena_tier, string max_arena_rank_name, int max_arena_point, BattleUnit[] arena_deck, uint last_login_time, BattleUnit unit, bool is_follow, bool is_helped, bool removed) {
			this.user_id = user_id;
			this.player_name = player_name;
			this.player_level = player_level;
			this.arena_rank = arena_rank;
			this.arena_tier = arena_tier;
			this.max_arena_rank_name = max_arena_rank_name;
			this.max_arena_point = max_arena_point;
			this.arena_deck = arena_deck;
			this.last_login_time = last_login_time;
			this.unit = unit;
			this.is_follow = is_follow;
			this.is_helped = is_helped;
			this.removed = removed;
		}
	}
}
