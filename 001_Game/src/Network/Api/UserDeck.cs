/*
 * Describes one saved deck: a numeric id, a name and the user unit ids it contains, packed at
 * indices 0 to 2.
 */
using System;
using UnityEngine;
using MsgPack;
using MsgPack.Serialization;


namespace Network.Api
{
	[System.Serializable]
	public class UserDeck
	{
		[MessagePackMember(0)]
		public int deck_id;
		
		[MessagePackMember(1)]
		public string name;
		
		[MessagePackMember(2)]
		public long[] user_unit_ids;

		static UserDeck()
		{
			Network.Util.MsgPackManager.PrepareType<UserDeck>();
		}
		
		public UserDeck()
		{
		}
		
		/// <summary>
		/// Stores the id array by reference rather than copying it.
		/// </summary>
		public UserDeck(int deck_id, string name, long[] user_unit_ids) {
			this.deck_id = deck_id;
			this.name = name;
			this.user_unit_ids = user_unit_ids;
		}
	}
}
