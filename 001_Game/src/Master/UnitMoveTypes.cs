/*
 * Static lookup tables for UnitMoveType rows with an id lookup, plus a nested MoveType enum naming
 * the values 1 and 2.
 */
using System;
using System.Collections.Generic;

namespace Master
{
    /// <summary>ユニット移動タイプ</summary>
    public class UnitMoveTypes
    {
        /// <summary>UnitMoveType リスト</summary>
        public static List<Entity.UnitMoveType> List;

        /// <summary>UnitMoveType 配列</summary>
        public static Entity.UnitMoveType[] Array;

        /// <summary>UnitMoveType 辞書</summary>
        public static Dictionary<int, Entity.UnitMoveType> Dictionary;

        /// <summary>ユニット移動タイプ</summary>
        public UnitMoveTypes() { }

        /// <summary>ユニット移動タイプ 指定したidの1行を返します</summary>
        public static Entity.UnitMoveType GetById(int id)
        {
            // Zero returns null. Missing ids throw KeyNotFoundException.
            if ( id == 0 )
            {
                return null;
            }
            return Dictionary[id];
        }

        /// <summary>移動タイプ</summary>
        public enum MoveType
        {
            /// <summary>
            /// No member is 0, so default(MoveType) and an unset field of this type hold an unnamed
            /// value.
            /// </summary>
            Walk = 1,
            Fly = 2,
        }
    }
}
