/*
 * Gacha bonus lookups: GetById reads Dictionary, with id 0 returning null, and GetByItemType
 * filters rows by GachaItemType.
 */
using System.Collections.Generic;
using Master.Entity;

namespace Master
{
	public class GachaBonuses
	{
		public static List<GachaBonus> List;

		public static GachaBonus[] Array;

		public static Dictionary<int, GachaBonus> Dictionary;

		public static GachaBonus GetById(int id)
		{

            if(id == 0)
            {
                return null;
            }
            
			return Dictionary[id];

		}

		public static List<GachaBonus> GetByItemType(GachaItemType param)
		{

			var list = new List<GachaBonus>();

			// A single pass over Array; matches keep Array order, and no match gives an empty
			// list.
			for(int i = 0; i < Array.Length; i++)
			{
				if(Array[i].item_type == param)
				{
					list.Add(Array[i]);
				}
			}

			return list;

		}


	}

}
