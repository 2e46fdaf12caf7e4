/*
 * Records a received present: a history_id of its own, the present fields that UserPresent has,
 * and a received_at time. There is no removed flag. Every field after history_id sits one
 * MessagePack index higher than its counterpart in UserPresent, so packed data of one type cannot
 * be read as the other.
 */
using System;
using UnityEngine;
using MsgPack;
using MsgPack.Serialization;


namespace Network.Api
{
	[System.Serializable]
	public class UserPresentHistory
	{
		[MessagePackMember(0)]
		public long history_id;
		
		[MessagePackMember(1)]
		public long user_present_id;
		
		[MessagePackMember(2)]
		public int present_item_id;
		
		[MessagePackMember(3)]
		public string flavor;
		
		[MessagePackMember(4)]
		public RewardItem item;
		
		[MessagePackMember(5)]
		public uint expired_at;
		
		[MessagePackMember(6)]
		public uint created_at;
		
		[MessagePackMember(7)]
		public uint received_at;

		static UserPresentHistory()
		{
			Network.Util.MsgPackManager.PrepareType<UserPresentHistory>();
		}
		
		public UserPresentHistory()
		{
		}
		
		/// <summary>
		/// Assigns all eight values as given; item is shared by reference.
		/// </summary>
		public UserPresentHistory(long history_id, long user_present_id, int present_item_id, string flavor, RewardItem item, uint expired_at, uint created_at, uint received_at) {
			this.history_id = history_id;
			this.user_present_id = user_present_id;
			this.present_item_id = present_item_id;
			this.flavor = flavor;
			this.item = item;
			this.expired_at = expired_at;
			this.created_at = created_at;
			this.received_at = received_at;
		}
	}
}
