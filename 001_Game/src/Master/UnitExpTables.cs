/*
 * Static lookup tables for UnitExpTable rows, each carrying a grow_type_id, a level and an exp
 * value. Rows of one grow type can be fetched directly, or a level can be resolved from an exp
 * amount. GetLevelRowByExp and GetMaxLevelRow keep the highest qualifying level, while
 * GetLevelByExp sorts first and takes the first qualifying row.
 */
using System;
using System.Collections.Generic;
using Game;

namespace Master
{
	/// <summary>ユニット経験値テーブル</summary>
	public class UnitExpTables
	{
		/// <summary>UnitExpTable リスト</summary>
		public static List<Entity.UnitExpTable> List;

		/// <summary>UnitExpTable 配列</summary>
		public static Entity.UnitExpTable[] Array;

		/// <summary>UnitExpTable 辞書</summary>
		public static Dictionary<int, Entity.UnitExpTable> Dictionary;

		/// <summary>ユニット経験値テーブル</summary>
		public UnitExpTables() { }

		/// <summary>ユニット経験値テーブル 指定したidの1行を返します</summary>
        public static Entity.UnitExpTable GetById(int id)
		{
			if ( id == 0 )
			{
				return null;
			}
			return Dictionary[id];
		}

		/// <summary>指定したtypeの全行を配列にして返します</summary>
        public static List<Entity.UnitExpTable> GetByGrowTypeId(int param)
        {
			var resultList = new List<Entity.UnitExpTable>();
			for ( int i = 0 ; i < Array.Length ; i++ )
			{
				if ( Array[i].grow_type_id != param )
				{
					continue;
				}
				resultList.Add( Array[i] );
			}
			return resultList;
        }

		/// <summary>ユニットグロウタイプから要素取得</summary>
		public static List<Entity.UnitExpTable> GetRowByGrowType(int unitGrowTypeId)
		{
			// Same rows as GetByGrowTypeId, but taken from List through FindAll instead of from
			// Array.
			return UnitExpTables.List.FindAll(obj => obj.grow_type_id == unitGrowTypeId);
		}

		/// <summary>レベル・ユニットグロウタイプから必要経験値を取得</summary>
		public static Entity.UnitExpTable GetRowByLevelGrowType(int level, int unitGrowTypeId)
		{
			for (var i = 0; i < UnitExpTables.List.Count; i++)
			{
				if (UnitExpTables.List[i].level == level &&
					UnitExpTables.List[i].grow_type_id == unitGrowTypeId)
				{
					return UnitExpTables.List[i];
				}
			}

			return null;
		}

		/// <summary>レベル・ユニットグロウタイプから次のレベルの必要経験値を取得</summary>
		public static Entity.UnitExpTable GetNextLevelRow(int level, int unitGrowTypeId)
		{
			// Returns null when no row of that grow type has level + 1, as at the top level of the
			// table.
			return UnitExpTables.List.Find(obj => (obj.grow_type_id == unitGrowTypeId) && (obj.level == level + 1));
		}

		/// <summary>ユニットグロウタイプから取れる最大レベルの行を取得</summary>
		public static Entity.UnitExpTable GetMaxLevelRow(int unitGrowTypeId)
		{
			// int.MaxValue lets every row's exp pass, so the result is the highest-level row of
			// the grow type.
			return GetLevelRowByExp(unitGrowTypeId, int.MaxValue);
		}

		/// <summary>ユニットグロウタイプ・経験値から必要経験値を取得</summary>
		public static Entity.UnitExpTable GetLevelRowByExp(int unitGrowTypeId, int exp)
		{
			var list = GetRowByGrowType(unitGrowTypeId);
			// When no row qualifies, this constructed row is returned, never null.
			var result = new Entity.UnitExpTable();
			for (var i = 0; i < list.Count; i++)
			{
				// A row below the current pick's level is skipped, so the pick only moves up. For
				// example, rows (level 1, exp 0), (2, 100), (3, 250) with exp 120 pick level 1,
				// then level 2, and pass over level 3 because 250 > 120, provided the fresh row's
				// level is not above 1.
				if (list[i].level < result.level)
				{
					continue;
				}

				// exp以下で一番大きいもの
				if (list[i].exp <= exp)
				{
					result = list[i];
				}
			}

			return result;
		}

		/// <summary>ユニットグロウタイプ・経験値から必要経験値を取得</summary>
		public static int GetLevelByExp(int unitGrowTypeId, int exp)
		{
			var list = GetRowByGrowType(unitGrowTypeId);

			// This Sort is an extension that returns a list, since List<T>.Sort returns void. The
			// loop's result depends on the order it yields.
			list = list.Sort(false, i => i.exp);

			for (var i = 0; i < list.Count; i++)
			{
				var l = list[i];

				if( l.exp <= exp)
				{
					return list[i].level;
				}
			}
			// Reached only when the grow type has no rows or no row's exp is at or below the given
			// exp. In that case 0 is returned after logging.
			UnityEngine.Debug.LogError("テーブルが足りない");
			return 0;
		}

		/// <summary>ユニットグロウタイプ・現在の経験値ともらう経験値から取れるレベルを取得</summary>
		public static int GetLevelByExp(int unitGrowTypeId, int currentExp, int earnExp)
		{
			// The sum is not range-checked, so totals past int.MaxValue overflow before the
			// lookup.
			return GetLevelByExp(unitGrowTypeId, currentExp + earnExp);
		}
	}
}
