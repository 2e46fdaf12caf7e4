/*
 * Holds one player's account state as packed by MessagePack: identifiers, quest progress, gem and
 * gold balances, exp and level, several stamina values, limits such as follow_max and
 * equipment_max, and age settings. Each MessagePackMember number fixes that field's position in
 * the packed data, so renumbering or reusing a number breaks reading data packed with the old
 * layout. totalGem is the only derived value.
 */
using System;
using UnityEngine;
using MsgPack;
using MsgPack.Serialization;
using Master.Entity;

namespace Network.Api
{
	[System.Serializable]
	public class User
	{
		[MessagePackMember(0)]
		public long user_id;
		
		[MessagePackMember(1)]
		public string display_id;
		
		[MessagePackMember(2)]
		public string user_name;
		
		[MessagePackMember(3)]
		public int last_quest_id;
		
		[MessagePackMember(4)]
		public int latest_main_quest_id;
		
		[MessagePackMember(5)]
		public int gem;
		
		[MessagePackMember(6)]
		public int free_gem;
		
		[MessagePackMember(7)]
		public int gold;
		
		[MessagePackMember(8)]
		public int exp;
		
		[MessagePackMember(9)]
		public int level;
		
		[MessagePackMember(10)]
		public int stamina_max;
		
		[MessagePackMember(11)]
		public int stamina_over;
		
		[MessagePackMember(12)]
		public uint stamina_recover_time;
		
		[MessagePackMember(13)]
		public int arena_stamina;
		
		[MessagePackMember(14)]
		public int dungeon_stamina;
		
		[MessagePackMember(15)]
		public int hunter_rank;
		
		[MessagePackMember(16)]
		public int follow_max;
		
		[MessagePackMember(17)]
		public string friend_code;
		
		[MessagePackMember(18)]
		public int equipment_max;
		
		[MessagePackMember(19)]
		public uint gamestarted_at;
		
		[MessagePackMember(20)]
		public uint information_updated_at;
		
		[MessagePackMember(21)]
		public bool notice_refused;
		
		[MessagePackMember(22)]
		public AgeType age;
		
		[MessagePackMember(23)]
		public uint age_expire;

		/// <summary>
		/// Runs once, before the first User is created or any static member is used, so
		/// PrepareType&lt;User&gt; is called before any instance exists.
		/// </summary>
		static User()
		{
			Network.Util.MsgPackManager.PrepareType<User>();
		}
		
		/// <summary>
		/// Leaves every field at its default: zero, false or null.
		/// </summary>
		public User()
		{
		}
		
		/// <summary>
		/// Assigns all 24 values in member-number order; strings are stored as the same references
		/// passed in.
		/// </summary>
		public User(long user_id, string display_id, string user_name, int last_quest_id, int latest_main_quest_id, int gem, int free_gem, int gold, int exp, int level, int stamina_max, int stamina_over, uint stamina_recover_time, int arena_stamina, int dungeon_stamina, int hunter_rank, int follow_max, string friend_code, int equipment_max, uint gamestarted_at, uint information_updated_at, bool notice_refused, AgeType age, uint age_expire) {
			this.user_id = user_id;
			this.display_id = display_id;
			this.user_name = user_name;
			this.last_quest_id = last_quest_id;
			this.latest_main_quest_id = latest_main_quest_id;
			this.gem = gem;
			this.free_gem = free_gem;
			this.gold = gold;
			this.exp = exp;
			this.level = level;
			this.stamina_max = stamina_max;
			this.stamina_over = stamina_over;
			this.stamina_recover_time = stamina_recover_time;
			this.arena_stamina = arena_stamina;
			this.dungeon_stamina = dungeon_stamina;
			this.hunter_rank = hunter_rank;
			this.follow_max = follow_max;
			this.friend_code = friend_code;
			this.equipment_max = equipment_max;
			this.gamestarted_at = gamestarted_at;
			this.information_updated_at = information_updated_at;
			this.notice_refused = notice_refused;
			this.age = age;
			this.age_expire = age_expire;
		}

		/// <summary>
		/// Sum of paid and free gems. For example, gem 100 and free_gem 30 give 130. It is computed
		/// on each read and never stored, so it always matches the two fields.
		/// </summary>
		public int totalGem { get { return gem + free_gem; } }
	}
}
