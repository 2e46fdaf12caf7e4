/*
 * Lookups over arena tier reward rows, each with four reward slots that hold an item, unit and
 * equipment id. GetById goes through Dictionary; every GetBy method walks Array front to back and
 * returns a fresh list in Array order, empty when nothing matches, so Array must be assigned
 * before any call.
 */
using System.Collections.Generic;
using Master.Entity;

namespace Master
{
	public class ArenaTierRewards
	{
		public static List<ArenaTierReward> List;

		public static ArenaTierReward[] Array;

		public static Dictionary<int, ArenaTierReward> Dictionary;

		public static ArenaTierReward GetById(int id)
		{

            // Id 0 returns null without touching Dictionary; a nonzero id that is not a key makes
            // the indexer throw KeyNotFoundException.
            if(id == 0)
            {
                return null;
            }
            
			return Dictionary[id];

		}

		/// <summary>
		/// Matches slot 1 only. A search for an item in any slot has to merge GetByItem1Id through
		/// GetByItem4Id, and a row holding that item in two slots then shows up in both results.
		/// </summary>
		public static List<ArenaTierReward> GetByItem1Id(int param)
		{

			var list = new List<ArenaTierReward>();

			for(int i = 0; i < Array.Length; i++)
			{
				if(Array[i].item_1_id == param)
				{
					list.Add(Array[i]);
				}
			}

			return list;

		}

		/// <summary>
		/// Like the item lookups, this and the other unit lookups test a single slot, so
		/// GetByUnit2Id(7) misses a row whose unit 7 sits in slot 1.
		/// </summary>
		public static List<ArenaTierReward> GetByUnit1Id(int param)
		{

			var list = new List<ArenaTierReward>();

			for(int i = 0; i < Array.Length; i++)
			{
				if(Array[i].unit_1_id == param)
				{
					list.Add(Array[i]);
				}
			}

			return list;

		}

		/// <summary>
		/// Equipment lookups follow the same per-slot rule; each call is one full pass over Array,
		/// so four slot queries mean four passes.
		/// </summary>
		public static List<ArenaTierReward> GetByEquipment1Id(int param)
		{

			var list = new List<ArenaTierReward>();

			for(int i = 0; i < Array.Length; i++)
			{
				if(Array[i].equipment_1_id == param)
				{
					list.Add(Array[i]);
				}
			}

			return list;

		}

		public static List<ArenaTierReward> GetByItem2Id(int param)
		{

			var list = new List<ArenaTierReward>();

			for(int i = 0; i < Array.Length; i++)
			{
				if(Array[i].item_2_id == param)
				{
					list.Add(Array[i]);
				}
			}

			return list;

		}

		public static List<ArenaTierReward> GetByUnit2Id(int param)
		{

			var list = new List<ArenaTierReward>();

			for(int i = 0; i < Array.Length; i++)
			{
				if(Array[i].unit_2_id == param)
				{
					list.Add(Array[i]);
				}
			}

			return list;

		}

		public static List<ArenaTierReward> GetByEquipment2Id(int param)
		{

			var list = new List<ArenaTierReward>();

			for(int i = 0; i < Array.Length; i++)
			{
				if(Array[i].equipment_2_id == param)
				{
					list.Add(Array[i]);
				}
			}

			return list;

		}

		public static List<ArenaTierReward> GetByItem3Id(int param)
		{

			var list = new List<ArenaTierReward>();

			for(int i = 0; i < Array.Length; i++)
			{
				if(Array[i].item_3_id == param)
				{
					list.Add(Array[i]);
				}
			}

			return list;

		}

		public static List<ArenaTierReward> GetByUnit3Id(int param)
		{

			var list = new List<ArenaTierReward>();

			for(int i = 0; i < Array.Length; i++)
			{
				if(Array[i].unit_3_id == param)
				{
					list.Add(Array[i]);
				}
			}

			return list;

		}

		public static List<ArenaTierReward> GetByEquipment3Id(int param)
		{

			var list = new List<ArenaTierReward>();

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
		/// Slot 4 is the highest slot number any lookup here reads.
		/// </summary>
		public static List<ArenaTierReward> GetByItem4Id(int param)
		{

			var list = new List<ArenaTierReward>();

			for(int i = 0; i < Array.Length; i++)
			{
				if(Array[i].item_4_id == param)
				{
					list.Add(Array[i]);
				}
			}

			return list;

		}

		public static List<ArenaTierReward> GetByUnit4Id(int param)
		{

			var list = new List<ArenaTierReward>();

			for(int i = 0; i < Array.Length; i++)
			{
				if(Array[i].unit_4_id == param)
				{
					list.Add(Array[i]);
				}
			}

			return list;

		}

		public static List<ArenaTierReward> GetByEquipment4Id(int param)
		{

			var list = new List<ArenaTierReward>();

			for(int i = 0; i < Array.Length; i++)
			{
				if(Array[i].equipment_4_id == param)
				{
					list.Add(Array[i]);
				}
			}

			return list;

		}


	}

}
