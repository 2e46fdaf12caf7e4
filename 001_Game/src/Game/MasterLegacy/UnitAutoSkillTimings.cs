/*
 * Stores rows of skill timings keyed by integer method_id, with an enum that names ids 1 to 4.
 * Rows are looked up by id.
 */
using Engine.Utility;

namespace Game.MasterLegacy{
	/// <summary>
	/// UnitAutoSkillTimingsの行
	/// </summary>
	public class UnitAutoSkillTimingsRow : CSVRow{
		public int	method_id	{get; set;}
		public string	name		{get; set;}
	}

	public class UnitAutoSkillTimings
		: CSVReadable<UnitAutoSkillTimingsRow>
	{
		public enum MethodId
		{
			OnActionEnd		= 1,		//  行動終了
			OnActionStart	= 2,		//  行動開始
			OnInstant		= 3,		//  即時発動
			OnAppear		= 4,		//  出現時
		}

		/// <summary>
		/// method_idで行データを検索して返します
		/// </summary>
		/// <returns>該当行</returns>
		/// <param name="id">該当Id</param>
		public UnitAutoSkillTimingsRow GetRowById(int id){
			// Linear scan where the first row with a matching method_id wins, and null is returned
			// when none matches.
			for(int i=0; i < this.rowList.Count; i++)
			{
				if( this.rowList[i].method_id == id )
				{
					return this.rowList[i];
				}
			}
			
			// 該当なし
			return null;
		}
	}
}
