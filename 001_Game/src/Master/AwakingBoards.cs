/*
 * Static lookup tables for AwakingBoard rows, queried by id, by the two open resource columns, by
 * function type, and by board plus element. GetById reads Dictionary, the three column filters
 * scan Array, and the two board queries scan List, so all three fields must be assigned and hold
 * the same rows for the results to agree. Each filter builds a fresh list in source order and
 * returns it empty, not null, when nothing matches.
 */
using System;
using System.Collections.Generic;

namespace Master
{
    /// <summary>覚醒ボード</summary>
    public class AwakingBoards
    {
        /// <summary>AwakingBoard リスト</summary>
        public static List<Entity.AwakingBoard> List;

        /// <summary>AwakingBoard 配列</summary>
        public static Entity.AwakingBoard[] Array;

        /// <summary>AwakingBoard 辞書</summary>
        public static Dictionary<int, Entity.AwakingBoard> Dictionary;

        /// <summary>覚醒ボード</summary>
        public AwakingBoards() { }

        /// <summary>覚醒ボード 指定したidの1行を返します</summary>
        public static Entity.AwakingBoard GetById(int id)
        {
            // Zero short-circuits to null. Other ids missing from Dictionary throw
            // KeyNotFoundException.
            if ( id == 0 )
            {
                return null;
            }
            return Dictionary[id];
        }

        /// <summary>開放リソースIDから全行を配列にして返します</summary>
        public static List<Entity.AwakingBoard> GetByOpenResourceId(int param)
        {
            var resultList = new List<Entity.AwakingBoard>();
            // Rows keep Array order. A param of 0 is compared like any other value, so it returns
            // every row whose open_resource_id is 0.
            for ( int i = 0; i < Array.Length; i++ )
            {
                if ( Array[i].open_resource_id != param )
                {
                    continue;
                }
                resultList.Add(Array[i]);
            }
            return resultList;
        }

        /// <summary>開放代替リソースIDから全行を配列にして返します</summary>
        public static List<Entity.AwakingBoard> GetByOpenSubstitutionResourceId(int param)
        {
            var resultList = new List<Entity.AwakingBoard>();
            for (int i = 0; i < Array.Length; i++)
            {
                // Only open_substitution_resource_id is compared; a row whose open_resource_id
                // equals param is not returned here.
                if (Array[i].open_substitution_resource_id != param)
                {
                    continue;
                }
                resultList.Add(Array[i]);
            }
            return resultList;
        }

        /// <summary>
        /// Collects every row whose function_type equals the given enum value, in Array order.
        /// </summary>
        public static List<Entity.AwakingBoard> GetByFunctionType(Master.Entity.AwakingBoardFunctionType param)
        {
            var resultList = new List<Entity.AwakingBoard>();
            for (int i = 0; i < Array.Length; i++)
            {
                if (Array[i].function_type != param)
                {
                    continue;
                }
                resultList.Add(Array[i]);
            }
            return resultList;
        }

        /// <summary>ボードID、ボードの場所から取得</summary>
        public static Entity.AwakingBoard GetByAwakingBoardIdIndex( int awaking_board_id, int index )
        {
            for( int i = 0; i < List.Count; i++ )
            {
                // The index argument is matched against elements_id, not against a position in
                // List. The first row matching both values is returned, or null after a full pass.
                if( List[i].awaking_board_id == awaking_board_id && List[i].elements_id == index )
                {
                    return List[i];
                }
            }

            return null;
        }

        /// <summary>指定ボード効果の情報取得</summary>
        public static Dictionary<int,Entity.AwakingBoard> GetByAwakingBoardId( int awaking_board_id )
        {
            var boards = new Dictionary<int, Entity.AwakingBoard>();
            for( int i = 0; i < List.Count; i++ )
            {
                if( List[i].awaking_board_id == awaking_board_id )
                {
                    // Dictionary.Add throws ArgumentException if two rows of the same board share
                    // an elements_id, so elements_id must be unique within a board. The result is
                    // keyed by elements_id.
                    boards.Add( List[i].elements_id, List[i] );
                }
            }

            return boards;
        }
    }
}
