/*
 * One tutorial page row, whose bundle and asset names are derived from its key and index.
 */
using Engine.Utility;

namespace Game.MasterLegacy {

	public class FirstViewTutorialMasterRow : CSVRow {

		public string	key { get; set; }			//!< キー
		public int		index { get; set; }			//!< インデックス
		public int		max { get; set; }			//!< 最大数
		public string	title { get; set; }			//!< タイトル
		public string	body { get; set; }			//!< 本文
		/// <summary>
		/// Key "intro" gives the bundle name "first_view_tutorial_intro", and index 3 gives the
		/// asset name "3".
		/// </summary>
		public string	bundleName { get { return "first_view_tutorial_" + key; } }	//!< アセットバンドル名
		public string	assetName { get { return index.ToString(); } }				//!< アセット名
	}
}
