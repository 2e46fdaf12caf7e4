/*
 * Static lookup tables for Enemy rows, queried by id, by stage_id, or scanned to gather distinct
 * death_motion names. GetById uses Dictionary, GetByStageId scans Array, and AllDeathVfxAssetName
 * walks List.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Master
{
    /// <summary>エネミー</summary>
    public class Enemies
    {
        /// <summary>Enemy リスト</summary>
        public static List<Entity.Enemy> List;

        /// <summary>Enemy 配列</summary>
        public static Entity.Enemy[] Array;

        /// <summary>Enemy 辞書</summary>
        public static Dictionary<int, Entity.Enemy> Dictionary;

        /// <summary>エネミー</summary>
        public Enemies() { }

        /// <summary>エネミー 指定したidの1行を返します</summary>
        public static Entity.Enemy GetById(int id)
        {
            if ( id == 0 )
            {
                return null;
            }
            return Dictionary[id];
        }

        /// <summary>指定したstage_idの全行を配列にして返します</summary>
        public static List<Entity.Enemy> GetByStageId(string stage_id)
        {
            var resultList = new List<Entity.Enemy>();
            for ( int i = 0; i < Array.Length; i++ )
            {
                // String comparison is by value and case-sensitive, and a null stage_id argument
                // matches only rows whose stage_id is also null.
                if ( Array[i].stage_id != stage_id )
                {
                    continue;
                }
                resultList.Add(Array[i]);
            }
            return resultList;
        }

        /// <summary>死亡vfxアセット名を全て取得する</summary>
        public static List<string> AllDeathVfxAssetName()
        {
            var result = new List<string>();

            foreach ( var enemy in List )
            {
                // Rows with a null or empty death_motion add nothing to the result.
                if ( string.IsNullOrEmpty(enemy.death_motion) )
                {
                    continue;
                }

                // Contains keeps the names unique while preserving first-seen order; for example,
                // motions a, b, a give [a, b]. Each check is a linear search over the result.
                if ( !result.Contains(enemy.death_motion) )
                {
                    result.Add(enemy.death_motion);
                }
            }

            return result;
        }
    }
}
