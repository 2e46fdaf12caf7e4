/*
 * Static lookup table for UnitSkillScript records: GetById reads Dictionary, giving null for 0,
 * and GetBySkillTextId scans Array.
 */
using Master.Entity;
using System.Collections.Generic;

namespace Master
{
	public class UnitSkillScripts
	{
		public static List<UnitSkillScript> List;
		public static UnitSkillScript[] Array;
		public static Dictionary<int, UnitSkillScript> Dictionary;

		//! id検索
		public static UnitSkillScript GetById(int id)
		{
			if (id == 0) return null;
			return Dictionary[id];
		}

		//! skill_text_idで検索
		public static List<UnitSkillScript> GetBySkillTextId(int param)
		{
			// Builds a new list in array order; a skill_text_id that no script uses returns it
			// empty.
			List<UnitSkillScript>ret = new List<UnitSkillScript>();
			for (var i = 0; i < Array.Length; i++)
			{
				if (Array[i].skill_text_id == param)
					ret.Add(Array[i]);
			}
			return ret;
		}
	}
}
