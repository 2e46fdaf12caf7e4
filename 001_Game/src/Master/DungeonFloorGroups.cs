/*
 * Dungeon floor group lookups: each group names a dungeon, three numbered floors and an extra
 * floor. Every GetBy method scans Array once and returns a new list in Array order. GetById alone
 * uses Dictionary, and it returns null for id 0.
 */
using System.Collections.Generic;
using Master.Entity;

namespace Master
{
	public class DungeonFloorGroups
	{
		public static List<DungeonFloorGroup> List;

		public static DungeonFloorGroup[] Array;

		public static Dictionary<int, DungeonFloorGroup> Dictionary;

		public static DungeonFloorGroup GetById(int id)
		{

            if(id == 0)
            {
                return null;
            }
            
			return Dictionary[id];

		}

		/// <summary>
		/// Returns every group of that dungeon, not just the first one found.
		/// </summary>
		public static List<DungeonFloorGroup> GetByDungeonId(int param)
		{

			var list = new List<DungeonFloorGroup>();

			for(int i = 0; i < Array.Length; i++)
			{
				if(Array[i].dungeon_id == param)
				{
					list.Add(Array[i]);
				}
			}

			return list;

		}

		/// <summary>
		/// Tests floor_1_id only. Finding every group that contains a floor in any position means
		/// combining the three numbered lookups with GetByExtraFloorId.
		/// </summary>
		public static List<DungeonFloorGroup> GetByFloor1Id(int param)
		{

			var list = new List<DungeonFloorGroup>();

			for(int i = 0; i < Array.Length; i++)
			{
				if(Array[i].floor_1_id == param)
				{
					list.Add(Array[i]);
				}
			}

			return list;

		}

		public static List<DungeonFloorGroup> GetByFloor2Id(int param)
		{

			var list = new List<DungeonFloorGroup>();

			for(int i = 0; i < Array.Length; i++)
			{
				if(Array[i].floor_2_id == param)
				{
					list.Add(Array[i]);
				}
			}

			return list;

		}

		public static List<DungeonFloorGroup> GetByFloor3Id(int param)
		{

			var list = new List<DungeonFloorGroup>();

			for(int i = 0; i < Array.Length; i++)
			{
				if(Array[i].floor_3_id == param)
				{
					list.Add(Array[i]);
				}
			}

			return list;

		}

		/// <summary>
		/// The extra floor is matched separately from the numbered slots.
		/// </summary>
		public static List<DungeonFloorGroup> GetByExtraFloorId(int param)
		{

			var list = new List<DungeonFloorGroup>();

			for(int i = 0; i < Array.Length; i++)
			{
				if(Array[i].extra_floor_id == param)
				{
					list.Add(Array[i]);
				}
			}

			return list;

		}


	}

}
