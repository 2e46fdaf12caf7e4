/*
 * Static lookup tables for AwakingBoardRequire rows, with lookups by id and by elements_id. The
 * List, Array and Dictionary fields must be assigned before use. GetById reads only Dictionary,
 * and GetByElementId reads only List.
 */
using System;
using System.Collections.Generic;

namespace Master
{
    /// <summary>覚醒ボード開放条件</summary>
    public class AwakingBoardRequires
    {
        /// <summary>AwakingBoardRequire リスト</summary>
        public static List<Entity.AwakingBoardRequire> List;

        /// <summary>AwakingBoardRequire 配列</summary>
        public static Entity.AwakingBoardRequire[] Array;

        /// <summary>AwakingBoardRequire 辞書</summary>
        public static Dictionary<int, Entity.AwakingBoardRequire> Dictionary;

        /// <summary>覚醒ボード開放条件</summary>
        public AwakingBoardRequires() { }

        /// <summary>覚醒ボード開放条件 指定したidの1行を返します</summary>
        public static Entity.AwakingBoardRequire GetById(int id)
        {
            // An id of 0 yields null without touching Dictionary. Any other id absent from
            // Dictionary makes the indexer throw KeyNotFoundException instead of returning null.
            if ( id == 0 )
            {
                return null;
            }
            return Dictionary[id];
        }

        /// <summary>elements_idから最初の1行を返します</summary>
        public static Entity.AwakingBoardRequire GetByElementId(int element_id)
        {
            // Linear scan in List order: the first row with a matching elements_id wins, later
            // rows with the same value are never returned, and null comes back when none match.
            foreach( var require in List)
            {
                if( require.elements_id == element_id)
                {
                    return require;
                }
            }

            return null;
        }
    }
}
