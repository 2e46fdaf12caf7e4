/*
 * Tracks one hunter task in an area: quest_clear_count against quest_count, a
 * UserHunterTaskStatusType and a removed flag.
 */
using System;
using UnityEngine;
using MsgPack;
using MsgPack.Serialization;


namespace Network.Api
{
	[System.Serializable]
	public class UserHunterTask
	{
		[MessagePackMember(0)]
		public int hunter_task_id;
		
		[MessagePackMember(1)]
		public int area_id;
		
		[MessagePackMember(2)]
		public int quest_clear_count;
		
		[MessagePackMember(3)]
		public int quest_count;
		
		[MessagePackMember(4)]
		public UserHunterTaskStatusType status;
		
		[MessagePackMember(5)]
		public bool removed;

		static UserHunterTask()
		{
			Network.Util.MsgPackManager.PrepareType<UserHunterTask>();
		}
		
		public UserHunterTask()
		{
		}
		
		/// <summary>
		/// Stores values as given; nothing here keeps quest_clear_count at or below quest_count or
		/// sets status from the counts.
		/// </summary>
		public UserHunterTask(int hunter_task_id, int area_id, int quest_clear_count, int quest_count, UserHunterTaskStatusType status, bool removed) {
			this.hunter_task_id = hunter_task_id;
			this.area_id = area_id;
			this.quest_clear_count = quest_clear_count;
			this.quest_count = quest_count;
			this.status = status;
			this.removed = removed;
		}
	}
}
