/*
 * Equipment experience rows keyed by grow type and level: GetByTypeLevel and GetNextLevel find one
 * row by exact level, while GetLevel maps an exp total to a row by threshold.
 */
using System.Collections.Generic;
using Master.Entity;
using Game;

namespace Master
{
	public class EquipmentExpTables
	{
		public static List<EquipmentExpTable> List;

		public static EquipmentExpTable[] Array;

		public static Dictionary<int, EquipmentExpTable> Dictionary;

		public static EquipmentExpTable GetById(int id)
		{

            if(id == 0)
            {
                return null;
            }
            
			return Dictionary[id];

		}

		public static List<EquipmentExpTable> GetByGrowTypeId(int param)
		{

			var list = new List<EquipmentExpTable>();

			for(int i = 0; i < Array.Length; i++)
			{
				if(Array[i].grow_type_id == param)
				{
					list.Add(Array[i]);
				}
			}

			return list;

		}


		public static EquipmentExpTable GetByTypeLevel(int equipmentGrowTypeId, int level)
		{
			for (int i = 0; i < List.Count; i++)
			{
				if(List[i].grow_type_id == equipmentGrowTypeId && List[i].level == level)
				{
					return List[i];
				}
			}
			return null;
		}

		public static EquipmentExpTable GetLevel(int equipmentGrowTypeId, int exp)
		{
			var list = GetByGrowTypeId(equipmentGrowTypeId);
			// The loop returns the first row whose exp is at or below exp, so the order decides
			// the answer: with rows ordered as levels 3, 2, 1 at 250, 100, 0, an exp of 120 gives
			// level 2.
			list = list.Sort(false, eet => {return eet.level;});

			for(int i = 0; i < list.Count; i++)
			{
				if (list[i].exp <= exp) {
					return list[i];
				}
			}
			return null;
		}

		public static EquipmentExpTable GetNextLevel(int equipmentGrowTypeId, int level)
		{
			// Returns null when no row has level + 1 for that grow type.
			var result = List.Find(obj => obj.grow_type_id == equipmentGrowTypeId && obj.level == level + 1);
			return result;
		}

	}

}
