/*
 * Holds ShopItemDiscount records in static fields and resolves one by id, giving null for id 0 and
 * throwing for an unknown id.
 */
using Master.Entity;
using System.Collections.Generic;

namespace Master
{
	public class ShopItemDiscounts
	{
		public static List<ShopItemDiscount> List;
		public static ShopItemDiscount[] Array;
		public static Dictionary<int, ShopItemDiscount> Dictionary;

		//! id検索
		public static ShopItemDiscount GetById(int id)
		{
			if (id == 0) return null;
			return Dictionary[id];
		}
	}
}
