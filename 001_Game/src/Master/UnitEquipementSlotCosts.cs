/*
 * Static lookup tables for UnitEquipementSlotCost rows. Rows are looked up by id through
 * Dictionary or filtered on the item_1_id column by scanning Array, and each field must be
 * assigned before its query runs.
 */
using System;
using System.Collections.Generic;

namespace Master
{
    /// <summary>ユニット装備スロット開放コスト</summary>
    public class UnitEquipementSlotCosts
    {
        /// <summary>UnitEquipementSlotCost リスト</summary>
        public static List<Entity.UnitEquipementSlotCost> List;

        /// <summary>UnitEquipementSlotCost 配列</summary>
        public static Entity.UnitEquipementSlotCost[] Array;

        /// <summary>UnitEquipementSlotCost 辞書</summary>
        public static Dictionary<int, Entity.UnitEquipementSlotCost> Dictionary;

        /// <summary>ユニット装備スロット開放コスト</summary>
        public UnitEquipementSlotCosts() { }

        /// <summary>ユニット装備スロット開放コスト 指定したidの1行を返します</summary>
        public static Entity.UnitEquipementSlotCost GetById(int id)
        {
            // Zero gives null. Other missing ids throw KeyNotFoundException from the indexer.
            if ( id == 0 )
            {
                return null;
            }
            return Dictionary[id];
        }

        /// <summary>消費アイテム1から全行を配列にして返します</summary>
        public static List<Entity.UnitEquipementSlotCost> GetByItem1Id(int param)
        {
            var resultList = new List<Entity.UnitEquipementSlotCost>();
            for (var i = 0; i < Array.Length; i++)
            {
                // Only item_1_id is compared. Rows keep Array order, the list is empty rather than
                // null when nothing matches, and 0 matches rows whose item_1_id is 0.
                if (Array[i].item_1_id != param)
                {
                    continue;
                }
                resultList.Add(Array[i]);
            }
            return resultList;
        }
    }
}
