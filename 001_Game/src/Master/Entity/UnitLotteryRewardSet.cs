/*
 * Describes one lottery reward set as a MessagePack record of 42 fields: gem and gold amounts, a
 * miss entry, and five slots each for items, units and equipment. Every candidate carries its own
 * weight; items also carry a count, while units and equipment carry only an id and a weight. Item1
 * to Item5, Unit1 to Unit5 and Equipment1 to Equipment5 are in-memory links. No selection logic
 * lives in this class.
 */
using System;
using MsgPack.Serialization;
using Network.Util;

namespace Master.Entity
{
	[Serializable()]
	public class UnitLotteryRewardSet
	{
		[MessagePackMember(0)] // id
		public int id;

		[MessagePackMember(1)] // ring名
		public string name;

		/// <summary>
		/// Gem and gold each pair an amount with a weight, and miss_weight stands alone with no
		/// amount.
		/// </summary>
		[MessagePackMember(2)] // ジェム付与数
		public int gem;

		[MessagePackMember(3)] // ジェムweight
		public int gem_weight;

		[MessagePackMember(4)] // ゴールド付与数
		public int gold;

		[MessagePackMember(5)] // ゴールドweight
		public int gold_weight;

		[MessagePackMember(6)] // missweight
		public int miss_weight;

		/// <summary>
		/// Item slots take three consecutive indices each (id, count and weight), so slot n starts
		/// at index 7 + 3 × (n − 1); slot 5 starts at 19.
		/// </summary>
		[MessagePackMember(7)] // 景品アイテムID #1
		public int item_1_id;

		[MessagePackMember(8)] // 付与アイテム数 #1
		public int item_1_value;

		[MessagePackMember(9)] // 景品アイテムweight #1
		public int item_1_weight;

		[MessagePackMember(10)] // 景品アイテムID #2
		public int item_2_id;

		[MessagePackMember(11)] // 付与アイテム数 #2
		public int item_2_value;

		[MessagePackMember(12)] // 景品アイテムweight #2
		public int item_2_weight;

		[MessagePackMember(13)] // 景品アイテムID #3
		public int item_3_id;

		[MessagePackMember(14)] // 付与アイテム数 #3
		public int item_3_value;

		[MessagePackMember(15)] // 景品アイテムweight #3
		public int item_3_weight;

		[MessagePackMember(16)] // 景品アイテムID #4
		public int item_4_id;

		[MessagePackMember(17)] // 付与アイテム数 #4
		public int item_4_value;

		[MessagePackMember(18)] // 景品アイテムweight #4
		public int item_4_weight;

		[MessagePackMember(19)] // 景品アイテムID #5
		public int item_5_id;

		[MessagePackMember(20)] // 付与アイテム数 #5
		public int item_5_value;

		[MessagePackMember(21)] // 景品アイテムweight #5
		public int item_5_weight;

		/// <summary>
		/// Unit slots take two indices each, id and weight, from 22 to 31.
		/// Unit.UnitLotteryRewardSets_by_unit_1_id to _5_id keep a separate list per slot.
		/// </summary>
		[MessagePackMember(22)] // 景品ユニットID #1
		public int unit_1_id;

		[MessagePackMember(23)] // 景品ユニットweight #1
		public int unit_1_weight;

		[MessagePackMember(24)] // 景品ユニットID #2
		public int unit_2_id;

		[MessagePackMember(25)] // 景品ユニットweight #2
		public int unit_2_weight;

		[MessagePackMember(26)] // 景品ユニットID #3
		public int unit_3_id;

		[MessagePackMember(27)] // 景品ユニットweight #3
		public int unit_3_weight;

		[MessagePackMember(28)] // 景品ユニットID #4
		public int unit_4_id;

		[MessagePackMember(29)] // 景品ユニットweight #4
		public int unit_4_weight;

		[MessagePackMember(30)] // 景品ユニットID #5
		public int unit_5_id;

		[MessagePackMember(31)] // 景品ユニットweight #5
		public int unit_5_weight;

		/// <summary>
		/// Equipment slots follow the same two-index pattern from 32 to 41, so a new field must
		/// take index 42 or higher to keep existing indices intact.
		/// </summary>
		[MessagePackMember(32)] // 景品装備ID #1
		public int equipment_1_id;

		[MessagePackMember(33)] // 景品装備weight #1
		public int equipment_1_weight;

		[MessagePackMember(34)] // 景品装備ID #2
		public int equipment_2_id;

		[MessagePackMember(35)] // 景品装備weight #2
		public int equipment_2_weight;

		[MessagePackMember(36)] // 景品装備ID #3
		public int equipment_3_id;

		[MessagePackMember(37)] // 景品装備weight #3
		public int equipment_3_weight;

		[MessagePackMember(38)] // 景品装備ID #4
		public int equipment_4_id;

		[MessagePackMember(39)] // 景品装備weight #4
		public int equipment_4_weight;

		[MessagePackMember(40)] // 景品装備ID #5
		public int equipment_5_id;

		[MessagePackMember(41)] // 景品装備weight #5
		public int equipment_5_weight;


		/// <summary>
		/// The fifteen links mirror the id fields slot for slot and are not packed, so they start
		/// as null after unpacking.
		/// </summary>
		[NonSerialized] // 景品アイテム #1
		public Item Item1;

		[NonSerialized] // 景品アイテム #2
		public Item Item2;

		[NonSerialized] // 景品アイテム #3
		public Item Item3;

		[NonSerialized] // 景品アイテム #4
		public Item Item4;

		[NonSerialized] // 景品アイテム #5
		public Item Item5;

		[NonSerialized] // 景品ユニット #1
		public Unit Unit1;

		[NonSerialized] // 景品ユニット #2
		public Unit Unit2;

		[NonSerialized] // 景品ユニット #3
		public Unit Unit3;

		[NonSerialized] // 景品ユニット #4
		public Unit Unit4;

		[NonSerialized] // 景品ユニット #5
		public Unit Unit5;

		[NonSerialized] // 景品装備 #1
		public Equipment Equipment1;

		[NonSerialized] // 景品装備 #2
		public Equipment Equipment2;

		[NonSerialized] // 景品装備 #3
		public Equipment Equipment3;

		[NonSerialized] // 景品装備 #4
		public Equipment Equipment4;

		[NonSerialized] // 景品装備 #5
		public Equipment Equipment5;


		static UnitLotteryRewardSet()
		{
			MsgPackManager.PrepareType<UnitLotteryRewardSet>();
		}

	}
}
