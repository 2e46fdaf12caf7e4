/*
 * Declares unit-related master tables as MessagePack-packed classes: counter ratios with forward,
 * side and back values, slot-release and evolution costs, and the level-to-experience table with
 * its grow types. Packed columns are numbered ints; resolved Item objects and reverse Unit lists
 * are NonSerialized and stay null until assigned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MsgPack;
using MsgPack.Serialization;
using Network.Util;

namespace Master.Entity
{
	[System.Serializable]
	public class UnitCounterRatio
	{
		[MessagePackMember(0)] public int id; //内部ID
		[MessagePackMember(1)] public int from_forward; //forward
		[MessagePackMember(2)] public int from_side; //side
		[MessagePackMember(3)] public int from_back; //back
		[NonSerialized] public List<Unit> Units_by_param_counter_ratio_id;

		static UnitCounterRatio()
		{
			MsgPackManager.PrepareType<UnitCounterRatio>();
		}

		public override string ToString()
		{
			// Joins the three values in forward, side, back order with commas and no spaces: 100,
			// 50 and 0 give "100,50,0".
			return string.Format("{0},{1},{2}", from_forward, from_side, from_back);
		}
	}

	///
	/// 装備枠解放時に必要なリソース[core]
	/// 
	[System.Serializable]
	public class UnitEquipementSlotCost
	{
		[MessagePackMember(0)] public int id; //ID
		[MessagePackMember(1)] public int golds; //ゴールド
		/// <summary>
		/// One item id with its required amount; Item1 is the resolved object for item_1_id.
		/// </summary>
		[MessagePackMember(2)] public int item_1_id;
		[MessagePackMember(3)] public int item_1_value;
		[NonSerialized] public Item Item1;
		[NonSerialized] public List<Unit> Units_by_equipment_slot_release_cost_id;

		static UnitEquipementSlotCost()
		{
			MsgPackManager.PrepareType<UnitEquipementSlotCost>();
		}

	}

	///
	/// 進化消費(世代進化)[core]
	/// 
	[System.Serializable]
	public class UnitEvolutionCost
	{
		[MessagePackMember(0)] public int id; //ID
		[MessagePackMember(1)] public int gold; //ゴールド
		[MessagePackMember(2)] public int item_1_id;
		[MessagePackMember(3)] public int item_1_value;
		/// <summary>
		/// Up to three item id and amount pairs, each matched by number to Item1, Item2 and Item3.
		/// </summary>
		[MessagePackMember(4)] public int item_2_id;
		[MessagePackMember(5)] public int item_2_value;
		[MessagePackMember(6)] public int item_3_id;
		[MessagePackMember(7)] public int item_3_value;
		[NonSerialized] public Item Item1;
		[NonSerialized] public Item Item2;
		[NonSerialized] public Item Item3;
		[NonSerialized] public List<Unit> Units_by_evolution_cost_id;

		static UnitEvolutionCost()
		{
			MsgPackManager.PrepareType<UnitEvolutionCost>();
		}

	}

	///
	/// レベル　[core]
	/// 
	[System.Serializable]
	public class UnitExpTable
	{
		[MessagePackMember(0)] public int id; //ID
		/// <summary>
		/// Each row ties a level under one grow type to the exp required for it; UnitGrowType lists
		/// its rows in UnitExpTables_by_grow_type_id.
		/// </summary>
		[MessagePackMember(1)] public int grow_type_id; //成長種類
		[MessagePackMember(2)] public int level; //レベル
		[MessagePackMember(3)] public int exp; //必要経験値
		[NonSerialized] public UnitGrowType GrowType;

		static UnitExpTable()
		{
			MsgPackManager.PrepareType<UnitExpTable>();
		}

	}

	///
	/// 成長種別　[core]
	/// 
	[System.Serializable]
	public class UnitGrowType
	{
		/// <summary>
		/// Carries only its id; its other fields are reverse lists.
		/// </summary>
		[MessagePackMember(0)] public int id; //ID
		[NonSerialized] public List<UnitExpTable> UnitExpTables_by_grow_type_id;
		[NonSerialized] public List<Unit> Units_by_grow_type_id;

		static UnitGrowType()
		{
			MsgPackManager.PrepareType<UnitGrowType>();
		}

	}

}
