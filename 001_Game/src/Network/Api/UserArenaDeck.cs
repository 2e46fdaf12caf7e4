/*
 * Lists the user unit ids of an arena deck as one long array at MessagePack index 0.
 */
using System;
using UnityEngine;
using MsgPack;
using MsgPack.Serialization;


namespace Network.Api
{
	[System.Serializable]
	public class UserArenaDeck
	{
		[MessagePackMember(0)]
		public long[] user_unit_ids;

		static UserArenaDeck()
		{
			Network.Util.MsgPackManager.PrepareType<UserArenaDeck>();
		}
		
		public UserArenaDeck()
		{
		}
		
		/// <summary>
		/// Keeps the caller's array itself, so later changes to it show through here.
		/// </summary>
		public UserArenaDeck(long[] user_unit_ids) {
			this.user_unit_ids = user_unit_ids;
		}
	}
}
