/*
 * Serves the arena spec table from static fields and picks the arena that is open now.
 * currentArena walks List and returns the first spec that DateUtility.WithInStartEnd accepts for
 * its opened_at and closed_at. GetById reads Dictionary, and the other methods each scan Array on
 * one field: type, three bonus rule group slots, ten bonus unit slots and bgm_id. All three fields
 * must be assigned before use.
 */
using System;
using System.Collections.Generic;
using MsgPack.Serialization;
using Game.Utility;
using Master.Entity;

namespace Master
{
    public class ArenaSpecs
    {
        public static List<Master.Entity.ArenaSpec> List;
        public static Master.Entity.ArenaSpec[] Array;
        public static Dictionary<int, Master.Entity.ArenaSpec> Dictionary;
        /// <summary>
        /// Recomputed on every read with no caching, so repeated reads can change as time passes
        /// and each one costs a scan of List.
        /// </summary>
        public static Master.Entity.ArenaSpec currentArena {
            get {
                // If opening windows overlap, the spec earliest in List wins; if none is open the
                // getter returns null, so callers must handle having no current arena.
                foreach (var arena in ArenaSpecs.List) {
                    if (DateUtility.WithInStartEnd(arena.opened_at, arena.closed_at)) {
                        return arena;
                    }
                }
                return null;
            }
        }

        public static Master.Entity.ArenaSpec GetById(int id)
        {
            // Id 0 returns null; any other id not in Dictionary throws KeyNotFoundException.
            if (id == 0) return null;
            return Dictionary[id];
        }

        /// <summary>
        /// Collects specs of the given arena type in Array order, or an empty list if there are
        /// none.
        /// </summary>
        public static List<Master.Entity.ArenaSpec> GetByType(Master.Entity.ArenaType param)
        {
            List<Master.Entity.ArenaSpec> values = new List<Master.Entity.ArenaSpec>();
            for (int i = 0; i < Array.Length; i++)
            {
                if (Array[i].type == param) values.Add(Array[i]);
            }
            return values;
        }

        /// <summary>
        /// Each bonus rule group lookup checks a single slot, so a group id used in slot 2 is only
        /// found by GetByBonusRuleGroup2Id.
        /// </summary>
        public static List<Master.Entity.ArenaSpec> GetByBonusRuleGroup1Id(int param)
        {
            List<Master.Entity.ArenaSpec> values = new List<Master.Entity.ArenaSpec>();
            for (int i = 0; i < Array.Length; i++)
            {
                if (Array[i].bonus_rule_group_1_id == param) values.Add(Array[i]);
            }
            return values;
        }

        /// <summary>
        /// Same scan over bonus_rule_group_2_id; an id of 0 is compared like any other value.
        /// </summary>
        public static List<Master.Entity.ArenaSpec> GetByBonusRuleGroup2Id(int param)
        {
            List<Master.Entity.ArenaSpec> values = new List<Master.Entity.ArenaSpec>();
            for (int i = 0; i < Array.Length; i++)
            {
                if (Array[i].bonus_rule_group_2_id == param) values.Add(Array[i]);
            }
            return values;
        }

        /// <summary>
        /// Same scan over bonus_rule_group_3_id.
        /// </summary>
        public static List<Master.Entity.ArenaSpec> GetByBonusRuleGroup3Id(int param)
        {
            List<Master.Entity.ArenaSpec> values = new List<Master.Entity.ArenaSpec>();
            for (int i = 0; i < Array.Length; i++)
            {
                if (Array[i].bonus_rule_group_3_id == param) values.Add(Array[i]);
            }
            return values;
        }

        /// <summary>
        /// Bonus unit lookups run from slot 1 to slot 10, one method per field; to find every spec
        /// naming a unit, call all ten and merge the results.
        /// </summary>
        public static List<Master.Entity.ArenaSpec> GetByBonusUnit1Id(int param)
        {
            List<Master.Entity.ArenaSpec> values = new List<Master.Entity.ArenaSpec>();
            for (int i = 0; i < Array.Length; i++)
            {
                if (Array[i].bonus_unit_1_id == param) values.Add(Array[i]);
            }
            return values;
        }

        /// <summary>
        /// Slot 2 unit scan, building a fresh list on each call.
        /// </summary>
        public static List<Master.Entity.ArenaSpec> GetByBonusUnit2Id(int param)
        {
            List<Master.Entity.ArenaSpec> values = new List<Master.Entity.ArenaSpec>();
            for (int i = 0; i < Array.Length; i++)
            {
                if (Array[i].bonus_unit_2_id == param) values.Add(Array[i]);
            }
            return values;
        }

