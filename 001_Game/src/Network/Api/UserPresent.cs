/*
 * Describes one present held for the user: its own id, present_item_id, a flavor string, the
 * RewardItem given, expiry and creation times, and a removed flag, at indices 0 to 6.
 */
using System;
using UnityEngine;
using MsgPack;
using MsgPack.Serialization;


namespace Network.Api
{
	[System.Serializable]
	public class UserPresent
	{
		[MessagePackMember(0)]
		public long user_present_id;

		[MessagePackMember(1)]
		public int present_item_id;

		[MessagePackMember(2)]
		public string flavor;
		
		[MessagePackMember(3)]
		public RewardItem item;
		
		[MessagePackMember(4)]
		public uint expired_at;
		
		[MessagePackMember(5)]
		public uint created_at;
		
		[MessagePackMember(6)]
		public bool removed;

		static UserPresent()
		{
			Network.Util.MsgPackManager.PrepareType<UserPresent>();
		}
		
		public UserPresent()
		{
		}
		
		/// <summary>
		/// The RewardItem is stored by reference, so the caller's object is shared with this one.
		/// </summary>
		public UserPresent(long user_present_id, int present_item_id, string flavor, RewardItem item, uint expired_at, uint created_at, bool removed) {
			this.user_present_id = user_present_id;
			this.present_item_id = present_item_id;
			this.flavor = flavor;
			this.item = item;
			this.expired_at = expired_at;
			this.created_at = created_at;
			this.removed = removed;
		}
	}
}
