/*
 * Dungeon lookups: GetById reads Dictionary, with id 0 returning null, and GetByAreaSpotId returns
 * every dungeon placed at an area spot, in Array order.
 */
using System.Collections.Generic;
using Master.Entity;

namespace Master
{
	public class Dungeons
	{
		public static List<Dungeon> List;

		public static Dungeon[] Array;

		public static Dictionary<int, Dungeon> Dictionary;

		public static Dungeon GetById(int id)
		{

            if(id == 0)
            {
                return null;
            }
            
			return Dictionary[id];

		}

		public static List<Dungeon> GetByAreaSpotId(int param)
		{

			var list = new List<Dungeon>();

			// An area spot with no dungeons yields an empty list.
			for(int i = 0; i < Array.Length; i++)
			{
				if(Array[i].area_spot_id == param)
				{
					list.Add(Array[i]);
				}
			}

			return list;

		}


	}

}
