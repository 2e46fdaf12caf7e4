/*
 * Holds the area spot table as a static list, array and id-keyed dictionary, and answers lookups
 * from them. GetById reads the dictionary. Each of the three filters scans Array once and returns
 * its matches in array order in a new list, which is empty rather than null when nothing matches.
 */
using System.Collections.Generic;
using Master.Entity;
namespace Master
{
    public class AreaSpots
    {
        public static List<AreaSpot> List;
        public static AreaSpot[] Array;
        public static Dictionary<int, AreaSpot> Dictionary;
        public static AreaSpot GetById(int id)
        {
            // Id 0 yields null; any other id absent from Dictionary throws KeyNotFoundException.
            if (id == 0) return null;
            return Dictionary[id];
        }
        /// <summary>
        /// For world_id values [3, 5, 3], GetByWorldId(3) returns the first and third spots, in
        /// that order.
        /// </summary>
        public static List<AreaSpot> GetByWorldId(int param)
        {
            var result = new List<Entity.AreaSpot>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].world_id == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        public static List<AreaSpot> GetByAreaId(int param)
        {
            var result = new List<Entity.AreaSpot>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].area_id == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        public static List<AreaSpot> GetByType(AreaSpotType param)
        {
            var result = new List<Entity.AreaSpot>();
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
