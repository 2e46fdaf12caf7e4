/*
 * Named constant lookups: GetIntByName and GetStringByName resolve a name through GetByName, which
 * searches List and returns the first row whose name matches exactly.
 */
using System.Collections.Generic;
using Master.Entity;

namespace Master
{
	public class Consts
	{
		public static List<Const> List;

		public static Const[] Array;

		public static Dictionary<int, Const> Dictionary;

		public static Const GetById(int id)
		{

            if(id == 0)
            {
                return null;
            }
            
			return Dictionary[id];

		}

		public static Const GetByName(string name)
		{
            var const_ = List.Find(obj => obj.name == name);

            // An unknown name logs a warning and yields a new Const instead of null, so callers
            // get whatever a freshly built Const holds in value_int or value_str.
            if (const_ == null)
            {
                UnityEngine.Debug.LogWarning("Constのname " + name + " が定義されてないでーす");
                return new Const();
            }

			return const_;
		}

		public static int GetIntByName(string name)
		{
			var const_ = GetByName(name);
			if (const_ == null)
			{
				return 0;
			}

			return const_.value_int;
		}

		public static string GetStringByName(string name)
		{
			var const_ = GetByName(name);
			if (const_ == null)
			{
				return string.Empty;
			}

			return const_.value_str;
		}
	}

}
