/*
 * Static lookup tables for UnitRole rows. Only Dictionary is read, by GetById, so it must be
 * assigned first.
 */
using System;
using System.Collections.Generic;

namespace Master
{
    /// <summary>ユニット役割</summary>
    public class UnitRoles
    {
        /// <summary>UnitRole リスト</summary>
        public static List<Entity.UnitRole> List;

        /// <summary>UnitRole 配列</summary>
        public static Entity.UnitRole[] Array;

        /// <summary>UnitRole 辞書</summary>
        public static Dictionary<int, Entity.UnitRole> Dictionary;

        /// <summary>ユニット役割</summary>
        public UnitRoles() { }

        /// <summary>ユニット役割 指定したidの1行を返します</summary>
        public static Entity.UnitRole GetById(int id)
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
