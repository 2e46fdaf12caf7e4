/*
 * Holds CSV rows that give, per id, two pixel rectangles: a d-prefixed one for detail and a
 * b-prefixed one for battle. Each row turns a rectangle into a UV Rect by dividing by the static
 * source size and shifting x and y by 0.5. PortraitCuttingMaster stores the parsed rows, finds one
 * by id with a linear scan and can sort them by id.
 */
using UnityEngine;
using Engine.Utility;

namespace Game.MasterLegacy{
	/// <summary>
	/// portrait_cutting_master用のマスターCSV行クラス
	/// </summary>
	public class PortraitCuttingMasterRow : CSVRow{
		public string id  { get; set; }
		public int dx  { get; set; }
		public int dy  { get; set; }
		public int dw  { get; set; }
		public int dh  { get; set; }
		public int bx  { get; set; }
		public int by  { get; set; }
		public int bw  { get; set; }
		public int bh  { get; set; }

		// サイズ情報は特殊なのでConst的にマスタークラスの方に持たせます
		public static int srcW		= 520;
		public static int srcH		= 470;
		public static int detW		= 700;
		public static int detH		= 896;
		public static int batW		= 510;	//	○単位のサイズ
		public static int batH		= 340;	//	○単位のサイズ

		public override string ToString(){
			return this.id + "," + this.dx + "," + this.dy + "," + this.dw + "," + this.dh + "," + this.bx + "," + this.by + "," + this.bw + "," + this.bh + "\n";		
		}
		
		/// <summary>
		/// ヘッダを出力するサンプル
		/// </summary>
		/// <returns>The header.</returns>
		public static string Header(){
			return "id,dx,dy,dw,dh,bx,by,bw,bh\n";
		}

		public Rect detailUV	// UV座標に変換したＲｅｃｔ
		{
			get
			{
				// With srcW 520, dw 260 gives width 0.5 and dx -130 gives x -0.25 + 0.5 = 0.25, so
				// an offset of 0 maps to the centre of the source.
				float	kW	= (float)this.dw / (float)srcW;
				float	kH	= (float)this.dh / (float)srcH;
				float	kX	= (float)dx / (float)srcW + 0.5f;
				float	kY	= (float)dy / (float)srcH + 0.5f;
				return	new Rect( kX, kY, kW, kH );
			}
		}

		public Rect battlelUV	// UV座標に変換したＲｅｃｔ
		{
			get
			{
				// Uses the same srcW and srcH divisors as detailUV, not batW or batH.
				float	kW	= (float)this.bw / (float)srcW;
				float	kH	= (float)this.bh / (float)srcH;
				float	kX	= (float)bx / (float)srcW + 0.5f;
				float	kY	= (float)by / (float)srcH + 0.5f;
				return new Rect( kX, kY, kW, kH );
			}		
		}
	}
	
	public class PortraitCuttingMaster : CSVReadable<PortraitCuttingMasterRow>{
		/// <summary>
		/// CSVバイナリを分解して格納する
		/// </summary>
		/// <param name="csvText">CSVバイナリ</param>
		public override void Parse(string csvText)
		{
			base.Parse(csvText);
		}

		/// <summary>
		/// idで行データを検索して返します
		/// </summary>
		/// <returns>The row.</returns>
		/// <param name="id">Identifier.</param>
		public PortraitCuttingMasterRow GetRow(string id){
			// With duplicate ids the first row in the current list order wins, and the method
			// returns null when no row matches.
			foreach(var s in rowList){
				if(id == s.id){
					return s;
				}
			}
			
			return null;
		}

		/// <summary>
		/// ソートする
		/// </summary>
		/// <remarks>これを呼ばない場合ファイルそのままの順番の可能性あり</remarks>
		public void Sort(){
			// Sorts rowList in place with string.Compare, which changes which duplicate GetRow
			// finds first.
			rowList.Sort((x,y) => {return string.Compare(x.id, y.id);});
		}
	}
}
