/*
 * Static lookup tables for UnitState rows. Rows are looked up by id through Dictionary, filtered
 * on one of four integer columns by scanning Array, or walked through List to gather distinct
 * receiver vfx file names. Each filter compares one column and returns a new list in Array order,
 * empty when nothing matches. AllRecieverVfxAssetName reads the RecieverVfx property of each row
 * rather than the reciever_vfx id column.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Master
{
    /// <summary>汎用ユニットState</summary>
    public class UnitStates
    {
        /// <summary>UnitState リスト</summary>
        public static List<Entity.UnitState> List;

        /// <summary>UnitState 配列</summary>
        public static Entity.UnitState[] Array;

        /// <summary>UnitState 辞書</summary>
        public static Dictionary<int, Entity.UnitState> Dictionary;

        /// <summary>汎用ユニットState</summary>
        public UnitStates() { }

        /// <summary>汎用ユニットState 指定したidの1行を返します</summary>
        public static Entity.UnitState GetById(int id)
        {
            // Zero returns null. Other ids missing from Dictionary throw KeyNotFoundException.
            if ( id == 0 )
            {
                return null;
            }
            return Dictionary[id];
        }

        /// <summary>指定したtypeの全行を配列にして返します</summary>
        public static List<Entity.UnitState> GetByUnitStateTypeId(int param)
        {
            var resultList = new List<Entity.UnitState>();
            for ( int i = 0; i < Array.Length; i++ )
            {
                // A param of 0 is not special-cased and matches rows whose unit_state_type_id is
                // 0.
                if ( Array[i].unit_state_type_id != param )
                {
                    continue;
                }
                resultList.Add(Array[i]);
            }
            return resultList;
        }

        /// <summary>unit_state_script_idから全行を配列にして返します</summary>
        public static List<Entity.UnitState> GetByUnitStateScriptId(int param)
        {
            var resultList = new List<Entity.UnitState>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].unit_state_script_id != param)
                {
                    continue;
                }
                resultList.Add(Array[i]);
            }
            return resultList;
        }

        /// <summary>IconIdから全行を配列にして返します</summary>
        public static List<Entity.UnitState> GetByIconId(int param)
        {
            var resultList = new List<Entity.UnitState>();
            for (var i = 0; i < Array.Length; i++)
            {
                if (Array[i].icon_id != param)
                {
                    continue;
                }
                resultList.Add(Array[i]);
            }
            return resultList;
        }

        /// <summary>受け側vfxから全行を配列にして返します</summary>
        public static List<Entity.UnitState> GetByRecieverVfx( int param )
        {
            var resultList = new List<Entity.UnitState>();
            for ( var i = 0; i < Array.Length; i++ )
            {
                // This compares the integer reciever_vfx column, so it finds rows by id, unlike
                // the file-name list built below.
                if ( Array[i].reciever_vfx != param )
                {
                    continue;
                }
                resultList.Add(Array[i]);
            }
            return resultList;
        }

        /// <summary>vfxアセット名を全て取得する</summary>
        public static List<string> AllRecieverVfxAssetName()
        {
            var result = new List<string>();

            foreach ( var unitState in List )
            {
                // Rows with no RecieverVfx object, or with a null or empty file, are skipped.
                // Checking for null first keeps the file read from throwing.
                if ( unitState.RecieverVfx == null || string.IsNullOrEmpty(unitState.RecieverVfx.file) )
                {
                    continue;
                }

                // Duplicates are dropped while first-seen order is kept; for example, files x, y,
                // x give [x, y].
                if ( !result.Contains(unitState.RecieverVfx.file) )
                {
                    result.Add(unitState.RecieverVfx.file);
                }
            }

            return result;
        }
    }
}
