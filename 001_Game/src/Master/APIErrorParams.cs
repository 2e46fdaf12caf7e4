/*
 * Static lookups over the API error parameter rows: GetById reads Dictionary and GetByType scans
 * Array, so both fields must be assigned first.
 */
using System.Collections.Generic;
using Master.Entity;

namespace Master
{
	public class APIErrorParams
	{
		public static List<APIErrorParam> List;

		public static APIErrorParam[] Array;

		public static Dictionary<int, APIErrorParam> Dictionary;

		public static APIErrorParam GetById(int id)
		{

            // Id 0 returns null; any other id that is not a key throws KeyNotFoundException.
            if(id == 0)
            {
                return null;
            }
            
			return Dictionary[id];

		}

		public static List<APIErrorParam> GetByType(APIErrorType param)
		{

			var list = new List<APIErrorParam>();

			for(int i = 0; i < Array.Length; i++)
			{
				if(Array[i].type == param)
				{
					list.Add(Array[i]);
				}
			}

			return list;

		}


	}

}
