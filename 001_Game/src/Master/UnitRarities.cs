/*
 * Static lookup tables for UnitRarity rows. Only Dictionary is read, by GetById, so it must be
 * assigned first.
 */
using System;
using System.Collections.Generic;

namespace Master
{
    /// <summary>ユニットレアリティ</summary>
    public class UnitRarities
    {
        /// <summary>UnitRarity リスト</summary>
        public static List<Entity.UnitRarity> List;

        /// <summary>UnitRarity 配列</summary>
        public static Entity.UnitRarity[] Array;

        /// <summary>UnitRarity 辞書</summary>
        public static Dictionary<int, Entity.UnitRarity> Dictionary;

        /// <summary>ユニットレアリティ</summary>
        public UnitRarities() { }

        /// <summary>ユニットレアリティ 指定したidの1行を返します</summary>
        public static Entity.UnitRarity GetById(int id)
        {
            // Zero returns null. Any other id absent from Dictionary throws KeyNotFoundException.
            if ( id == 0 )
            {
                return null;
            }
            return Dictionary[id];
        }
    }
}
