/*
 * Wraps one area spot id at MessagePack index 0; the static constructor calls PrepareType once
 * before first use.
 */
using System;
using UnityEngine;
using MsgPack;
using MsgPack.Serialization;


namespace Network.Api
{
	[System.Serializable]
	public class UserAreaSpot
	{
		[MessagePackMember(0)]
		public int area_spot_id;

		static UserAreaSpot()
		{
			Network.Util.MsgPackManager.PrepareType<UserAreaSpot>();
		}
		
		public UserAreaSpot()
		{
		}
		
		public UserAreaSpot(int area_spot_id) {
			this.area_spot_id = area_spot_id;
		}
	}
}
