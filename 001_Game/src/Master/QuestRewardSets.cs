/*
 * Holds reward set records in static list, array and id-keyed dictionary views. GetById reads the
 * dictionary and returns null for 0. The item, unit and equipment filters each scan Array once and
 * collect their matches, in array order, into a new list.
 */
using System.Collections.Generic;
using Master.Entity;
namespace Master
{
    public class QuestRewardSets
    {
        public static List<QuestRewardSet> List;
        public static QuestRewardSet[] Array;
        public static Dictionary<int, QuestRewardSet> Dictionary;
        public static QuestRewardSet GetById(int id)
        {
            if (id == 0) return null;
            return Dictionary[id];
        }
        /// <summary>
        /// The filters read just item_1_id, unit_1_id and equipment_1_id. Passing 0 returns every
        /// set whose matched field is 0, because only GetById gives 0 a special meaning.
        /// </summary>
        public static List<QuestRewardSet> GetByItem1Id(int param)
        {
            var result = new List<Entity.QuestRewardSet>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].item_1_id == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        public static List<QuestRewardSet> GetByUnit1Id(int param)
        {
            var result = new List<Entity.QuestRewardSet>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].unit_1_id == param)
                {
                    result.Add(Array[i]);
                }
            }
            return result;
        }
        public static List<QuestRewardSet> GetByEquipment1Id(int param)
        {
            var result = new List<Entity.QuestRewardSet>();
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
