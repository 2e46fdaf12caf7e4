/*
 * Static lookup table for UnitActiveSkill records. GetById resolves one record through Dictionary;
 * each GetBy method scans Array from start to end, keeps every record whose named field equals the
 * argument, and returns them as a new list in array order. Nothing is cached, so each call
 * reflects whatever Array holds at that moment.
 */
using Master.Entity;
using System.Collections.Generic;

namespace Master
{
	public class UnitActiveSkills
	{
		/// <summary>
		/// All three start as null and must be assigned before use; the search methods see only
		/// what Array holds.
		/// </summary>
		public static List<UnitActiveSkill> List;
		public static UnitActiveSkill[] Array;
		public static Dictionary<int, UnitActiveSkill> Dictionary;

		//! id検索
		public static UnitActiveSkill GetById(int id)
		{
			// Id 0 gives null; an unknown nonzero id throws KeyNotFoundException from the
			// dictionary indexer.
			if (id == 0) return null;
			return Dictionary[id];
		}

		//! skill_typeで検索
		public static List<UnitActiveSkill> GetBySkillType(int param)
		{
			List<UnitActiveSkill>ret = new List<UnitActiveSkill>();
			// For example, if Array holds skills whose skill_type values are 5, 2 and 5,
			// GetBySkillType(5) returns the first and third skills and GetBySkillType(7) an empty
			// list.
			for (var i = 0; i < Array.Length; i++)
			{
				if (Array[i].skill_type == param)
					ret.Add(Array[i]);
			}
			return ret;
		}

		//! script_1で検索
		public static List<UnitActiveSkill> GetByScript1(int param)
		{
			List<UnitActiveSkill>ret = new List<UnitActiveSkill>();
			for (var i = 0; i < Array.Length; i++)
			{
				// Only script_1 is compared; a skill that carries the value in script_2 through
				// script_4 is found only by the matching GetByScriptN method.
				if (Array[i].script_1 == param)
					ret.Add(Array[i]);
			}
			return ret;
		}

		//! script_2で検索
		public static List<UnitActiveSkill> GetByScript2(int param)
		{
			List<UnitActiveSkill>ret = new List<UnitActiveSkill>();
			for (var i = 0; i < Array.Length; i++)
			{
				if (Array[i].script_2 == param)
					ret.Add(Array[i]);
			}
			return ret;
		}

		//! script_3で検索
		public static List<UnitActiveSkill> GetByScript3(int param)
		{
			List<UnitActiveSkill>ret = new List<UnitActiveSkill>();
			for (var i = 0; i < Array.Length; i++)
			{
				if (Array[i].script_3 == param)
					ret.Add(Array[i]);
			}
			return ret;
		}

		//! script_4で検索
		public static List<UnitActiveSkill> GetByScript4(int param)
		{
			List<UnitActiveSkill>ret = new List<UnitActiveSkill>();
			for (var i = 0; i < Array.Length; i++)
			{
				if (Array[i].script_4 == param)
					ret.Add(Array[i]);
			}
			return ret;
		}

		//! areaで検索
		public static List<UnitActiveSkill> GetByArea(int param)
		{
			List<UnitActiveSkill>ret = new List<UnitActiveSkill>();
			for (var i = 0; i < Array.Length; i++)
			{
				if (Array[i].area == param)
					ret.Add(Array[i]);
			}
			return ret;
		}

		//! targetで検索
		public static List<UnitActiveSkill> GetByTarget(int param)
		{
			List<UnitActiveSkill>ret = new List<UnitActiveSkill>();
			for (var i = 0; i < Array.Length; i++)
			{
				// The parameter is int, so a UnitSkillTargets.Target member needs a cast, e.g.
				// (int)UnitSkillTargets.Target.OtherTeam, which is 2.
				if (Array[i].target == param)
					ret.Add(Array[i]);
			}
			return ret;
		}

		//! cond_script_1で検索
		public static List<UnitActiveSkill> GetByCondScript1(int param)
		{
			List<UnitActiveSkill>ret = new List<UnitActiveSkill>();
			for (var i = 0; i < Array.Length; i++)
			{
				// Condition slots are searched one at a time like the script slots; combining
				// slots means calling several methods and merging the lists, which may then hold
				// the same skill twice.
				if (Array[i].cond_script_1 == param)
					ret.Add(Array[i]);
			}
			return ret;
		}

		//! cond_script_2で検索
		public static List<UnitActiveSkill> GetByCondScript2(int param)
		{
			List<UnitActiveSkill>ret = new List<UnitActiveSkill>();
			for (var i = 0; i < Array.Length; i++)
			{
				if (Array[i].cond_script_2 == param)
					ret.Add(Array[i]);
			}
			return ret;
		}

		//! cond_script_3で検索
		public static List<UnitActiveSkill> GetByCondScript3(int param)
		{
			List<UnitActiveSkill>ret = new List<UnitActiveSkill>();
			for (var i = 0; i < Array.Length; i++)
			{
				if (Array[i].cond_script_3 == param)
					ret.Add(Array[i]);
			}
			return ret;
		}

		//! cond_script_4で検索
		public static List<UnitActiveSkill> GetByCondScript4(int param)
		{
			List<UnitActiveSkill>ret = new List<UnitActiveSkill>();
			for (var i = 0; i < Array.Length; i++)
			{
				if (Array[i].cond_script_4 == param)
					ret.Add(Array[i]);
			}
			return ret;
		}

		//! vfxで検索
		public static List<UnitActiveSkill> GetByVfx(int param)
		{
			List<UnitActiveSkill>ret = new List<UnitActiveSkill>();
			for (var i = 0; i < Array.Length; i++)
			{
				if (Array[i].vfx == param)
					ret.Add(Array[i]);
			}
			return ret;
		}

		//! anim_typeで検索
		public static List<UnitActiveSkill> GetByAnimType(int param)
		{
			List<UnitActiveSkill>ret = new List<UnitActiveSkill>();
			for (var i = 0; i < Array.Length; i++)
			{
				if (Array[i].anim_type == param)
					ret.Add(Array[i]);
			}
			return ret;
		}

		//! reciever_vfxで検索
		public static List<UnitActiveSkill> GetByRecieverVfx(int param)
		{
			List<UnitActiveSkill>ret = new List<UnitActiveSkill>();
			for (var i = 0; i < Array.Length; i++)
			{
				// Compares reciever_vfx, a field separate from the vfx that GetByVfx searches.
				if (Array[i].reciever_vfx == param)
					ret.Add(Array[i]);
			}
			return ret;
		}

		//! motion_idで検索
		public static List<UnitActiveSkill> GetByMotionId(int param)
		{
			List<UnitActiveSkill>ret = new List<UnitActiveSkill>();
			for (var i = 0; i < Array.Length; i++)
			{
				// Zero is an ordinary value here, unlike in GetById, so GetByMotionId(0) returns
				// every skill whose motion_id is 0.
				if (Array[i].motion_id == param)
					ret.Add(Array[i]);
			}
			return ret;
		}

		//! area_conditionで検索
		public static List<UnitActiveSkill> GetByAreaCondition(UnitSkillAreaCondition param)
		{
			List<UnitActiveSkill>ret = new List<UnitActiveSkill>();
			for (var i = 0; i < Array.Length; i++)
			{
				// The one search taking an enum rather than an int; it matches on the
				// UnitSkillAreaCondition value.
				if (Array[i].area_condition == param)
					ret.Add(Array[i]);
			}
			return ret;
		}
	}
}
