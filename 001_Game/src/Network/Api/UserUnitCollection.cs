/*
 * Holds one collection entry: an index and its CollectionStatusType at MessagePack indices 0 and
 * 1, copied as given by the constructor.
 */
using System;
using UnityEngine;
using MsgPack;
using MsgPack.Serialization;
using Master.Entity;

namespace Network.Api
{
	[System.Serializable]
	public class UserUnitCollection
	{
		[MessagePackMember(0)]
		public int index;
		
		[MessagePackMember(1)]
		public CollectionStatusType status;

		static UserUnitCollection()
		{
			Network.Util.MsgPackManager.PrepareType<UserUnitCollection>();
		}
		
		public UserUnitCollection()
		{
		}
		
		public UserUnitCollection(int index, CollectionStatusType status) {
			this.index = index;
			this.status = status;
		}
	}
}
