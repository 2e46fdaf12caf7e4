/*
 * Holds the area table as a static list, array and id-keyed dictionary. GetById maps 0 to null and
 * otherwise reads the dictionary, while each filter scans Array once and returns matches in array
 * order in a new list.
 */
using System.Collections.Generic;
using Master.Entity;
namespace Master
{
    public class Areas
    {
        public static List<Area> List;
        public static Area[] Array;
        public static Dictionary<int, Area> Dictionary;
        public static Area GetById(int id)
        {
            if (id == 0) return null;
            return Dictionary[id];
        }
        public static List<Area> GetByWorldId(int param)
        {
            var result = new List<Entity.Area>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].world_id == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        /// <summary>
        /// AreaType is matched by ==, so a value that names no member finds nothing unless some
        /// area holds that same value.
        /// </summary>
        public static List<Area> GetByType(AreaType param)
        {
            var result = new List<Entity.Area>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].type == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
    }
}
