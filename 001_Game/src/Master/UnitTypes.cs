/*
 * Static lookup tables for UnitType rows. Only Dictionary is read, by GetById, so it must be
 * assigned first.
 */
using System;
using System.Collections.Generic;

namespace Master
{
    /// <summary>ユニットタイプ</summary>
    public class UnitTypes
    {
        /// <summary>UnitType リスト</summary>
        public static List<Entity.UnitType> List;

        /// <summary>UnitType 配列</summary>
        public static Entity.UnitType[] Array;

        /// <summary>UnitType 辞書</summary>
        public static Dictionary<int, Entity.UnitType> Dictionary;

        /// <summary>ユニットタイプ</summary>
        public UnitTypes() { }

        /// <summary>ユニットタイプ 指定したidの1行を返します</summary>
        public static Entity.UnitType GetById(int id)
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
