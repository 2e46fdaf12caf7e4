/*
 * Static lookup tables for UnitLotteryRewardSet rows, looked up by id through Dictionary or
 * filtered on one of fifteen slot columns: five item, five unit and five equipment ids. Each
 * filter scans Array in order, compares a single column and returns a new list, empty when nothing
 * matches. Because slots are checked separately, finding every set that contains an id in any item
 * slot takes all five item filters, and a set holding that id in two slots then appears in both
 * results.
 */
using System;
using System.Collections.Generic;

namespace Master
{
    /// <summary>ユニットガチャ確定枠</summary>
    public class UnitLotteryRewardSets
    {
        /// <summary>UnitLotteryRewardSet リスト</summary>
        public static List<Entity.UnitLotteryRewardSet> List;

        /// <summary>UnitLotteryRewardSet 配列</summary>
        public static Entity.UnitLotteryRewardSet[] Array;

        /// <summary>UnitLotteryRewardSet 辞書</summary>
        public static Dictionary<int, Entity.UnitLotteryRewardSet> Dictionary;

        /// <summary>ユニットガチャ確定枠</summary>
        public UnitLotteryRewardSets() { }

        /// <summary>ユニットガチャ確定枠 指定したidの1行を返します</summary>
        public static Entity.UnitLotteryRewardSet GetById(int id)
        {
            // Zero returns null without reading Dictionary. Any other id missing from it throws
            // KeyNotFoundException.
            if ( id == 0 )
            {
                return null;
            }
            return Dictionary[id];
        }

        /// <summary>アイテム1から全行を配列にして返します</summary>
        public static List<Entity.UnitLotteryRewardSet> GetByItem1Id(int param)
        {
            var resultList = new List<Entity.UnitLotteryRewardSet>();
            // Array, not List or Dictionary, drives every slot filter in this class, so Array must
            // be assigned and hold the rows even when only these methods are used.
            for (var i = 0; i < Array.Length; i++)
            {
                // Unlike GetById, a param of 0 is not special here: it matches every row whose
                // item_1_id is 0.
                if (Array[i].item_1_id != param)
                {
                    continue;
                }
                resultList.Add(Array[i]);
            }
            return resultList;
        }
        /// <summary>アイテム2から全行を配列にして返します</summary>
        public static List<Entity.UnitLotteryRewardSet> GetByItem2Id(int param)
        {
            var resultList = new List<Entity.UnitLotteryRewardSet>();
            for (var i = 0; i < Array.Length; i++)
            {
                // Only item_2_id is read, so a row whose item_1_id equals param is not returned
                // here.
                if (Array[i].item_2_id != param)
                {
                    continue;
                }
                resultList.Add(Array[i]);
            }
            return resultList;
        }
        /// <summary>アイテム3から全行を配列にして返します</summary>
        public static List<Entity.UnitLotteryRewardSet> GetByItem3Id(int param)
        {
            var resultList = new List<Entity.UnitLotteryRewardSet>();
            for (var i = 0; i < Array.Length; i++)
            {
                // Matching is exact integer equality on item_3_id. Rows come back in Array order,
                // so the result order follows the source table.
                if (Array[i].item_3_id != param)
                {
                    continue;
                }
                resultList.Add(Array[i]);
            }
            return resultList;
        }
        /// <summary>アイテム4から全行を配列にして返します</summary>
        public static List<Entity.UnitLotteryRewardSet> GetByItem4Id(int param)
        {
            var resultList = new List<Entity.UnitLotteryRewardSet>();
            for (var i = 0; i < Array.Length; i++)
            {
                // The same row object can appear in the results of several filters, because the
                // lists hold row references rather than copies.
                if (Array[i].item_4_id != param)
                {
                    continue;
                }
                resultList.Add(Array[i]);
            }
            return resultList;
        }
        /// <summary>アイテム5から全行を配列にして返します</summary>
        public static List<Entity.UnitLotteryRewardSet> GetByItem5Id(int param)
        {
            var resultList = new List<Entity.UnitLotteryRewardSet>();
            for (var i = 0; i < Array.Length; i++)
            {
                // Each call allocates a new list and walks the full Array, so every repeated call
                // costs a full scan.
                if (Array[i].item_5_id != param)
                {
                    continue;
                }
                resultList.Add(Array[i]);
            }
            return resultList;
        }

