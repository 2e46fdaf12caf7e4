/*
 * Holds trial reward set records in static list, array and id-keyed dictionary views. GetById
 * reads the dictionary and returns null for 0. The item, unit and equipment filters each walk
 * Array once and collect their matches, in array order, into a new list.
 */
using System.Collections.Generic;
using Master.Entity;
namespace Master
{
    public class QuestTrialRewardSets
    {
        public static List<QuestTrialRewardSet> List;
        public static QuestTrialRewardSet[] Array;
        public static Dictionary<int, QuestTrialRewardSet> Dictionary;
        public static QuestTrialRewardSet GetById(int id)
        {
            if (id == 0) return null;
            return Dictionary[id];
        }
        /// <summary>
        /// The filters compare just item_1_id, unit_1_id and equipment_1_id. A 0 argument returns
        /// every set whose matched field is 0, unlike GetById, which returns null for 0.
        /// </summary>
        public static List<QuestTrialRewardSet> GetByItem1Id(int param)
        {
            var result = new List<Entity.QuestTrialRewardSet>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].item_1_id == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        public static List<QuestTrialRewardSet> GetByUnit1Id(int param)
        {
            var result = new List<Entity.QuestTrialRewardSet>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].unit_1_id == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        /// <summary>
        /// For equipment_1_id values [8, 8, 2], GetByEquipment1Id(8) returns the first two sets.
        /// </summary>
        public static List<QuestTrialRewardSet> GetByEquipment1Id(int param)
        {
            var result = new List<Entity.QuestTrialRewardSet>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].equipment_1_id == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
    }
}
