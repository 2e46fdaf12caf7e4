/*
 * Stores QuestGroup records in static list, array and dictionary views; GetById gives null for 0
 * and throws on any other unknown id.
 */
using System.Collections.Generic;
using Master.Entity;
namespace Master
{
    public class QuestGroups
    {
        public static List<QuestGroup> List;
        public static QuestGroup[] Array;
        public static Dictionary<int, QuestGroup> Dictionary;
        public static QuestGroup GetById(int id)
        {
            if (id == 0) return null;
            return Dictionary[id];
        }
    }
}
