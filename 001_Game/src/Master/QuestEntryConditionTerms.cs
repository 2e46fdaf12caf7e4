/*
 * Keeps QuestEntryConditionTerm records as a static list, array and id dictionary; GetById returns
 * null for 0 and throws KeyNotFoundException for other unknown ids.
 */
using System.Collections.Generic;
using Master.Entity;
namespace Master
{
    public class QuestEntryConditionTerms
    {
        public static List<QuestEntryConditionTerm> List;
        public static QuestEntryConditionTerm[] Array;
        public static Dictionary<int, QuestEntryConditionTerm> Dictionary;
        public static QuestEntryConditionTerm GetById(int id)
        {
            if (id == 0) return null;
            return Dictionary[id];
        }
    }
}
