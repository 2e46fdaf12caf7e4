/*
 * Holds a user's record for one quest: a display flag, a clear flag per trial, play and clear
 * counts and an end_date. The master Quest is fetched by quest_id and cached.
 */
using System;
using UnityEngine;
using MsgPack;
using MsgPack.Serialization;
using Master.Entity;

namespace Network.Api
{
	[System.Serializable]
	public class UserQuest
	{
		[MessagePackMember(0)]
		public int quest_id;
		
		[MessagePackMember(1)]
		public bool display;
		
		/// <summary>
		/// One bool per trial. The array is kept by reference and its length is not checked here.
		/// </summary>
		[MessagePackMember(2)]
		public bool[] clear_trials;
		
		[MessagePackMember(3)]
		public int play_count;
		
		[MessagePackMember(4)]
		public int clear_count;

		[MessagePackMember(5)]
		public uint end_date;
		
		static UserQuest()
		{
			Network.Util.MsgPackManager.PrepareType<UserQuest>();
		}
		
		public UserQuest()
		{
		}
		
		public UserQuest(int quest_id, bool display, bool[] clear_trials, int play_count, int clear_count, uint end_date)
		{
			this.quest_id = quest_id;
			this.display = display;
			this.clear_trials = clear_trials;
			this.play_count = play_count;
			this.clear_count = clear_count;
			this.end_date = end_date;
		}

		Quest _master;
		/// <summary> 対応するマスタを返す </summary>
		public Quest quest 
		{
			get
			{
				if (_master != null)
				{
					return _master;
				}

				// A null result is not cached, so GetById repeats on each read. A cached record is
				// not refreshed if quest_id changes.
				_master = Master.Quests.GetById(quest_id);
				return _master;
			}
		}
	}
}
