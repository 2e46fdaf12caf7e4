/*
 * Rarity rows are looked up by id: 0 gives null without reading Dictionary, and an unknown nonzero
 * id throws KeyNotFoundException.
 */
using System.Collections.Generic;
using Master.Entity;

namespace Master
{
	public class EquipmentRarities
	{
		public static List<EquipmentRarity> List;

		public static EquipmentRarity[] Array;

		public static Dictionary<int, EquipmentRarity> Dictionary;

		public static EquipmentRarity GetById(int id)
		{

            if(id == 0)
            {
                return null;
            }
            
			return Dictionary[id];

		}

	}

}
