/*
 * Recipe lookups: each recipe names a resulting equipment, three equipment inputs and four item
 * inputs. GetById reads Dictionary, with id 0 giving null. Every GetBy method scans Array once and
 * returns a new list in Array order.
 */
using System.Collections.Generic;
using Master.Entity;

namespace Master
{
	public class EquipmentRecipes
	{
		public static List<EquipmentRecipe> List;

		public static EquipmentRecipe[] Array;

		public static Dictionary<int, EquipmentRecipe> Dictionary;

		public static EquipmentRecipe GetById(int id)
		{

            if(id == 0)
            {
                return null;
            }
            
			return Dictionary[id];

		}

		/// <summary>
		/// Returns every recipe that produces that equipment, not only the first.
		/// </summary>
		public static List<EquipmentRecipe> GetByResultEquipmentId(int param)
		{

			var list = new List<EquipmentRecipe>();

			for(int i = 0; i < Array.Length; i++)
			{
				if(Array[i].result_equipment_id == param)
				{
					list.Add(Array[i]);
				}
			}

			return list;

		}

		/// <summary>
		/// Input lookups test one slot each. To find every recipe that consumes equipment 5,
		/// combine GetByEquipment1Id(5), GetByEquipment2Id(5) and GetByEquipment3Id(5); a recipe
		/// holding 5 in two slots then appears twice.
		/// </summary>
		public static List<EquipmentRecipe> GetByEquipment1Id(int param)
		{

			var list = new List<EquipmentRecipe>();

			for(int i = 0; i < Array.Length; i++)
			{
				if(Array[i].equipment_1_id == param)
				{
					list.Add(Array[i]);
				}
			}

			return list;

		}

		public static List<EquipmentRecipe> GetByEquipment2Id(int param)
		{

			var list = new List<EquipmentRecipe>();

			for(int i = 0; i < Array.Length; i++)
			{
				if(Array[i].equipment_2_id == param)
				{
					list.Add(Array[i]);
				}
			}

			return list;

		}

		public static List<EquipmentRecipe> GetByEquipment3Id(int param)
		{

			var list = new List<EquipmentRecipe>();

			for(int i = 0; i < Array.Length; i++)
			{
				if(Array[i].equipment_3_id == param)
				{
					list.Add(Array[i]);
				}
			}

			return list;

		}

		/// <summary>
		/// There are four item input slots against three for equipment, so an item search over all
		/// inputs takes four calls and four passes over Array.
		/// </summary>
		public static List<EquipmentRecipe> GetByItem1Id(int param)
		{

			var list = new List<EquipmentRecipe>();

			for(int i = 0; i < Array.Length; i++)
			{
				if(Array[i].item_1_id == param)
				{
					list.Add(Array[i]);
				}
			}

			return list;

		}

		public static List<EquipmentRecipe> GetByItem2Id(int param)
		{

			var list = new List<EquipmentRecipe>();

			for(int i = 0; i < Array.Length; i++)
			{
				if(Array[i].item_2_id == param)
				{
					list.Add(Array[i]);
				}
			}

			return list;

		}

		public static List<EquipmentRecipe> GetByItem3Id(int param)
		{

			var list = new List<EquipmentRecipe>();

			for(int i = 0; i < Array.Length; i++)
			{
				if(Array[i].item_3_id == param)
				{
					list.Add(Array[i]);
				}
			}

			return list;

		}

		/// <summary>
		/// Slot 4 exists only for items; there is no lookup for a fourth equipment slot.
		/// </summary>
		public static List<EquipmentRecipe> GetByItem4Id(int param)
		{

			var list = new List<EquipmentRecipe>();

			for(int i = 0; i < Array.Length; i++)
			{
				if(Array[i].item_4_id == param)
				{
					list.Add(Array[i]);
				}
			}

			return list;

		}


	}

}
