/*
 * Describes one shop item: its id and num, a price and pricing code for each of the Apple and
 * Google stores, each store's product id, and an enable flag. hcShopItem resolves hc_shop_item_id
 * to its master record lazily and caches it. productCode hands out a store product id.
 */
using UnityEngine;
using MsgPack;
using MsgPack.Serialization;
using Master.Entity;

namespace Network.Api {
	[System.Serializable]
	public class UserHcShopItem
	{
		[MessagePackMember(0)]
		public int hc_shop_item_id;
		
		[MessagePackMember(1)]
		public int num;
		
		[MessagePackMember(2)]
		public int price_apple;
		
		[MessagePackMember(3)]
		public string pricing_code_apple;
		
		[MessagePackMember(4)]
		public int price_google;
		
		[MessagePackMember(5)]
		public string pricing_code_google;
		
		[MessagePackMember(6)]
		public string product_id_apple;

		[MessagePackMember(7)]
		public string product_id_google;

		[MessagePackMember(8)]
		public bool enable;

		static UserHcShopItem()
		{
			Network.Util.MsgPackManager.PrepareType<UserHcShopItem>();
		}

		public UserHcShopItem()
		{
		}

		public UserHcShopItem(int hc_shop_item_id, int num, int price_apple, string pricing_code_apple, int price_google, string pricing_code_google, string product_id_apple, string product_id_google, bool enable) {
			this.hc_shop_item_id = hc_shop_item_id;
			this.num = num;
			this.price_apple = price_apple;
			this.pricing_code_apple = pricing_code_apple;
			this.price_google = price_google;
			this.pricing_code_google = pricing_code_google;
			this.product_id_apple = product_id_apple;
			this.product_id_google = product_id_google;
			this.enable = enable;
		}

		/// <summary>
		/// Filled by the hcShopItem getter. A null lookup result is not kept, so GetById runs again
		/// on the next read. A later change to hc_shop_item_id does not refresh a cached record.
		/// </summary>
		Master.Entity.HcShopItem _master;
		/// <summary> 対応するマスタ取得 </summary>
		public Master.Entity.HcShopItem hcShopItem
		{
			get
			{
				if(_master != null)
				{
					return _master;
				}
				_master = Master.HcShopItems.GetById(hc_shop_item_id);
				return _master;
			}
		}

		public string productCode
		{
			get
			{
				// Returns product_id_google, the string at MessagePack index 7; product_id_apple
				// is not read here.
				return product_id_google;
			}
		}
	}
}
