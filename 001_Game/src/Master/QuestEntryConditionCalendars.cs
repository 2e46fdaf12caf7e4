/*
 * Keeps QuestEntryConditionCalendar records as a static list, array and id dictionary; GetById
 * returns null for 0 and throws KeyNotFoundException for any other unknown id.
 */
using System.Collections.Generic;
using Master.Entity;
namespace Master
{
    public class QuestEntryConditionCalendars
    {
        public static List<QuestEntryConditionCalendar> List;
        public static QuestEntryConditionCalendar[] Array;
        public static Dictionary<int, QuestEntryConditionCalendar> Dictionary;
        public static QuestEntryConditionCalendar GetById(int id)
        {
            if (id == 0) return null;
            return Dictionary[id];
        }
    }
}
