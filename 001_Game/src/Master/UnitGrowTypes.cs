/*
 * Static lookup tables for UnitGrowType rows. Of the three public fields, only Dictionary is read,
 * and only by GetById.
 */
using System;
using System.Collections.Generic;

namespace Master
{
    /// <summary>ユニット成長タイプ</summary>
    public class UnitGrowTypes
    {
        /// <summary>UnitGrowType リスト</summary>
        public static List<Entity.UnitGrowType> List;

        /// <summary>UnitGrowType 配列</summary>
        public static Entity.UnitGrowType[] Array;

        /// <summary>UnitGrowType 辞書</summary>
        public static Dictionary<int, Entity.UnitGrowType> Dictionary;

        /// <summary>ユニット成長タイプ</summary>
        public UnitGrowTypes() { }

        /// <summary>ユニット成長タイプ 指定したidの1行を返します</summary>
        public static Entity.UnitGrowType GetById(int id)
        {
            // Zero returns null. Any other id missing from Dictionary throws KeyNotFoundException
            // rather than returning null.
            if ( id == 0 )
            {
                return null;
            }
            return Dictionary[id];
        }
    }
}
