/*
 * Static lookup tables for UnitTypeRelation rows, looked up by id through Dictionary or gathered
 * by type_id from List into an array.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Master
{
    /// <summary>属性相性</summary>
    public class UnitTypeRelations
    {
        /// <summary>UnitTypeRelation リスト</summary>
        public static List<Entity.UnitTypeRelation> List;

        /// <summary>UnitTypeRelation 配列</summary>
        public static Entity.UnitTypeRelation[] Array;

        /// <summary>UnitTypeRelation 辞書</summary>
        public static Dictionary<int, Entity.UnitTypeRelation> Dictionary;

        /// <summary>属性相性</summary>
        public UnitTypeRelations() { }

        /// <summary>属性相性 指定したidの1行を返します</summary>
        public static Entity.UnitTypeRelation GetById(int id)
        {
            // Zero returns null. Other missing ids throw KeyNotFoundException.
            if ( id == 0 )
            {
                return null;
            }
            return Dictionary[id];
        }

        /// <summary>タイプIDを手掛かりに、自分の行だけを抜き出す</summary>
        public static Entity.UnitTypeRelation[] GetByTypeId(int id)
        {
            var listResult = new List<Entity.UnitTypeRelation>();

            foreach ( var row in List )
            {
                // Every row with the given type_id is kept, in List order. The result is copied
                // into an array, which is empty when nothing matches.
                if ( row.type_id != id )
                {
                    continue;
                }
                listResult.Add(row);
            }

            return listResult.ToArray();
        }
    }
}
