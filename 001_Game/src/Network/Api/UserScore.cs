/*
 * Holds a user's best arena result, a rank name and a point total, at MessagePack indices 0 and 1.
 * The constructor copies both as given.
 */
using System;
using UnityEngine;
using MsgPack;
using MsgPack.Serialization;


namespace Network.Api
{
	[System.Serializable]
	public class UserScore
	{
		[MessagePackMember(0)]
		public string max_arena_rank_name;
		
		[MessagePackMember(1)]
		public int max_arena_point;

		static UserScore()
		{
			Network.Util.MsgPackManager.PrepareType<UserScore>();
		}
		
		public UserScore()
		{
		}
		
		public UserScore(string max_arena_rank_name, int max_arena_point) {
			this.max_arena_rank_name = max_arena_rank_name;
			this.max_arena_point = max_arena_point;
		}
	}
}
