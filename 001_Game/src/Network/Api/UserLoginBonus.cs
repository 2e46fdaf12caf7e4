/*
 * Tracks progress on one login bonus: days logged in, days already received and a removed flag,
 * packed at indices 0 to 3.
 */
using System;
using UnityEngine;
using MsgPack;
using MsgPack.Serialization;


namespace Network.Api
{
	[System.Serializable]
	public class UserLoginBonus
	{
		[MessagePackMember(0)]
		public int login_bonus_id;
		
		[MessagePackMember(1)]
		public int login_days;
		
		[MessagePackMember(2)]
		public int received_days;
		
		[MessagePackMember(3)]
		public bool removed;

		static UserLoginBonus()
		{
			Network.Util.MsgPackManager.PrepareType<UserLoginBonus>();
		}
		
		public UserLoginBonus()
		{
		}
		
		/// <summary>
		/// Stores the four values as given; nothing here keeps received_days at or below
		/// login_days.
		/// </summary>
		public UserLoginBonus(int login_bonus_id, int login_days, int received_days, bool removed) {
			this.login_bonus_id = login_bonus_id;
			this.login_days = login_days;
			this.received_days = received_days;
			this.removed = removed;
		}
	}
}
