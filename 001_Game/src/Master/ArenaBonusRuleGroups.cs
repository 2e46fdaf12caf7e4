/*
 * Serves the arena bonus rule group table from static fields: GetById reads Dictionary and
 * GetByType scans Array, so both must be assigned before the first lookup.
 */
using System;
using System.Collections.Generic;
using MsgPack.Serialization;
using Master.Entity;

namespace Master
{
    public class ArenaBonusRuleGroups
    {
        public static List<Master.Entity.ArenaBonusRuleGroup> List;
        public static Master.Entity.ArenaBonusRuleGroup[] Array;
        public static Dictionary<int, Master.Entity.ArenaBonusRuleGroup> Dictionary;

        public static Master.Entity.ArenaBonusRuleGroup GetById(int id)
        {
            // Id 0 returns null; any other id absent from Dictionary throws KeyNotFoundException.
            if (id == 0) return null;
            return Dictionary[id];
        }

        public static List<Master.Entity.ArenaBonusRuleGroup> GetByType(Master.Entity.ArenaBonusRuleType param)
        {
            List<Master.Entity.ArenaBonusRuleGroup> values = new List<Master.Entity.ArenaBonusRuleGroup>();
            for (int i = 0; i < Array.Length; i++)
            {
                // Matches keep Array order, and no match gives an empty list, not null.
                if (Array[i].type == param) values.Add(Array[i]);
            }
            return values;
        }
    }
}
