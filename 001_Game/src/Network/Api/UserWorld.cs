/*
 * Wraps a single world_id at MessagePack index 0 and calls PrepareType once when the class is
 * first used.
 */
using System;
using UnityEngine;
using MsgPack;
using MsgPack.Serialization;


namespace Network.Api
{
	[System.Serializable]
	public class UserWorld
	{
		[MessagePackMember(0)]
		public int world_id;

		static UserWorld()
		{
			Network.Util.MsgPackManager.PrepareType<UserWorld>();
		}
		
		public UserWorld()
		{
		}
		
		public UserWorld(int world_id) {
			this.world_id = world_id;
		}
	}
}
