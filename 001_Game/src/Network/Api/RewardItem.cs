// Stands in for the reward and result records that responses carry (items, experience, conversions, arena points).
using System;
using System.Collections.Generic;
using MsgPack.Serialization;

namespace Network.Api
{
	[Serializable]
	public class RewardItem
	{
		[MessagePackMember(0)] public int type;
		[MessagePackMember(1)] public int id;
		[MessagePackMember(2)] public int num;

		/// <summary>
		/// The parameterless constructor lets the serializer create an instance before it sets the
		/// members.
		/// </summary>
		public RewardItem()
		{
		}

		public RewardItem(int type, int id, int num)
		{
			this.type = type;
			this.id = id;
			this.num = num;
		}
	}

	/// <summary>
	/// A plain list type. It adds no members of its own.
	/// </summary>
	[Serializable]
	public class RewardItems : List<RewardItem>
	{
	}

	[Serializable]
	public class ItemSet
	{
		[MessagePackMember(0)] public int item_id;
		[MessagePackMember(1)] public int num;

		/// <summary>
		/// Kept parameterless for the same reason as RewardItem's.
		/// </summary>
		public ItemSet()
		{
		}

		public ItemSet(int item_id, int num)
		{
			this.item_id = item_id;
			this.num = num;
		}
	}

	[Serializable]
	public class ExpResult
	{
		[MessagePackMember(0)] public int before_lv;
		[MessagePackMember(1)] public int after_lv;
		[MessagePackMember(2)] public int before_exp;
		[MessagePackMember(3)] public int after_exp;
		[MessagePackMember(4)] public int amount_exp;
	}

	[Serializable]
	public class EquipmentMastery
	{
		/// <summary>
		/// These fields follow EquipmentSlotType's order. A member's index is the slot value minus
		/// one: Weapon1 = 1 is index 0, and Accessory2 = 6 is index 5.
		/// </summary>
		[MessagePackMember(0)] public int weapon1;
		[MessagePackMember(1)] public int weapon2;
		[MessagePackMember(2)] public int protector1;
		[MessagePackMember(3)] public int protector2;
		[MessagePackMember(4)] public int accessory1;
		[MessagePackMember(5)] public int accessory2;
	}

	[Serializable]
	public class EquipmentMasteryResult
	{
		[MessagePackMember(0)] public EquipmentMastery before;
		[MessagePackMember(1)] public EquipmentMastery after;
	}

	[Serializable]
	public class UnitEvolutionResult
	{
		[MessagePackMember(0)] public long user_unit_id;
		[MessagePackMember(1)] public int before_unit_id;
		[MessagePackMember(2)] public int after_unit_id;
	}

	[Serializable]
	public class UnitConversionResult
	{
		[MessagePackMember(0)] public int before_unit_id;
		[MessagePackMember(1)] public int after_item_id;
		[MessagePackMember(2)] public int num;
	}

	[Serializable]
	public class ArenaRankResult
	{
		[MessagePackMember(0)] public int before_rank;
		[MessagePackMember(1)] public int before_tier;
		[MessagePackMember(2)] public int before_point;
		[MessagePackMember(3)] public int before_ranking;
		[MessagePackMember(4)] public int after_rank;
		[MessagePackMember(5)] public int after_tier;
		[MessagePackMember(6)] public int after_point;
		[MessagePackMember(7)] public int after_ranking;
	}

	[Serializable]
	public class ArenaPointResult
	{
		[MessagePackMember(0)] public int point_base;
		[MessagePackMember(1)] public double unit_bonus_ratio;
		/// <summary>
		/// Defaults to an empty array, so code can enumerate the bonuses without a null check.
		/// </summary>
		[MessagePackMember(2)] public ArenaRuleBonus[] rule_bonuses = new ArenaRuleBonus[0];
		[MessagePackMember(3)] public int point_sum;
	}

	[Serializable]
	public class ArenaRuleBonus
	{
		/// <summary>
		/// Same layout as DungeonRuleBonus: a single points value at index 0.
		/// </summary>
		[MessagePackMember(0)] public int points;
	}
}