        /// <summary>ユニット1から全行を配列にして返します</summary>
        public static List<Entity.UnitLotteryRewardSet> GetByUnit1Id(int param)
        {
            // The unit slot filters mirror the item ones: unit_1_id is compared against param, and
            // matches are added in Array order.
            var resultList = new List<Entity.UnitLotteryRewardSet>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].unit_1_id != param)
                {
                    continue;
                }
                resultList.Add(Array[i]);
            }
            return resultList;
        }
        /// <summary>ユニット2から全行を配列にして返します</summary>
        public static List<Entity.UnitLotteryRewardSet> GetByUnit2Id(int param)
        {
            var resultList = new List<Entity.UnitLotteryRewardSet>();
            for (var i = 0; i < Array.Length; i++)
            {
                // A set that holds the unit only in slot 1 or slot 3 is skipped by this filter.
                if (Array[i].unit_2_id != param)
                {
                    continue;
                }
                resultList.Add(Array[i]);
            }
            return resultList;
        }
        /// <summary>ユニット3から全行を配列にして返します</summary>
        public static List<Entity.UnitLotteryRewardSet> GetByUnit3Id(int param)
        {
            var resultList = new List<Entity.UnitLotteryRewardSet>();
            for (var i = 0; i < Array.Length; i++)
            {
                // To list every set offering a unit in any slot, combine the results of
                // GetByUnit1Id through GetByUnit5Id and remove duplicates.
                if (Array[i].unit_3_id != param)
                {
                    continue;
                }
                resultList.Add(Array[i]);
            }
            return resultList;
        }
        /// <summary>ユニット4から全行を配列にして返します</summary>
        public static List<Entity.UnitLotteryRewardSet> GetByUnit4Id(int param)
        {
            var resultList = new List<Entity.UnitLotteryRewardSet>();
            for (var i = 0; i < Array.Length; i++)
            {
                // An empty list rather than null is returned when no set holds param in unit_4_id,
                // so callers can iterate without a null check.
                if (Array[i].unit_4_id != param)
                {
                    continue;
                }
                resultList.Add(Array[i]);
            }
            return resultList;
        }
        /// <summary>ユニット5から全行を配列にして返します</summary>
        public static List<Entity.UnitLotteryRewardSet> GetByUnit5Id(int param)
        {
            var resultList = new List<Entity.UnitLotteryRewardSet>();
            for (var i = 0; i < Array.Length; i++)
            {
                // Passing 0 returns every set whose fifth unit slot holds 0.
                if (Array[i].unit_5_id != param)
                {
                    continue;
                }
                resultList.Add(Array[i]);
            }
            return resultList;
        }

        /// <summary>装備1から全行を配列にして返します</summary>
        public static List<Entity.UnitLotteryRewardSet> GetByEquipment1Id(int param)
        {
            var resultList = new List<Entity.UnitLotteryRewardSet>();
            for (var i = 0; i < Array.Length; i++)
            {
                // The equipment slot filters follow the same pattern, comparing only
                // equipment_1_id.
                if (Array[i].equipment_1_id != param)
                {
                    continue;
                }
                resultList.Add(Array[i]);
            }
            return resultList;
        }
        /// <summary>装備2から全行を配列にして返します</summary>
        public static List<Entity.UnitLotteryRewardSet> GetByEquipment2Id(int param)
        {
            var resultList = new List<Entity.UnitLotteryRewardSet>();
            for (var i = 0; i < Array.Length; i++)
            {
                // For example, a set with equipment_1_id 7 and equipment_2_id 7 appears in both
                // GetByEquipment1Id(7) and GetByEquipment2Id(7).
                if (Array[i].equipment_2_id != param)
                {
                    continue;
                }
                resultList.Add(Array[i]);
            }
            return resultList;
        }
        /// <summary>装備3から全行を配列にして返します</summary>
        public static List<Entity.UnitLotteryRewardSet> GetByEquipment3Id(int param)
        {
            var resultList = new List<Entity.UnitLotteryRewardSet>();
            for (var i = 0; i < Array.Length; i++)
            {
                // Matches on equipment_3_id alone; the row's other equipment slots are ignored.
                if (Array[i].equipment_3_id != param)
                {
                    continue;
                }
                resultList.Add(Array[i]);
            }
            return resultList;
        }
        /// <summary>装備4から全行を配列にして返します</summary>
        public static List<Entity.UnitLotteryRewardSet> GetByEquipment4Id(int param)
        {
            var resultList = new List<Entity.UnitLotteryRewardSet>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].equipment_4_id != param)
                {
                    continue;
                }
                resultList.Add(Array[i]);
            }
            return resultList;
        }
        /// <summary>装備5から全行を配列にして返します</summary>
        public static List<Entity.UnitLotteryRewardSet> GetByEquipment5Id(int param)
        {
            var resultList = new List<Entity.UnitLotteryRewardSet>();
            for (var i = 0; i < Array.Length; i++)
            {
                // Rows are returned in the order they appear in Array, with an empty list when no
                // set holds param in equipment_5_id.
                if (Array[i].equipment_5_id != param)
                {
                    continue;
                }
                resultList.Add(Array[i]);
            }
            return resultList;
        }
    }
}
