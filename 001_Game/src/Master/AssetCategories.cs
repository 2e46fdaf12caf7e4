/*
 * Asset category lookups: GetById reads Dictionary and returns null for id 0, while GetByTiming
 * filters List rather than Array.
 */
using System.Collections.Generic;
using Master.Entity;

namespace Master
{
	public class AssetCategories
	{
		public static List<AssetCategory> List;

		public static AssetCategory[] Array;

		public static Dictionary<int, AssetCategory> Dictionary;

		public static AssetCategory GetById(int id)
		{

            if(id == 0)
            {
                return null;
            }
            
			return Dictionary[id];

		}

		public static List<AssetCategory> GetByTiming(int timing)
		{
			// FindAll returns a new list, which is empty when no row has that timing.
			return List.FindAll(obj => obj.timing == timing);
		}
	}

}
