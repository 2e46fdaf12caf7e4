/*
 * Word rows are looked up by id through Dictionary, with null for id 0, or grouped by WordType
 * through a linear scan of Array.
 */
using System.Collections.Generic;
using Master.Entity;

namespace Master
{
	public class Words
	{
		public static List<Word> List;

		public static Word[] Array;

		public static Dictionary<int, Word> Dictionary;

		public static Word GetById(int id)
		{

            if(id == 0)
            {
                return null;
            }
            
			return Dictionary[id];

		}

		/// <summary>
		/// Each call builds a new list, so changing it leaves Array untouched.
		/// </summary>
		public static List<Word> GetByType(WordType param)
		{

			var list = new List<Word>();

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
