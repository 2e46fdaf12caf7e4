/*
 * Static lookup table for ShopItem records. GetById reads Dictionary, and every other method scans
 * Array once, comparing one field with the argument and returning the matches as a new list in
 * array order. Each search therefore costs time in proportion to the table size.
 */
using Master.Entity;
using System.Collections.Generic;

namespace Master
{
	public class ShopItems
	{
		/// <summary>
		/// Null until assigned, so any method called before then throws NullReferenceException.
		/// </summary>
		public static List<ShopItem> List;
		public static ShopItem[] Array;
		public static Dictionary<int, ShopItem> Dictionary;

		//! id検索
		public static ShopItem GetById(int id)
		{
			// Id 0 returns null as the empty reference; an id absent from Dictionary throws
			// KeyNotFoundException.
			if (id == 0) return null;
			return Dictionary[id];
		}

		//! shop_idで検索
		public static List<ShopItem> GetByShopId(int param)
		{
			List<ShopItem>ret = new List<ShopItem>();
			// A fresh list per call: a shop id that no item carries yields an empty list, not
			// null.
			for (var i = 0; i < Array.Length; i++)
			{
				if (Array[i].shop_id == param)
					ret.Add(Array[i]);
			}
			return ret;
		}

		//! price_item_typeで検索
		public static List<ShopItem> GetByPriceItemType(ShopItemType param)
		{
			List<ShopItem>ret = new List<ShopItem>();
			for (var i = 0; i < Array.Length; i++)
			{
				// Matches items whose price_item_type equals the given ShopItemType; enum values
				// compare by their underlying number.
				if (Array[i].price_item_type == param)
					ret.Add(Array[i]);
			}
			return ret;
		}

		//! item_1_typeで検索
		public static List<ShopItem> GetByItem1Type(ShopItemType param)
		{
			List<ShopItem>ret = new List<ShopItem>();
			for (var i = 0; i < Array.Length; i++)
			{
				if (Array[i].item_1_type == param)
					ret.Add(Array[i]);
			}
			return ret;
		}

		//! item_2_typeで検索
		public static List<ShopItem> GetByItem2Type(ShopItemType param)
		{
			List<ShopItem>ret = new List<ShopItem>();
			for (var i = 0; i < Array.Length; i++)
			{
				if (Array[i].item_2_type == param)
					ret.Add(Array[i]);
			}
			return ret;
		}

		//! item_3_typeで検索
		public static List<ShopItem> GetByItem3Type(ShopItemType param)
		{
			List<ShopItem>ret = new List<ShopItem>();
			for (var i = 0; i < Array.Length; i++)
			{
				if (Array[i].item_3_type == param)
					ret.Add(Array[i]);
			}
			return ret;
		}

		//! item_4_typeで検索
		public static List<ShopItem> GetByItem4Type(ShopItemType param)
		{
			List<ShopItem>ret = new List<ShopItem>();
			for (var i = 0; i < Array.Length; i++)
			{
				// The six slot searches differ only in the field compared, so an item whose slot 4
				// holds the type is found here but not by GetByItem1Type unless slot 1 holds it
				// too.
				if (Array[i].item_4_type == param)
					ret.Add(Array[i]);
			}
			return ret;
		}

		//! item_5_typeで検索
		public static List<ShopItem> GetByItem5Type(ShopItemType param)
		{
			List<ShopItem>ret = new List<ShopItem>();
			for (var i = 0; i < Array.Length; i++)
			{
				if (Array[i].item_5_type == param)
					ret.Add(Array[i]);
			}
			return ret;
		}

		//! item_6_typeで検索
		public static List<ShopItem> GetByItem6Type(ShopItemType param)
		{
			List<ShopItem>ret = new List<ShopItem>();
			for (var i = 0; i < Array.Length; i++)
			{
				if (Array[i].item_6_type == param)
					ret.Add(Array[i]);
			}
			return ret;
		}
	}
}
