using UnityEngine;
using Engine.Utility;

namespace Game.MasterLegacy{
	/// <summary>
	/// motion_loopoffset_master用のマスターCSV行クラス
	/// </summary>
	public class MotionLoopOffsetMasterRow : CSVRow{
		public string name  { get; private set; }
		public float offset { get; private set; }
	}
	
	/// <summary>
	/// モーション名  個体差（モーションバリエーション）ズレ用のマスターデータ
	/// </summary>
	public class MotionLoopOffsetMaster : CSVReadable<MotionLoopOffsetMasterRow>{
		/// <summary>
		/// CSVバイナリを分解して格納する
		/// </summary>
		/// <param name="csvText">CSVバイナリ</param>
		public override void Parse(string csvText){
			base.Parse(csvText);
		}

		/// <summary>
		/// nameで行データを検索して返します
		/// </summary>
		/// <returns>The row.</returns>
		/// <param name="name">Name.</param>
		public MotionLoopOffsetMasterRow GetRow(string name){
			foreach(var s in rowList){
				if(name == s.name){
					return s;
				}
			}
			
			// On a miss this returns a new empty row rather than null, so callers get a null name
			// and zero offset instead of having to check.
			return new MotionLoopOffsetMasterRow();
		}
	}
}
