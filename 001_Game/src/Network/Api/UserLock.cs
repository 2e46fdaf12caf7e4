/*
 * Wraps an int array of flags at MessagePack index 0. The constructor keeps the given array
 * itself, not a copy.
 */
using System;
using UnityEngine;
using MsgPack;
using MsgPack.Serialization;


namespace Network.Api
{
	[System.Serializable]
	public class UserLock
	{
		[MessagePackMember(0)]
		public int[] flags;

		static UserLock()
		{
			Network.Util.MsgPackManager.PrepareType<UserLock>();
		}
		
		public UserLock()
		{
		}
		
		public UserLock(int[] flags) {
			this.flags = flags;
		}
	}
}
