/*
 * Equipment lookups by type, category, rarity, grow type and four auto skill slots. GetById reads
 * Dictionary and returns null for id 0. Each GetBy method walks Array once and returns a new list
 * in Array order, empty if nothing matches.
 */
using System.Collections.Generic;
using Master.Entity;

namespace Master
{
	public class Equipments
	{
		public static List<Equipment> List;

		public static Equipment[] Array;

		public static Dictionary<int, Equipment> Dictionary;

		public static Equipment GetById(int id)
		{

            if(id == 0)
            {
                return null;
            }
            
			return Dictionary[id];

		}

		/// <summary>
		/// Type and rarity are plain ints here, while category is compared as an EquipmentCategory
		/// value.
		/// </summary>
		public static List<Equipment> GetByType(int param)
		{

			var list = new List<Equipment>();

			for(int i = 0; i < Array.Length; i++)
			{
				if(Array[i].type == param)
				{
					list.Add(Array[i]);
				}
			}

			return list;

		}

		public static List<Equipment> GetByCategory(EquipmentCategory param)
		{

			var list = new List<Equipment>();

			for(int i = 0; i < Array.Length; i++)
			{
				if(Array[i].category == param)
				{
					list.Add(Array[i]);
				}
			}

			return list;

		}

		public static List<Equipment> GetByRarity(int param)
		{

			var list = new List<Equipment>();

			for(int i = 0; i < Array.Length; i++)
			{
				if(Array[i].rarity == param)
				{
					list.Add(Array[i]);
				}
			}

			return list;

		}

		/// <summary>
		/// Returns all equipment that shares a grow_type_id, in Array order.
		/// </summary>
		public static List<Equipment> GetByGrowTypeId(int param)
		{

			var list = new List<Equipment>();

			for(int i = 0; i < Array.Length; i++)
			{
				if(Array[i].grow_type_id == param)
				{
					list.Add(Array[i]);
				}
			}

			return list;

		}

		/// <summary>
		/// Each auto skill lookup checks one slot. Equipment carrying skill 12 in slot 3 is missed
		/// by GetByAutoSkill1Id(12), so a search across all slots must merge all four results.
		/// </summary>
		public static List<Equipment> GetByAutoSkill1Id(int param)
		{

			var list = new List<Equipment>();

			for(int i = 0; i < Array.Length; i++)
			{
				if(Array[i].auto_skill_1_id == param)
				{
					list.Add(Array[i]);
				}
			}

			return list;

		}

		public static List<Equipment> GetByAutoSkill2Id(int param)
		{

			var list = new List<Equipment>();

			for(int i = 0; i < Array.Length; i++)
			{
				if(Array[i].auto_skill_2_id == param)
				{
					list.Add(Array[i]);
				}
			}

			return list;

		}

		public static List<Equipment> GetByAutoSkill3Id(int param)
		{

			var list = new List<Equipment>();

			for(int i = 0; i < Array.Length; i++)
			{
				if(Array[i].auto_skill_3_id == param)
				{
					list.Add(Array[i]);
				}
			}

			return list;

		}

		/// <summary>
		/// Slot 4 is the last auto skill slot; a piece that holds one skill in two slots shows up
		/// in both slot results.
		/// </summary>
		public static List<Equipment> GetByAutoSkill4Id(int param)
		{

			var list = new List<Equipment>();

			for(int i = 0; i < Array.Length; i++)
			{
				if(Array[i].auto_skill_4_id == param)
				{
					list.Add(Array[i]);
				}
			}

			return list;

		}


	}

}
