/*
 * Equipment type lookup by id through Dictionary; id 0 returns null, and any other id must be a
 * key or the indexer throws.
 */
using System.Collections.Generic;
using Master.Entity;

namespace Master
{
	public class EquipmentTypes
	{
		public static List<EquipmentType> List;

		public static EquipmentType[] Array;

		public static Dictionary<int, EquipmentType> Dictionary;

		public static EquipmentType GetById(int id)
		{

            if(id == 0)
            {
                return null;
            }
            
			return Dictionary[id];

		}

	}

}
