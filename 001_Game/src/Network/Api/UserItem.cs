/*
 * Pairs an item_id with the owned num and exposes the master Item through a cached lookup.
 */
using System;
using UnityEngine;
using MsgPack;
using MsgPack.Serialization;
using Master.Entity;

namespace Network.Api
{
	[System.Serializable]
	public class UserItem
	{
		[MessagePackMember(0)]
		public int item_id;
		
		[MessagePackMember(1)]
		public int num;

		static UserItem()
		{
			Network.Util.MsgPackManager.PrepareType<UserItem>();
		}
		
		public UserItem()
		{
		}
		
		public UserItem(int item_id, int num) {
			this.item_id = item_id;
			this.num = num;
		}

		Item _master = null;
		/// <summary> 対応するマスタ取得 </summary>
		public Item Item
		{
			get
			{
				if(_master != null)
				{
					return _master;
				}
				// Only a non-null result is cached, so an id with no master record makes each read
				// call GetById again.
				_master = Master.Items.GetById(item_id);
				return _master;
			}
		}
	}
}
