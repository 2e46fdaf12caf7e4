/*
 * Declares TransferData, the MessagePack shape of the whole master data set, holding one public
 * array per table, each tagged with a fixed MessagePackMember index from 0 to 83. The serializer
 * places members by these indices, not by field order or names, so an index that changes breaks
 * data packed before the change. A static constructor hands the type to MsgPackManager.PrepareType
 * once, ahead of first use. CSVToMasterLoader holds a folder name and builds resource paths under
 * "Master" from it.
 */
using System;
using MsgPack.Serialization;
using UnityEngine;
using Network.Util;



namespace Master.Util
{
	/// <summary>
	/// Marked Serializable as well, so .NET and Unity serialization can also take the type, apart
	/// from MessagePack.
	/// </summary>
	[System.Serializable]
	public class TransferData
	{
		/// <summary>
		/// Each index must stay unique; a new table takes the next free number, 84, so that every
		/// existing position keeps its meaning.
		/// </summary>
		[MessagePackMember(0)]
		public Entity.ArenaBonusRuleGroup[] arena_bonus_rule_groups;

		[MessagePackMember(1)]
		public Entity.ArenaBonusRule[] arena_bonus_rules;

		[MessagePackMember(2)]
		public Entity.ArenaDatum[] arena_data;

		[MessagePackMember(3)]
		public Entity.ArenaDummyPlayer[] arena_dummy_players;

		[MessagePackMember(4)]
		public Entity.ArenaRankingReward[] arena_ranking_rewards;

		[MessagePackMember(5)]
		public Entity.ArenaSpec[] arena_specs;

		[MessagePackMember(6)]
		public Entity.ArenaTierReward[] arena_tier_rewards;

		[MessagePackMember(7)]
		public Entity.APIErrorParam[] api_error_params;

		[MessagePackMember(8)]
		public Entity.AssetCategory[] asset_categories;

		/// <summary>
		/// Each array holds the rows of one table as its Entity type; a table left unset stays
		/// null.
		/// </summary>
		[MessagePackMember(9)]
		public Entity.Const[] consts;

		[MessagePackMember(10)]
		public Entity.Word[] words;

		[MessagePackMember(11)]
		public Entity.DungeonBonusRuleGroup[] dungeon_bonus_rule_groups;

		[MessagePackMember(12)]
		public Entity.DungeonBonusRule[] dungeon_bonus_rules;

		[MessagePackMember(13)]
		public Entity.DungeonFloorGroup[] dungeon_floor_groups;

		[MessagePackMember(14)]
		public Entity.DungeonFloor[] dungeon_floors;

		[MessagePackMember(15)]
		public Entity.Dungeon[] dungeons;

		[MessagePackMember(16)]
		public Entity.EquipmentExpTable[] equipment_exp_tables;

		[MessagePackMember(17)]
		public Entity.EquipmentGrowType[] equipment_grow_types;

		[MessagePackMember(18)]
		public Entity.EquipmentRarity[] equipment_rarities;

		[MessagePackMember(19)]
		public Entity.EquipmentRecipe[] equipment_recipes;

		[MessagePackMember(20)]
		public Entity.EquipmentType[] equipment_types;

		[MessagePackMember(21)]
		public Entity.Equipment[] equipments;

		[MessagePackMember(22)]
		public Entity.GachaBonus[] gacha_bonuses;

		[MessagePackMember(23)]
		public Entity.GachaCourse[] gacha_courses;

		[MessagePackMember(24)]
		public Entity.GachaItemTable[] gacha_item_tables;

		[MessagePackMember(25)]
		public Entity.GachaSpec[] gacha_specs;

		[MessagePackMember(26)]
		public Entity.GachaTable[] gacha_tables;

		[MessagePackMember(27)]
		public Entity.GuildMasterSpeech[] guild_master_speechs;

		[MessagePackMember(28)]
		public Entity.HunterRankTable[] hunter_rank_tables;

		[MessagePackMember(29)]
		public Entity.HunterTask[] hunter_tasks;

		/// <summary>
		/// The index, not where a field sits in this class, decides its place in packed data, so
		/// fields can be moved without effect as long as their numbers stay.
		/// </summary>
		[MessagePackMember(30)]
		public Entity.Mission[] missions;

		[MessagePackMember(31)]
		public Entity.InitialDatum[] initial_data;

		[MessagePackMember(32)]
		public Entity.PlayerExpTable[] player_exp_tables;

		[MessagePackMember(33)]
		public Entity.HcShopItem[] hc_shop_items;

		[MessagePackMember(34)]
		public Entity.Item[] items;

		[MessagePackMember(35)]
		public Entity.LoginBonus[] login_bonuses;

		[MessagePackMember(36)]
		public Entity.LuckyBoxReward[] lucky_box_rewards;

		[MessagePackMember(37)]
		public Entity.LuckyBox[] lucky_boxes;

		[MessagePackMember(38)]
		public Entity.PresentItem[] present_items;

		[MessagePackMember(39)]
		public Entity.ShopItemDiscount[] shop_item_discounts;

		[MessagePackMember(40)]
		public Entity.ShopItem[] shop_items;

