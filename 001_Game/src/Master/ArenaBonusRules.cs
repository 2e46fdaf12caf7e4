/*
 * Serves the arena bonus rule table from static fields: GetById reads Dictionary and GetByType
 * scans Array, so both must be assigned before either is called.
 */
using System;
using System.Collections.Generic;
using MsgPack.Serialization;
using Master.Entity;

namespace Master
{
    public class ArenaBonusRules
    {
        public static List<Master.Entity.ArenaBonusRule> List;
        public static Master.Entity.ArenaBonusRule[] Array;
        public static Dictionary<int, Master.Entity.ArenaBonusRule> Dictionary;

        public static Master.Entity.ArenaBonusRule GetById(int id)
        {
            // Id 0 returns null without reaching the indexer; an unknown nonzero id throws
            // KeyNotFoundException.
            if (id == 0) return null;
            return Dictionary[id];
        }

        public static List<Master.Entity.ArenaBonusRule> GetByType(Master.Entity.ArenaBonusRuleType param)
        {
            List<Master.Entity.ArenaBonusRule> values = new List<Master.Entity.ArenaBonusRule>();
            for (int i = 0; i < Array.Length; i++)
            {
                if (Array[i].type == param) values.Add(Array[i]);
            }
            return values;
        }
    }
}
