// Stands in for the user's run through the dungeon: its floors, battles, retired units and rewards.
using System;
using MsgPack.Serialization;

namespace Network.Api
{
	[Serializable]
	public class UserDungeon
	{
		[MessagePackMember(0)] public int dungeon_id;
		[MessagePackMember(1)] public int deck_id;
		[MessagePackMember(2)] public bool ended;
		[MessagePackMember(3)] public bool allow_extra_floor;
		/// <summary>
		/// The floor, battle and reward arrays default to empty, so a newly created UserDungeon can
		/// be enumerated directly.
		/// </summary>
		[MessagePackMember(4)] public Floor[] past_floors = new Floor[0];
		[MessagePackMember(5)] public Floor[] next_floors = new Floor[0];
		[MessagePackMember(6)] public DungeonBattle[] battles = new DungeonBattle[0];
		[MessagePackMember(7)] public bool[] retires = new bool[0];
		[MessagePackMember(8)] public int score_total;
		[MessagePackMember(9)] public TreasureResultSummary treasure_total;
		[MessagePackMember(10)] public RewardItem[] drop_rewards = new RewardItem[0];
		[MessagePackMember(11)] public TreasureRewardItem[] treasure_rewards = new TreasureRewardItem[0];

		/// <summary>
		/// Only the last battle decides completion. With no battles this is false even when ended
		/// is set, and earlier battles that weren't cleared don't matter.
		/// </summary>
		public bool completed { get { return ended && 0 < battles.Length && battles[battles.Length - 1].clear; } }
	}

	[Serializable]
	public class Floor
	{
		[MessagePackMember(0)] public int floor_id;
	}

	[Serializable]
	public class DungeonBattle
	{
		[MessagePackMember(0)] public int floor_id;
		/// <summary>
		/// Unlike UserDungeon's arrays, units and enemies have no default, so they are null on a
		/// DungeonBattle created in code.
		/// </summary>
		[MessagePackMember(1)] public BattleUnit[] units;
		[MessagePackMember(2)] public BattleUnit[] enemies;
		[MessagePackMember(3)] public bool clear;
		[MessagePackMember(4)] public bool ended;
	}

	[Serializable]
	public class TreasureResultSummary
	{
		[MessagePackMember(0)] public int wood;
		[MessagePackMember(1)] public int iron;
		[MessagePackMember(2)] public int copper;
		[MessagePackMember(3)] public int silver;
		[MessagePackMember(4)] public int gold;
	}

	[Serializable]
	public class TreasureRewardItem
	{
		[MessagePackMember(0)] public int enemy_category_type;
		[MessagePackMember(1)] public RewardItem reward_item;
	}

	[Serializable]
	public class DungeonRuleBonus
	{
		/// <summary>
		/// Same layout as ArenaRuleBonus.
		/// </summary>
		[MessagePackMember(0)] public int points;
	}
}
