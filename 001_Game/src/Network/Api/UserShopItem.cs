/*
 * Pairs a shop_item_id with a num count at indices 0 and 1. It has the same shape as UserItem but
 * no master lookup.
 */
using System;
using UnityEngine;
using MsgPack;
using MsgPack.Serialization;


namespace Network.Api
{
	[System.Serializable]
	public class UserShopItem
	{
		[MessagePackMember(0)]
		public int shop_item_id;
		
		[MessagePackMember(1)]
		public int num;

		static UserShopItem()
		{
			Network.Util.MsgPackManager.PrepareType<UserShopItem>();
		}
		
		public UserShopItem()
		{
		}
		
		public UserShopItem(int shop_item_id, int num) {
			this.shop_item_id = shop_item_id;
			this.num = num;
		}
	}
}
