/*
 * Tracks one lucky box: its id, days logged in, days received, an expire_at time and a removed
 * flag, at indices 0 to 4.
 */
using System;
using UnityEngine;
using MsgPack;
using MsgPack.Serialization;


namespace Network.Api
{
	[System.Serializable]
	public class UserLuckyBox
	{
		[MessagePackMember(0)]
		public int lucky_box_id;
		
		[MessagePackMember(1)]
		public int login_days;
		
		[MessagePackMember(2)]
		public int received_days;
		
		/// <summary>
		/// Stored as a uint and never compared with a clock in this class, so any expiry check
		/// happens elsewhere.
		/// </summary>
		[MessagePackMember(3)]
		public uint expire_at;
		
		[MessagePackMember(4)]
		public bool removed;

		static UserLuckyBox()
		{
			Network.Util.MsgPackManager.PrepareType<UserLuckyBox>();
		}
		
		public UserLuckyBox()
		{
		}
		
		public UserLuckyBox(int lucky_box_id, int login_days, int received_days, uint expire_at, bool removed) {
			this.lucky_box_id = lucky_box_id;
			this.login_days = login_days;
			this.received_days = received_days;
			this.expire_at = expire_at;
			this.removed = removed;
		}
	}
}
