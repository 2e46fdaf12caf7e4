/*
 * CSV-backed table of effect anchor rows. Each row names a model and a parent node and gives a
 * position and a rotation; lookup filters rows by model name.
 */
using System.Collections.Generic;
using Engine.Utility;

namespace Game.MasterLegacy {
	/// <summary>
	/// エフェクトアンカーに関するテーブル
	/// </summary>
	public class EffectAnchorsRow : CSVRow {
		
		public string		label			{ get; set; }
		public string		modelName		{ get; set; }
		public string		parentNodeName	{ get; set; }
		public float		posX			{ get; set; }
		public float		posY			{ get; set; }
		public float		posZ			{ get; set; }
		public float		rotX			{ get; set; }
		public float		rotY			{ get; set; }
		public float		rotZ			{ get; set; }
	}
	
	/// <summary>
	/// エフェクトアンカー設定テーブルを扱う
	/// </summary>
	public class EffectAnchors : CSVReadable<EffectAnchorsRow> {

		public EffectAnchors() {

			// Starts with an empty list, so a lookup before any rows are loaded returns an empty
			// result.
			rowList = new List<EffectAnchorsRow>();
		}

		/// <summary>
		/// 指定モデル名で絞り込んで取得
		/// </summary>
		public List<EffectAnchorsRow> GetRowsByModelName( string modelName ) {
			var list = new List<EffectAnchorsRow>();
			
			// ヒットしたセッタだけを取り出す
			foreach( var row in rowList ) {

				// 値は出来うる限りあり得る値で比べる
				if( row.modelName == modelName ) {
					list.Add( row );
				}
				
			}
			
			// Returns a new list on each call. No match gives an empty list, and matches keep
			// table order. Matching uses string ==, which is ordinal and case-sensitive.
			return list;
		}
	}
}