        /// <summary>
        /// Slot 3 unit scan in Array order.
        /// </summary>
        public static List<Master.Entity.ArenaSpec> GetByBonusUnit3Id(int param)
        {
            List<Master.Entity.ArenaSpec> values = new List<Master.Entity.ArenaSpec>();
            for (int i = 0; i < Array.Length; i++)
            {
                if (Array[i].bonus_unit_3_id == param) values.Add(Array[i]);
            }
            return values;
        }

        /// <summary>
        /// Slot 4 unit scan.
        /// </summary>
        public static List<Master.Entity.ArenaSpec> GetByBonusUnit4Id(int param)
        {
            List<Master.Entity.ArenaSpec> values = new List<Master.Entity.ArenaSpec>();
            for (int i = 0; i < Array.Length; i++)
            {
                if (Array[i].bonus_unit_4_id == param) values.Add(Array[i]);
            }
            return values;
        }

        /// <summary>
        /// Slot 5 unit scan; a spec naming the same unit in two slots turns up in both slot
        /// lookups.
        /// </summary>
        public static List<Master.Entity.ArenaSpec> GetByBonusUnit5Id(int param)
        {
            List<Master.Entity.ArenaSpec> values = new List<Master.Entity.ArenaSpec>();
            for (int i = 0; i < Array.Length; i++)
            {
                if (Array[i].bonus_unit_5_id == param) values.Add(Array[i]);
            }
            return values;
        }

        /// <summary>
        /// Slot 6 unit scan.
        /// </summary>
        public static List<Master.Entity.ArenaSpec> GetByBonusUnit6Id(int param)
        {
            List<Master.Entity.ArenaSpec> values = new List<Master.Entity.ArenaSpec>();
            for (int i = 0; i < Array.Length; i++)
            {
                if (Array[i].bonus_unit_6_id == param) values.Add(Array[i]);
            }
            return values;
        }

        /// <summary>
        /// Slot 7 unit scan.
        /// </summary>
        public static List<Master.Entity.ArenaSpec> GetByBonusUnit7Id(int param)
        {
            List<Master.Entity.ArenaSpec> values = new List<Master.Entity.ArenaSpec>();
            for (int i = 0; i < Array.Length; i++)
            {
                if (Array[i].bonus_unit_7_id == param) values.Add(Array[i]);
            }
            return values;
        }

        /// <summary>
        /// Slot 8 unit scan.
        /// </summary>
        public static List<Master.Entity.ArenaSpec> GetByBonusUnit8Id(int param)
        {
            List<Master.Entity.ArenaSpec> values = new List<Master.Entity.ArenaSpec>();
            for (int i = 0; i < Array.Length; i++)
            {
                if (Array[i].bonus_unit_8_id == param) values.Add(Array[i]);
            }
            return values;
        }

        /// <summary>
        /// Slot 9 unit scan.
        /// </summary>
        public static List<Master.Entity.ArenaSpec> GetByBonusUnit9Id(int param)
        {
            List<Master.Entity.ArenaSpec> values = new List<Master.Entity.ArenaSpec>();
            for (int i = 0; i < Array.Length; i++)
            {
                if (Array[i].bonus_unit_9_id == param) values.Add(Array[i]);
            }
            return values;
        }

        /// <summary>
        /// Slot 10 unit scan, the last of the bonus unit lookups.
        /// </summary>
        public static List<Master.Entity.ArenaSpec> GetByBonusUnit10Id(int param)
        {
            List<Master.Entity.ArenaSpec> values = new List<Master.Entity.ArenaSpec>();
            for (int i = 0; i < Array.Length; i++)
            {
                if (Array[i].bonus_unit_10_id == param) values.Add(Array[i]);
            }
            return values;
        }

        /// <summary>
        /// Matches on the Bgm enum value held in bgm_id rather than on an int id, returning every
        /// spec that uses that Bgm value.
        /// </summary>
        public static List<Master.Entity.ArenaSpec> GetByBgmId(Master.Entity.Bgm param)
        {
            List<Master.Entity.ArenaSpec> values = new List<Master.Entity.ArenaSpec>();
            for (int i = 0; i < Array.Length; i++)
            {
                if (Array[i].bgm_id == param) values.Add(Array[i]);
            }
            return values;
        }
    }
}
