/*
 * Wraps one area id at MessagePack index 0; the static constructor calls PrepareType once for the
 * type.
 */
using System;
using UnityEngine;
using MsgPack;
using MsgPack.Serialization;


namespace Network.Api
{
	[System.Serializable]
	public class UserArea
	{
		[MessagePackMember(0)]
		public int area_id;

		static UserArea()
		{
			Network.Util.MsgPackManager.PrepareType<UserArea>();
		}
		
		public UserArea()
		{
		}
		
		public UserArea(int area_id) {
			this.area_id = area_id;
		}
	}
}
