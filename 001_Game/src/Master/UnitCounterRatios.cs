/*
 * Static lookup tables for UnitCounterRatio rows, with a single lookup by id through Dictionary,
 * which must be assigned before use.
 */
using System;
using System.Collections.Generic;

namespace Master
{
    /// <summary>属性相性補正</summary>
    public class UnitCounterRatios
    {
        /// <summary>UnitCounterRatio リスト</summary>
        public static List<Entity.UnitCounterRatio> List;

        /// <summary>UnitCounterRatio 配列</summary>
        public static Entity.UnitCounterRatio[] Array;

        /// <summary>UnitCounterRatio 辞書</summary>
        public static Dictionary<int, Entity.UnitCounterRatio> Dictionary;

        /// <summary>属性相性補正</summary>
        public UnitCounterRatios() { }

        /// <summary>属性相性補正 指定したidの1行を返します</summary>
        public static Entity.UnitCounterRatio GetById(int id)
        {
            // Zero returns null at once. Any other id not present in Dictionary throws
            // KeyNotFoundException instead of returning null.
            if ( id == 0 )
            {
                return null;
            }
            return Dictionary[id];
        }
    }
}
