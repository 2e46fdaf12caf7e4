/*
 * Floor attribute table. Each row holds an id, a name, three integer movement flags and an RGBA
 * colour, and GetRowById finds a row by its id.
 */
using Engine.Utility;

namespace Game.MasterLegacy {
	/// <summary>
	/// 床の属性
	/// </summary>
	public class FloorAttributesRow : CSVRow {
		
		public int			id				{ get; set; }	//!< ID
		public string		name			{ get; set; }	//!< 名称
		public int			can_pass_by_walk{ get; set; }	//!< 歩行で移動可能かどうか
		public int			can_pass_by_fly	{ get; set; }	//!< 飛行で移動可能ならばtrue
		public int			can_leap		{ get; set; }	//!< 跳躍移動可能ならtrue
		public float		color_r			{ get; set; }
		public float		color_g			{ get; set; }
		public float		color_b			{ get; set; }
		public float		color_a			{ get; set; }
	}
	
	/// <summary>
	/// 床の属性管理
	/// </summary>
	public class FloorAttributes : CSVReadable<FloorAttributesRow> {

		public FloorAttributes() {

		}

		/// <summary>
		/// IDから行を取得
		/// </summary>
		public FloorAttributesRow GetRowById( int id ) {
			// Linear scan in table order. With duplicate ids the first row wins, and an unknown id
			// returns null, so callers must check the result.
			for( int i = 0; i < rowList.Count; i++ ) {

				// IDが同じものを返す
				if( rowList[i].id == id ) {

					return rowList[i];
				}
			}
			
			// 見つからなかったのでnullを返す
			return null;
		}
	}
}
