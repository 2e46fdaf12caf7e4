/*
 * Static lookup table for PresentItem records: GetById reads the id-keyed Dictionary, while the
 * three item-type searches each scan Array once and return matches in array order.
 */
using Master.Entity;
using System.Collections.Generic;

namespace Master
{
	public class PresentItems
	{
		/// <summary>
		/// All three start as null, so any call throws NullReferenceException until they are
		/// assigned; searches read only Array, GetById only Dictionary.
		/// </summary>
		public static List<PresentItem> List;
		public static PresentItem[] Array;
		public static Dictionary<int, PresentItem> Dictionary;

		//! id検索
		public static PresentItem GetById(int id)
		{
			// Id 0 means no record and yields null; any other id absent from Dictionary throws
			// KeyNotFoundException.
			if (id == 0) return null;
			return Dictionary[id];
		}

		//! item_1_typeで検索
		public static List<PresentItem> GetByItem1Type(ShopItemType param)
		{
			List<PresentItem>ret = new List<PresentItem>();
			// Each call allocates a new list, empty when no entry matches, holding the same
			// objects as Array.
			for (var i = 0; i < Array.Length; i++)
			{
				if (Array[i].item_1_type == param)
					ret.Add(Array[i]);
			}
			return ret;
		}

		//! item_2_typeで検索
		public static List<PresentItem> GetByItem2Type(ShopItemType param)
		{
			List<PresentItem>ret = new List<PresentItem>();
			for (var i = 0; i < Array.Length; i++)
			{
				if (Array[i].item_2_type == param)
					ret.Add(Array[i]);
			}
			return ret;
		}

		//! item_3_typeで検索
		public static List<PresentItem> GetByItem3Type(ShopItemType param)
		{
			List<PresentItem>ret = new List<PresentItem>();
			for (var i = 0; i < Array.Length; i++)
			{
				if (Array[i].item_3_type == param)
					ret.Add(Array[i]);
			}
			return ret;
		}
	}
}
