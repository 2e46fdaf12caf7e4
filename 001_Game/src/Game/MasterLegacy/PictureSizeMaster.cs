using UnityEngine;
using Engine.Utility;

namespace Game.MasterLegacy{
	/// <summary>
	/// picture_size_master用のマスターCSV行クラス
	/// </summary>
	public class PictureSizeMasterRow : CSVRow{
		public string id { get; set; }
		public int w { get; set; }
		public int h { get; set; }

		public override string ToString(){
			return this.id + "," + this.w + "," + this.h;		
		}
		
		/// <summary>
		/// ヘッダを出力するサンプル
		/// </summary>
		/// <returns>The header.</returns>
		public static string Header(){
			return "id,w,h";
		}
	}
	
	/// <summary>
	/// 絵のサイズマスターのデータ
	/// </summary>
	public class PictureSizeMaster : CSVReadable<PictureSizeMasterRow>{
		/// <summary>
		/// CSVバイナリを分解して格納する
		/// </summary>
		/// <param name="csvText">CSVバイナリ</param>
		public override void Parse(string csvText){
			base.Parse(csvText);
		}

		/// <summary>
		/// idで行データを検索して返します
		/// </summary>
		/// <returns>The row.</returns>
		/// <param name="id">Identifier.</param>
		public PictureSizeMasterRow GetRow(string id){
			foreach(var s in rowList){
				if(id == s.id){
					return s;
				}
			}
			
			return null;
		}

		/// <summary>
		/// 絵のサイズマスターデータをソートする
		/// </summary>
		/// <remarks>これを呼ばない場合ファイルそのままの順番の可能性あり</remarks>
		public void Sort(){
			// Ordinal-insensitive culture comparison of id strings, so "10" sorts before "9".
			rowList.Sort((x,y) => {return string.Compare(x.id, y.id);});
		}
	}
}
