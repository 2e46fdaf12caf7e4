/*
 * Holds one owned unit: its instance id, the master unit_id, exp, level and a dungeon completion
 * count.
 */
using System;
using UnityEngine;
using MsgPack;
using MsgPack.Serialization;
using Master.Entity;

namespace Network.Api
{
	[System.Serializable]
	public class UserUnit
	{
		[MessagePackMember(0)]
		public long user_unit_id;
		
		[MessagePackMember(1)]
		public int unit_id;

		[MessagePackMember(2)]
		public int exp;

		[MessagePackMember(3)]
		public int level;

		[MessagePackMember(4)]
		public int dungeon_complete_count;
		
		static UserUnit()
		{
			Network.Util.MsgPackManager.PrepareType<UserUnit>();
		}
		
		public UserUnit()
		{
		}
		
		public UserUnit(long user_unit_id, int unit_id, int exp, int level, int dungeon_complete_count) {
			this.user_unit_id = user_unit_id;
			this.unit_id = unit_id;
			this.exp = exp;
			this.level = level;
			this.dungeon_complete_count = dungeon_complete_count;
		}

		/// <summary>
		/// Unlike the other master properties in these types, this one has no cache: each read
		/// calls Master.Units.GetById again, so it always follows the current unit_id.
		/// </summary>
		public Unit unitMaster
		{
			get
			{
				return Master.Units.GetById(unit_id);
			}
		}
	}
}
