/*
 * Holds the World table as a static list, array and id lookup; GetById treats id 0 as no world and
 * returns null.
 */
using System.Collections.Generic;

namespace Master
{
	public class Worlds
	{
		public static List<Master.Entity.World> List = null;
		public static Master.Entity.World[] Array = null;
		public static Dictionary<int, Master.Entity.World> Dictionary = null;
		public static Master.Entity.World GetById(int id)
		{
			if( id == 0 )
			{
				return null;
			}
			return Worlds.Dictionary[id];
		}
	}
}
