/*
 * Holds one battle session: its id and quest, a drop table with rare flags, the player and enemy
 * BattleUnit arrays, the helper's user id and index, a continue count and a creation time. Every
 * array is stored by reference, so callers share them with this object.
 */
using System;
using UnityEngine;
using MsgPack;
using MsgPack.Serialization;


namespace Network.Api
{
	[System.Serializable]
	public class UserBattle
	{
		[MessagePackMember(0)]
		public long battle_id;
		
		[MessagePackMember(1)]
		public int quest_id;
		
		[MessagePackMember(2)]
		public RewardItem[] drop_table;
		
		/// <summary>
		/// Kept as an array separate from drop_table; nothing here checks that the two have the
		/// same length.
		/// </summary>
		[MessagePackMember(3)]
		public bool[] drop_rare_flags;
		
		[MessagePackMember(4)]
		public BattleUnit[] units;
		
		[MessagePackMember(5)]
		public BattleUnit[] enemies;
		
		[MessagePackMember(6)]
		public long helper_user_id;
		
		[MessagePackMember(7)]
		public int helper_index;
		
		[MessagePackMember(8)]
		public int continue_count;
		
		[MessagePackMember(9)]
		public uint created_at;

		static UserBattle()
		{
			Network.Util.MsgPackManager.PrepareType<UserBattle>();
		}
		
		public UserBattle()
		{
		}
		
		/// <summary>
		/// Assigns all ten values as given, without validation or copying.
		/// </summary>
		public UserBattle(long battle_id, int quest_id, RewardItem[] drop_table, bool[] drop_rare_flags, BattleUnit[] units, BattleUnit[] enemies, long helper_user_id, int helper_index, int continue_count, uint created_at) {
			this.battle_id = battle_id;
			this.quest_id = quest_id;
			this.drop_table = drop_table;
			this.drop_rare_flags = drop_rare_flags;
			this.units = units;
			this.enemies = enemies;
			this.helper_user_id = helper_user_id;
			this.helper_index = helper_index;
			this.continue_count = continue_count;
			this.created_at = created_at;
		}
	}
}
