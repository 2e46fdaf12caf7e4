/*
 * Table of effect timing rows keyed by model and motion name. Lookup filters by both names and can
 * supply a placeholder row, and GetEmpty hands out one shared placeholder list.
 */
using System.Collections.Generic;
using Engine.Utility;

namespace Game.MasterLegacy {
	/// <summary>
	/// エフェクトのモーションタイミングに関するテーブル
	/// </summary>
	public class EffectMotionTimingsRow : CSVRow {
		public EffectMotionTimingsRow() {

		}
		public EffectMotionTimingsRow( string mdl, string mot ) {

			modelName = mdl;
			motionName = mot;
		}

		// CSV
		public string		modelName			{ get; set; }
		public string		motionName			{ get; set; }
		/// <summary>
		/// Defaults to 0 in rows made by the two-name constructor.
		/// </summary>
		public float		time				{ get; set; }
	}
	
	/// <summary>
	/// エフェクトのモーションタイミング設定テーブルを扱う
	/// </summary>
	public class EffectMotionTimings : CSVReadable<EffectMotionTimingsRow> {
		/// <summary>
		/// Built lazily by GetEmpty and shared by every caller.
		/// </summary>
		static List<EffectMotionTimingsRow>		empty;

		public EffectMotionTimings() {

			rowList = new List<EffectMotionTimingsRow>();
		}

		/// <summary>
		/// 設定一覧から指定のモデルとモーションの行を取得する
		/// </summary>
		public List<EffectMotionTimingsRow> GetRowsByMotionName( string modelName, string motionName, bool autoCreateWhenEmpty ) {
			var list = new List<EffectMotionTimingsRow>();
			
			// ヒットしたセッタだけを取り出す
			foreach( var row in rowList ) {

				// 値は出来うる限りあり得る値で比べる
				if( row.modelName == modelName && row.motionName == motionName ) {
					list.Add( row );
				}
			}

			// 空欄だと作る
			if( autoCreateWhenEmpty && list.Count == 0 )
				list.Add( new EffectMotionTimingsRow( modelName, motionName ) );
			
			// With autoCreateWhenEmpty set, a miss returns one new row holding the two names and
			// time 0. That row is not added to rowList.
			return list;
		}

		/// <summary>
		/// 空オブジェクトを返す。
		/// </summary>
		public static List<EffectMotionTimingsRow>		GetEmpty() {
			if( empty == null ) {
				empty = new List<EffectMotionTimingsRow>();
				empty.Add( new EffectMotionTimingsRow( string.Empty, string.Empty ) );
			}
			// Always the same instance, so a caller that edits it changes it for all later
			// callers.
			return empty;
		}
	}
}
