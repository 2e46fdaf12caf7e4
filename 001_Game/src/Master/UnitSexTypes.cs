/*
 * Static lookup tables for UnitSexType rows. Only Dictionary is read, by GetById, so it must be
 * assigned before the first lookup.
 */
using System;
using System.Collections.Generic;

namespace Master
{
    /// <summary>ユニット性別タイプ</summary>
    public class UnitSexTypes
    {
        /// <summary>UnitSexType リスト</summary>
        public static List<Entity.UnitSexType> List;

        /// <summary>UnitSexType 配列</summary>
        public static Entity.UnitSexType[] Array;

        /// <summary>UnitSexType 辞書</summary>
        public static Dictionary<int, Entity.UnitSexType> Dictionary;

        /// <summary>ユニット性別タイプ</summary>
        public UnitSexTypes() { }

        /// <summary>ユニット性別タイプ 指定したidの1行を返します</summary>
        public static Entity.UnitSexType GetById(int id)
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
