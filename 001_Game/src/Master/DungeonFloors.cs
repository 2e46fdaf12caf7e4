/*
 * Dungeon floor lookups over three bonus rule group slots, three clear condition slots, three
 * defeat condition slots and a BGM. GetById uses Dictionary and returns null for id 0. Each other
 * method scans Array once and returns a new list in Array order, empty when nothing matches.
 */
using System.Collections.Generic;
using Master.Entity;

namespace Master
{
	public class DungeonFloors
	{
		public static List<DungeonFloor> List;

		public static DungeonFloor[] Array;

		public static Dictionary<int, DungeonFloor> Dictionary;

		public static DungeonFloor GetById(int id)
		{

            if(id == 0)
            {
                return null;
            }
            
			return Dictionary[id];

		}

		/// <summary>
		/// Matches the int against bonus_rule_group_1_id alone; a floor that uses the same group in
		/// slot 2 or 3 is found only by the method for that slot.
		/// </summary>
		public static List<DungeonFloor> GetByBonusRuleGroup1Id(int param)
		{

			var list = new List<DungeonFloor>();

			for(int i = 0; i < Array.Length; i++)
			{
				if(Array[i].bonus_rule_group_1_id == param)
				{
					list.Add(Array[i]);
				}
			}

			return list;

		}

		public static List<DungeonFloor> GetByBonusRuleGroup2Id(int param)
		{

			var list = new List<DungeonFloor>();

			for(int i = 0; i < Array.Length; i++)
			{
				if(Array[i].bonus_rule_group_2_id == param)
				{
					list.Add(Array[i]);
				}
			}

			return list;

		}

		public static List<DungeonFloor> GetByBonusRuleGroup3Id(int param)
		{

			var list = new List<DungeonFloor>();

			for(int i = 0; i < Array.Length; i++)
			{
				if(Array[i].bonus_rule_group_3_id == param)
				{
					list.Add(Array[i]);
				}
			}

			return list;

		}

		/// <summary>
		/// Clear and defeat conditions share the QuestClearCondition type, so the same value can be
		/// searched in either role; a floor appears here only if that value sits in clear slot 1.
		/// </summary>
		public static List<DungeonFloor> GetByFloorClearCondition1Type(QuestClearCondition param)
		{

			var list = new List<DungeonFloor>();

			for(int i = 0; i < Array.Length; i++)
			{
				if(Array[i].floor_clear_condition_1_type == param)
				{
					list.Add(Array[i]);
				}
			}

			return list;

		}

		public static List<DungeonFloor> GetByFloorClearCondition2Type(QuestClearCondition param)
		{

			var list = new List<DungeonFloor>();

			for(int i = 0; i < Array.Length; i++)
			{
				if(Array[i].floor_clear_condition_2_type == param)
				{
					list.Add(Array[i]);
				}
			}

			return list;

		}

		/// <summary>
		/// Slot 3 is the last clear condition slot these lookups read.
		/// </summary>
		public static List<DungeonFloor> GetByFloorClearCondition3Type(QuestClearCondition param)
		{

			var list = new List<DungeonFloor>();

			for(int i = 0; i < Array.Length; i++)
			{
				if(Array[i].floor_clear_condition_3_type == param)
				{
					list.Add(Array[i]);
				}
			}

			return list;

		}

		/// <summary>
		/// Defeat slots are matched separately from clear slots, so a condition used for losing a
		/// floor is not returned by the clear lookups.
		/// </summary>
		public static List<DungeonFloor> GetByFloorDefeatCondition1Type(QuestClearCondition param)
		{

			var list = new List<DungeonFloor>();

			for(int i = 0; i < Array.Length; i++)
			{
				if(Array[i].floor_defeat_condition_1_type == param)
				{
					list.Add(Array[i]);
				}
			}

			return list;

		}

		public static List<DungeonFloor> GetByFloorDefeatCondition2Type(QuestClearCondition param)
		{

			var list = new List<DungeonFloor>();

			for(int i = 0; i < Array.Length; i++)
			{
				if(Array[i].floor_defeat_condition_2_type == param)
				{
					list.Add(Array[i]);
				}
			}

			return list;

		}

		public static List<DungeonFloor> GetByFloorDefeatCondition3Type(QuestClearCondition param)
		{

			var list = new List<DungeonFloor>();

			for(int i = 0; i < Array.Length; i++)
			{
				if(Array[i].floor_defeat_condition_3_type == param)
				{
					list.Add(Array[i]);
				}
			}

			return list;

		}

		/// <summary>
		/// Bgm is compared with ==, so this returns every floor set to that exact Bgm value.
		/// </summary>
		public static List<DungeonFloor> GetByBgmId(Bgm param)
		{

			var list = new List<DungeonFloor>();

			for(int i = 0; i < Array.Length; i++)
			{
				if(Array[i].bgm_id == param)
				{
					list.Add(Array[i]);
				}
			}

			return list;

		}


	}

}
