/*
 * Static lookup table for ShopSpec records, with a type search over Array and three properties
 * that read a spec id from a named constant in Consts and resolve it through Dictionary.
 */
using Master.Entity;
using System.Collections.Generic;

namespace Master
{
	public class ShopSpecs
	{
		public static List<ShopSpec> List;
		public static ShopSpec[] Array;
		public static Dictionary<int, ShopSpec> Dictionary;

		//! id検索
		public static ShopSpec GetById(int id)
		{
			if (id == 0) return null;
			return Dictionary[id];
		}

		//! typeで検索
		public static List<ShopSpec> GetByType(ShopType param)
		{
			List<ShopSpec>ret = new List<ShopSpec>();
			for (var i = 0; i < Array.Length; i++)
			{
				if (Array[i].type == param)
					ret.Add(Array[i]);
			}
			return ret;
		}
		//! スタミナドリンク
		public static ShopSpec dungeonStaminaShopSpec
		{ 
			get
			{
				// Read again on every access; if Consts has no such constant the property returns
				// null instead of throwing.
				var tmp = Consts.GetByName("DUNGEON_STAMINA_REFILL_ITEM_SHOP_SPEC_ID");
				if (tmp == null)
					return null;
				// Unlike GetById there is no check for 0, so any value_int missing from
				// Dictionary, 0 included, throws KeyNotFoundException.
				return ShopSpecs.Dictionary[tmp.value_int];
			}
		}
		public static ShopSpec arenaStaminaShopSpec
		{
			get
			{
				var tmp = Consts.GetByName("ARENA_STAMINA_REFILL_ITEM_SHOP_SPEC_ID");
				if (tmp == null)
					return null;
				return ShopSpecs.Dictionary[tmp.value_int];
			}
		}
		public static ShopSpec questReleaseItemShopSpec
		{
			get
			{
				var tmp = Consts.GetByName("QUEST_RELEASE_ITEM_SHOP_SPEC_ID");
				if (tmp == null)
					return null;
				return ShopSpecs.Dictionary[tmp.value_int];
			}
		}
	}
}
