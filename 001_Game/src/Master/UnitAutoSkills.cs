/*
 * Static lookup table for UnitAutoSkill records. GetById resolves a record through Dictionary,
 * while each GetBy method walks Array once, keeping every record whose named field equals the
 * argument and returning a new list in array order. An empty list, never null, signals no match.
 */
using Master.Entity;
using System.Collections.Generic;

namespace Master
{
	public class UnitAutoSkills
	{
		/// <summary>
		/// These start as null; every method here throws NullReferenceException until its field is
		/// assigned.
		/// </summary>
		public static List<UnitAutoSkill> List;
		public static UnitAutoSkill[] Array;
		public static Dictionary<int, UnitAutoSkill> Dictionary;

		//! id検索
		public static UnitAutoSkill GetById(int id)
		{
			// 0 is treated as no skill and returns null; any other id missing from Dictionary
			// throws KeyNotFoundException.
			if (id == 0) return null;
			return Dictionary[id];
		}

		//! skill_typeで検索
		public static List<UnitAutoSkill> GetBySkillType(int param)
		{
			List<UnitAutoSkill>ret = new List<UnitAutoSkill>();
			// E.g. with skill_type values 3, 3 and 1 in Array, GetBySkillType(3) returns the first
			// two records in that order.
			for (var i = 0; i < Array.Length; i++)
			{
				if (Array[i].skill_type == param)
					ret.Add(Array[i]);
			}
			return ret;
		}

		//! script_1で検索
		public static List<UnitAutoSkill> GetByScript1(int param)
		{
			List<UnitAutoSkill>ret = new List<UnitAutoSkill>();
			for (var i = 0; i < Array.Length; i++)
			{
				// Each script slot is compared on its own; a value stored in script_3 is not found
				// by GetByScript1.
				if (Array[i].script_1 == param)
					ret.Add(Array[i]);
			}
			return ret;
		}

		//! script_2で検索
		public static List<UnitAutoSkill> GetByScript2(int param)
		{
			List<UnitAutoSkill>ret = new List<UnitAutoSkill>();
			for (var i = 0; i < Array.Length; i++)
			{
				if (Array[i].script_2 == param)
					ret.Add(Array[i]);
			}
			return ret;
		}

		//! script_3で検索
		public static List<UnitAutoSkill> GetByScript3(int param)
		{
			List<UnitAutoSkill>ret = new List<UnitAutoSkill>();
			for (var i = 0; i < Array.Length; i++)
			{
				if (Array[i].script_3 == param)
					ret.Add(Array[i]);
			}
			return ret;
		}

		//! script_4で検索
		public static List<UnitAutoSkill> GetByScript4(int param)
		{
			List<UnitAutoSkill>ret = new List<UnitAutoSkill>();
			for (var i = 0; i < Array.Length; i++)
			{
				if (Array[i].script_4 == param)
					ret.Add(Array[i]);
			}
			return ret;
		}

		//! areaで検索
		public static List<UnitAutoSkill> GetByArea(int param)
		{
			List<UnitAutoSkill>ret = new List<UnitAutoSkill>();
			for (var i = 0; i < Array.Length; i++)
			{
				if (Array[i].area == param)
					ret.Add(Array[i]);
			}
			return ret;
		}

		//! targetで検索
		public static List<UnitAutoSkill> GetByTarget(int param)
		{
			List<UnitAutoSkill>ret = new List<UnitAutoSkill>();
			for (var i = 0; i < Array.Length; i++)
			{
				// Matches the int target field exactly; no range or enum check is made on the
				// argument.
				if (Array[i].target == param)
					ret.Add(Array[i]);
			}
			return ret;
		}

