/*
 * Serves the arena ranking reward table from static fields with one scan per reward field: slots 1
 * to 4 each carry an item, unit and equipment id, and each GetBy method returns the rewards whose
 * matching field equals the argument. The scans walk Array and GetById uses Dictionary, so both
 * must be assigned before the first call.
 */
using System;
using System.Collections.Generic;
using MsgPack.Serialization;
using Master.Entity;

namespace Master
{
    public class ArenaRankingRewards
    {
        public static List<Master.Entity.ArenaRankingReward> List;
        public static Master.Entity.ArenaRankingReward[] Array;
        /// <summary>
        /// Keyed by id; GetById indexes it directly, so any id other than 0 that callers pass must
        /// be present.
        /// </summary>
        public static Dictionary<int, Master.Entity.ArenaRankingReward> Dictionary;

        public static Master.Entity.ArenaRankingReward GetById(int id)
        {
            // Zero is the only id treated as no entry, and it never reaches the dictionary.
            if (id == 0) return null;
            return Dictionary[id];
        }

        /// <summary>
        /// The argument is compared as is, so GetByItem1Id(0) returns every reward whose item_1_id
        /// is 0 rather than nothing.
        /// </summary>
        public static List<Master.Entity.ArenaRankingReward> GetByItem1Id(int param)
        {
            List<Master.Entity.ArenaRankingReward> values = new List<Master.Entity.ArenaRankingReward>();
            for (int i = 0; i < Array.Length; i++)
            {
                // Matches are appended in Array order, so the result order follows Array.
                if (Array[i].item_1_id == param) values.Add(Array[i]);
            }
            return values;
        }

        /// <summary>
        /// Builds a fresh list on every call, so changing the returned list does not affect Array.
        /// </summary>
        public static List<Master.Entity.ArenaRankingReward> GetByUnit1Id(int param)
        {
            List<Master.Entity.ArenaRankingReward> values = new List<Master.Entity.ArenaRankingReward>();
            for (int i = 0; i < Array.Length; i++)
            {
                if (Array[i].unit_1_id == param) values.Add(Array[i]);
            }
            return values;
        }

        /// <summary>
        /// Each call scans the whole array with no index, so the cost grows with Array.Length.
        /// </summary>
        public static List<Master.Entity.ArenaRankingReward> GetByEquipment1Id(int param)
        {
            List<Master.Entity.ArenaRankingReward> values = new List<Master.Entity.ArenaRankingReward>();
            for (int i = 0; i < Array.Length; i++)
            {
                if (Array[i].equipment_1_id == param) values.Add(Array[i]);
            }
            return values;
        }

        /// <summary>
        /// Same scan on item_2_id; an empty list, never null, means no reward uses that item in
        /// slot 2.
        /// </summary>
        public static List<Master.Entity.ArenaRankingReward> GetByItem2Id(int param)
        {
            List<Master.Entity.ArenaRankingReward> values = new List<Master.Entity.ArenaRankingReward>();
            for (int i = 0; i < Array.Length; i++)
            {
                if (Array[i].item_2_id == param) values.Add(Array[i]);
            }
            return values;
        }

        /// <summary>
        /// Only unit_2_id is checked, so a unit placed in slot 1, 3 or 4 is not found by this
        /// method.
        /// </summary>
        public static List<Master.Entity.ArenaRankingReward> GetByUnit2Id(int param)
        {
            List<Master.Entity.ArenaRankingReward> values = new List<Master.Entity.ArenaRankingReward>();
            for (int i = 0; i < Array.Length; i++)
            {
                if (Array[i].unit_2_id == param) values.Add(Array[i]);
            }
            return values;
        }

        /// <summary>
        /// To find every reward carrying an equipment id in any slot, call all four
        /// GetByEquipmentNId methods and merge the results; a row matching in two slots then
        /// appears twice.
        /// </summary>
        public static List<Master.Entity.ArenaRankingReward> GetByEquipment2Id(int param)
        {
            List<Master.Entity.ArenaRankingReward> values = new List<Master.Entity.ArenaRankingReward>();
            for (int i = 0; i < Array.Length; i++)
            {
                if (Array[i].equipment_2_id == param) values.Add(Array[i]);
            }
            return values;
        }

        /// <summary>
        /// Slot 3 item lookup; matching uses plain int equality.
        /// </summary>
        public static List<Master.Entity.ArenaRankingReward> GetByItem3Id(int param)
        {
            List<Master.Entity.ArenaRankingReward> values = new List<Master.Entity.ArenaRankingReward>();
            for (int i = 0; i < Array.Length; i++)
            {
                if (Array[i].item_3_id == param) values.Add(Array[i]);
            }
            return values;
        }

        /// <summary>
        /// Slot 3 unit lookup, in Array order.
        /// </summary>
        public static List<Master.Entity.ArenaRankingReward> GetByUnit3Id(int param)
        {
            List<Master.Entity.ArenaRankingReward> values = new List<Master.Entity.ArenaRankingReward>();
            for (int i = 0; i < Array.Length; i++)
            {
                if (Array[i].unit_3_id == param) values.Add(Array[i]);
            }
            return values;
        }

        /// <summary>
        /// Slot 3 equipment lookup; returns an empty list when Array is empty.
        /// </summary>
        public static List<Master.Entity.ArenaRankingReward> GetByEquipment3Id(int param)
        {
            List<Master.Entity.ArenaRankingReward> values = new List<Master.Entity.ArenaRankingReward>();
            for (int i = 0; i < Array.Length; i++)
            {
                if (Array[i].equipment_3_id == param) values.Add(Array[i]);
            }
            return values;
        }

        /// <summary>
        /// Slot 4 item lookup; a row appears at most once in the result.
        /// </summary>
        public static List<Master.Entity.ArenaRankingReward> GetByItem4Id(int param)
        {
            List<Master.Entity.ArenaRankingReward> values = new List<Master.Entity.ArenaRankingReward>();
            for (int i = 0; i < Array.Length; i++)
            {
                if (Array[i].item_4_id == param) values.Add(Array[i]);
            }
            return values;
        }

        /// <summary>
        /// Slot 4 unit lookup, scanning every row.
        /// </summary>
        public static List<Master.Entity.ArenaRankingReward> GetByUnit4Id(int param)
        {
            List<Master.Entity.ArenaRankingReward> values = new List<Master.Entity.ArenaRankingReward>();
            for (int i = 0; i < Array.Length; i++)
            {
                if (Array[i].unit_4_id == param) values.Add(Array[i]);
            }
            return values;
        }

        /// <summary>
        /// Slot 4 equipment lookup; like the others it needs Array assigned before the call.
        /// </summary>
        public static List<Master.Entity.ArenaRankingReward> GetByEquipment4Id(int param)
        {
            List<Master.Entity.ArenaRankingReward> values = new List<Master.Entity.ArenaRankingReward>();
            for (int i = 0; i < Array.Length; i++)
            {
                if (Array[i].equipment_4_id == param) values.Add(Array[i]);
            }
            return values;
        }
    }
}