		[MessagePackMember(41)]
		public Entity.ShopSpec[] shop_specs;

		[MessagePackMember(42)]
		public Entity.UnitActiveSkill[] unit_active_skills;

		[MessagePackMember(43)]
		public Entity.UnitAutoSkillIcon[] unit_auto_skill_icons;

		[MessagePackMember(44)]
		public Entity.UnitAutoSkillTiming[] unit_auto_skill_timings;

		[MessagePackMember(45)]
		public Entity.UnitAutoSkill[] unit_auto_skills;

		[MessagePackMember(46)]
		public Entity.UnitMotion[] unit_motions;

		[MessagePackMember(47)]
		public Entity.UnitSkillAnimation[] unit_skill_animations;

		[MessagePackMember(48)]
		public Entity.UnitSkillArea[] unit_skill_areas;

		[MessagePackMember(49)]
		public Entity.UnitSkillCondition[] unit_skill_conditions;

		[MessagePackMember(50)]
		public Entity.UnitSkillScript[] unit_skill_scripts;

		[MessagePackMember(51)]
		public Entity.UnitSkillTarget[] unit_skill_targets;

		[MessagePackMember(52)]
		public Entity.UnitSkillText[] unit_skill_texts;

		[MessagePackMember(53)]
		public Entity.UnitSkillType[] unit_skill_types;

		[MessagePackMember(54)]
		public Entity.UnitSkillVfx[] unit_skill_vfxes;

		[MessagePackMember(55)]
		public Entity.UnitStateIcon[] unit_state_icons;

		[MessagePackMember(56)]
		public Entity.UnitStateScript[] unit_state_scripts;

		[MessagePackMember(57)]
		public Entity.UnitStateType[] unit_state_types;

		[MessagePackMember(58)]
		public Entity.UnitState[] unit_states;

		[MessagePackMember(59)]
		public Entity.AwakingBoardRequire[] awaking_board_requires;

		[MessagePackMember(60)]
		public Entity.AwakingBoard[] awaking_boards;

		[MessagePackMember(61)]
		public Entity.Enemy[] enemies;

		[MessagePackMember(62)]
		public Entity.UnitCounterRatio[] unit_counter_ratios;

		/// <summary>
		/// Field names are used as they stand, alongside their Entity type names.
		/// </summary>
		[MessagePackMember(63)]
		public Entity.UnitEquipementSlotCost[] unit_equipement_slot_costs;

		[MessagePackMember(64)]
		public Entity.UnitEvolutionCost[] unit_evolution_costs;

		[MessagePackMember(65)]
		public Entity.UnitExpTable[] unit_exp_tables;

		[MessagePackMember(66)]
		public Entity.UnitGrowType[] unit_grow_types;

		[MessagePackMember(67)]
		public Entity.UnitLotteryRewardSet[] unit_lottery_reward_sets;

		[MessagePackMember(68)]
		public Entity.UnitMoveType[] unit_move_types;

		[MessagePackMember(69)]
		public Entity.UnitRarity[] unit_rarities;

		[MessagePackMember(70)]
		public Entity.UnitRole[] unit_roles;

		[MessagePackMember(71)]
		public Entity.UnitSexType[] unit_sex_types;

		[MessagePackMember(72)]
		public Entity.UnitTypeRelation[] unit_type_relations;

		[MessagePackMember(73)]
		public Entity.UnitType[] unit_types;

		[MessagePackMember(74)]
		public Entity.Unit[] units;

		[MessagePackMember(75)]
		public Entity.AreaSpot[] area_spots;

		[MessagePackMember(76)]
		public Entity.Area[] areas;

		[MessagePackMember(77)]
		public Entity.QuestEntryConditionCalendar[] quest_entry_condition_calendars;

		[MessagePackMember(78)]
		public Entity.QuestEntryConditionTerm[] quest_entry_condition_terms;

		[MessagePackMember(79)]
		public Entity.QuestGroup[] quest_groups;

		[MessagePackMember(80)]
		public Entity.QuestRewardSet[] quest_reward_sets;

		[MessagePackMember(81)]
		public Entity.QuestTrialRewardSet[] quest_trial_reward_sets;

		[MessagePackMember(82)]
		public Entity.Quest[] quests;

		/// <summary>
		/// The highest index in use is 83, which makes 84 members in all.
		/// </summary>
		[MessagePackMember(83)]
		public Entity.World[] worlds;


		/// <summary>
		/// Runs once, before the first TransferData is created or any static member is used, so
		/// PrepareType sees this type before any packing or unpacking goes through it.
		/// </summary>
		static TransferData()
		{
			MsgPackManager.PrepareType<TransferData>();
		}
	}



    public class CSVToMasterLoader
    {
        /// <summary>
        /// Folder name placed between "Master" and the resource key.
        /// </summary>
        string _dir;

		/// <summary>
		/// Joins the parts with slashes and adds no extension: with _dir "jp" and key "units" the
		/// result is "Master/jp/units".
		/// </summary>
		string ResourcePath(string key)
		{
			return "Master/" + _dir + "/" + key;
		}
		public void Load(string base_dir_name)
		{
		}
    }


}
