/*
 * Grow type lookup by id through Dictionary; id 0 returns null, and any other id missing from
 * Dictionary throws KeyNotFoundException.
 */
using System.Collections.Generic;
using Master.Entity;

namespace Master
{
	public class EquipmentGrowTypes
	{
		public static List<EquipmentGrowType> List;

		public static EquipmentGrowType[] Array;

		public static Dictionary<int, EquipmentGrowType> Dictionary;

		public static EquipmentGrowType GetById(int id)
		{

            if(id == 0)
            {
                return null;
            }
            
			return Dictionary[id];

		}

	}

}