		//! timingで検索
		public static List<UnitAutoSkill> GetByTiming(int param)
		{
			List<UnitAutoSkill>ret = new List<UnitAutoSkill>();
			for (var i = 0; i < Array.Length; i++)
			{
				// timing compares as an int, so a UnitAutoSkillTimings.MethodId member needs a
				// cast: GetByTiming((int)UnitAutoSkillTimings.MethodId.OnActionStart) matches
				// timing 2.
				if (Array[i].timing == param)
					ret.Add(Array[i]);
			}
			return ret;
		}

		//! cond_script_1で検索
		public static List<UnitAutoSkill> GetByCondScript1(int param)
		{
			List<UnitAutoSkill>ret = new List<UnitAutoSkill>();
			for (var i = 0; i < Array.Length; i++)
			{
				// Searching several condition slots takes several calls, and merging their lists
				// can repeat a skill that holds the value in more than one slot.
				if (Array[i].cond_script_1 == param)
					ret.Add(Array[i]);
			}
			return ret;
		}

		//! cond_script_2で検索
		public static List<UnitAutoSkill> GetByCondScript2(int param)
		{
			List<UnitAutoSkill>ret = new List<UnitAutoSkill>();
			for (var i = 0; i < Array.Length; i++)
			{
				if (Array[i].cond_script_2 == param)
					ret.Add(Array[i]);
			}
			return ret;
		}

		//! cond_script_3で検索
		public static List<UnitAutoSkill> GetByCondScript3(int param)
		{
			List<UnitAutoSkill>ret = new List<UnitAutoSkill>();
			for (var i = 0; i < Array.Length; i++)
			{
				if (Array[i].cond_script_3 == param)
					ret.Add(Array[i]);
			}
			return ret;
		}

		//! cond_script_4で検索
		public static List<UnitAutoSkill> GetByCondScript4(int param)
		{
			List<UnitAutoSkill>ret = new List<UnitAutoSkill>();
			for (var i = 0; i < Array.Length; i++)
			{
				if (Array[i].cond_script_4 == param)
					ret.Add(Array[i]);
			}
			return ret;
		}

		//! icon_idで検索
		public static List<UnitAutoSkill> GetByIconId(int param)
		{
			List<UnitAutoSkill>ret = new List<UnitAutoSkill>();
			for (var i = 0; i < Array.Length; i++)
			{
				// Only GetById treats 0 specially, so GetByIconId(0) returns every skill whose
				// icon_id is 0.
				if (Array[i].icon_id == param)
					ret.Add(Array[i]);
			}
			return ret;
		}

		//! vfxで検索
		public static List<UnitAutoSkill> GetByVfx(int param)
		{
			List<UnitAutoSkill>ret = new List<UnitAutoSkill>();
			for (var i = 0; i < Array.Length; i++)
			{
				if (Array[i].vfx == param)
					ret.Add(Array[i]);
			}
			return ret;
		}

		//! anim_typeで検索
		public static List<UnitAutoSkill> GetByAnimType(int param)
		{
			List<UnitAutoSkill>ret = new List<UnitAutoSkill>();
			for (var i = 0; i < Array.Length; i++)
			{
				if (Array[i].anim_type == param)
					ret.Add(Array[i]);
			}
			return ret;
		}

		//! reciever_vfxで検索
		public static List<UnitAutoSkill> GetByRecieverVfx(int param)
		{
			List<UnitAutoSkill>ret = new List<UnitAutoSkill>();
			for (var i = 0; i < Array.Length; i++)
			{
				// Compares reciever_vfx, which is a separate field from the vfx that GetByVfx
				// searches.
				if (Array[i].reciever_vfx == param)
					ret.Add(Array[i]);
			}
			return ret;
		}

		//! motion_idで検索
		public static List<UnitAutoSkill> GetByMotionId(int param)
		{
			List<UnitAutoSkill>ret = new List<UnitAutoSkill>();
			for (var i = 0; i < Array.Length; i++)
			{
				// Results share the record objects held in Array, so changing one changes it for
				// every later lookup.
				if (Array[i].motion_id == param)
					ret.Add(Array[i]);
			}
			return ret;
		}
	}
}
