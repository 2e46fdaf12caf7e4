/*
 * Static lookup tables for UnitEvolutionCost rows, looked up by id through Dictionary or filtered
 * on one of three item columns by scanning Array. The three filters are independent and each
 * checks only its own column. Finding every row that uses an item in any slot means calling all
 * three and merging, and a row holding the item in two slots then appears twice.
 */
using System;
using System.Collections.Generic;

namespace Master
{
	/// <summary>ユニット進化コスト</summary>
	public class UnitEvolutionCosts
	{
		/// <summary>UnitEvolutionCost リスト</summary>
		public static List<Entity.UnitEvolutionCost> List;

		/// <summary>UnitEvolutionCost 配列</summary>
		public static Entity.UnitEvolutionCost[] Array;

		/// <summary>UnitEvolutionCost 辞書</summary>
		public static Dictionary<int, Entity.UnitEvolutionCost> Dictionary;

		/// <summary>ユニット進化コスト</summary>
		public UnitEvolutionCosts() { }

		/// <summary>ユニット進化コスト 指定したidの1行を返します</summary>
        public static Entity.UnitEvolutionCost GetById(int id)
		{
			// Zero returns null. Other ids absent from Dictionary throw KeyNotFoundException.
			if ( id == 0 )
			{
				return null;
			}
			return Dictionary[id];
		}

		/// <summary>消費アイテム1から全行を配列にして返します</summary>
        public static List<Entity.UnitEvolutionCost> GetByItem1Id(int param)
        {
			var resultList = new List<Entity.UnitEvolutionCost>();
			for ( int i = 0 ; i < Array.Length ; i++ )
			{
				// Rows keep Array order, and an empty list comes back when none match.
				if ( Array[i].item_1_id != param )
				{
					continue;
				}
				resultList.Add( Array[i] );
			}
			return resultList;
        }

		/// <summary>消費アイテム2から全行を配列にして返します</summary>
        public static List<Entity.UnitEvolutionCost> GetByItem2Id(int param)
        {
			var resultList = new List<Entity.UnitEvolutionCost>();
			for ( int i = 0 ; i < Array.Length ; i++ )
			{
				// Only item_2_id is read here; a param of 0 matches rows whose second slot holds
				// 0.
				if ( Array[i].item_2_id != param )
				{
					continue;
				}
				resultList.Add( Array[i] );
			}
			return resultList;
        }

		/// <summary>消費アイテム3から全行を配列にして返します</summary>
        public static List<Entity.UnitEvolutionCost> GetByItem3Id(int param)
        {
			var resultList = new List<Entity.UnitEvolutionCost>();
			for ( int i = 0 ; i < Array.Length ; i++ )
			{
				if ( Array[i].item_3_id != param )
				{
					continue;
				}
				resultList.Add( Array[i] );
			}
			return resultList;
        }
	}
}
