/*
 * Describes one playable character as a MessagePack record of 80 fields, indices 0 to 79:
 * identity, rarity, types, growth, battle parameters, skills, equipment, character quests,
 * awakening boards and texts. Many id fields have a matching in-memory link such as Role, Type or
 * CharacterQuest1, and reverse lists from other tables sit alongside. The characterQuest getter
 * walks the quest chain from CharacterQuest1 through each quest's OpenQuest1 to OpenQuest4 links
 * and caches the result in _characterQuest. The links must therefore be in place before its first
 * read.
 */
using System;
using System.Collections.Generic;
using MsgPack.Serialization;
using Network.Util;

namespace Master.Entity
{
	[Serializable()]
	public class Unit
	{

		/// <summary>
		/// Built by plain concatenation, so a model_name of "m01" gives "chara_image_m01", and a
		/// null model_name gives just "chara_image_".
		/// </summary>
		public string portraitAssetName
		{
			get
			{
				return "chara_image_" + model_name;
			}
		}

		// キャラクタークエスト
		public List<Quest> characterQuest
		{
			get
			{
				// The list is built on the first read and then reused. If CharacterQuest1 is still
				// null at that moment, the cached list stays empty even after the link is set
				// later.
				if ( this._characterQuest == null )
				{
					// このクエストに登場するクエストを検索
					this._characterQuest = new List<Quest>();
					// CharacterQuest1 is the only starting point; CharacterQuest2 and
					// CharacterQuest3 enter the list only if the chain from the first quest
					// reaches them.
					this.Search( this.CharacterQuest1 );
				}
				return this._characterQuest;
			}
		}

		/// <summary>
		/// Depth-first walk: adds the quest, then recurses into each non-null OpenQuest link in
		/// slot order 1 to 4. There is no visited check, so a quest reachable by two paths is added
		/// once per path. The links must not loop back to an earlier quest, or the recursion does
		/// not stop.
		/// </summary>
		private void Search( Quest quest )
		{
			if (quest == null) return;

			// Example: if A opens B and C, and B opens D, the list comes out as A, B, D, C.
			this._characterQuest.Add( quest );

			if ( quest.OpenQuest1 != null ) this.Search( quest.OpenQuest1 );
			if ( quest.OpenQuest2 != null ) this.Search( quest.OpenQuest2 );
			if ( quest.OpenQuest3 != null ) this.Search( quest.OpenQuest3 );
			if ( quest.OpenQuest4 != null ) this.Search( quest.OpenQuest4 );
		}

		/// <summary>
		/// The MessagePackMember indices, not the declaration order, fix each field's place in the
		/// packed data, so renumbering or reusing an index breaks reading of existing data.
		/// </summary>
		[MessagePackMember(0)] // id
		public int id;

		[MessagePackMember(1)] // キャラクター名
		public string name;

		[MessagePackMember(2)] // シラブル
		public string syllabary;

		[MessagePackMember(3)] // modle
		public string model_name;

		[MessagePackMember(4)] // ガチャで排出されるかのフラグ
		public bool is_gettable;

		[MessagePackMember(5)]
		public int rarity;

		[MessagePackMember(6)]
		public int sub_rarity;

		[MessagePackMember(7)] // ロール
		public int role_id;

		[MessagePackMember(8)] // タイプ
		public int type_id;

		[MessagePackMember(9)] // タイプ2
		public int type_2_id;

		[MessagePackMember(10)] // タイプ3
		public int type_3_id;

		[MessagePackMember(11)] // タイプ4
		public int type_4_id;

		[MessagePackMember(12)] // 性別
		public int sex_id;

		[MessagePackMember(13)] // 成長タイプ参照先
		public int grow_type_id;

		/// <summary>
		/// This refers to another unit by id only; unlike most references here, there is no linked
		/// Unit field for it.
		/// </summary>
		[MessagePackMember(14)] // 進化後ユニットID
		public int evolved_unit_id;

		[MessagePackMember(15)] // 進化素材参照先
		public int evolution_cost_id;

		[MessagePackMember(16)] // バリエーション
		public int variation;

		[MessagePackMember(17)] // 音声
		public int voice;

		[MessagePackMember(18)] // 図鑑
		public int library;

		/// <summary>
		/// MP has a maximum and an initial value. HP, attack, defence and magic defence each come
		/// as a pair for the first and the maximum level, while agility and movement are single
		/// values.
		/// </summary>
		[MessagePackMember(19)] // 最大MP
		public int param_mp_max;

		[MessagePackMember(20)] // 初期MP
		public int param_mp_initialize;

		[MessagePackMember(21)] // HP 初期レベル時	
		public int param_hp_level_1;

		[MessagePackMember(22)] // HP 最大レベル時
		public int param_hp_level_max;

		[MessagePackMember(23)] // 攻撃 初期レベル時
		public int param_str_level_1;

		[MessagePackMember(24)] // 攻撃 最大レベル時
		public int param_str_level_max;

		[MessagePackMember(25)] // 防御 初期レベル時
		public int param_def_level_1;

		[MessagePackMember(26)] // 防御 最大レベル時
		public int param_def_level_max;

		[MessagePackMember(27)] // 魔防 初期レベル時
		public int param_mdef_level_1;

		[MessagePackMember(28)] // 魔防 最大レベル時	
		public int param_mdef_level_max;

		[MessagePackMember(29)] // 素早さ
		public int param_agi;

		[MessagePackMember(30)] // 移動力	
		public int param_mov;

		[MessagePackMember(31)] // カウンター
		public int param_counter_ratio_id;

		[MessagePackMember(32)] // 盾
		public int param_block_rate;

		[MessagePackMember(33)] // 回避率
		public int param_evasion_rate;

		[MessagePackMember(34)] // 飛び越え 0:false 1:true
		public bool can_leap;

		[MessagePackMember(35)] // 移動タイプ
		public int move_type_id;

		/// <summary>
		/// Width and height, in grid squares, of the area the unit occupies.
		/// </summary>
		[MessagePackMember(36)] // 占有升目の大きさ（幅）
		public int occupied_square_x;

		[MessagePackMember(37)] // 占有升目の大きさ（高さ）
		public int occupied_square_y;

		[MessagePackMember(38)] // 概念効果耐性
		public int param_penetration_regist_rate;

		[MessagePackMember(39)] // 通常スキル演出ID
		public int normal_skill_vfx;

		[MessagePackMember(40)] // 通常スキルID
		public int normal_skill_id;

		[MessagePackMember(41)] // アクティブスキル1
		public int active_skill_1_id;

		[MessagePackMember(42)] // アクティブスキル2
		public int active_skill_2_id;

		[MessagePackMember(43)] // AIスキル1
		public int auto_skill_1_id;

		[MessagePackMember(44)] // AIスキル2
		public int auto_skill_2_id;

		[MessagePackMember(45)] // AIスキル3
		public int auto_skill_3_id;

		[MessagePackMember(46)] // AIスキル4
		public int auto_skill_4_id;

		[MessagePackMember(47)] // 覚醒時AIスキル1
		public int enhanced_auto_skill_1_id;

		[MessagePackMember(48)] // 覚醒時AIスキル2
		public int enhanced_auto_skill_2_id;

		[MessagePackMember(49)] // 覚醒時AIスキル3
		public int enhanced_auto_skill_3_id;

		[MessagePackMember(50)] // 覚醒時AIスキル4
		public int enhanced_auto_skill_4_id;

		[MessagePackMember(51)] // 武器装備カテゴリー
		public int weapon_equipment_category_id;

		[MessagePackMember(52)] // プロテクター装備カテゴリー
		public int protector_equipment_category_id;

		[MessagePackMember(53)] // アクセサリー装備カテゴリー
		public int equipment_unit_type_id;

		[MessagePackMember(54)] // 装備スロット解放コスト
		public int equipment_slot_release_cost_id;

		[MessagePackMember(55)] // 装備特性Lv.上限解放コスト
		public int enhancement_cost_golds;

		[MessagePackMember(56)] // AIスクリプトファイル名
		public string ai_script;

		[MessagePackMember(57)] // 行動カットファイル名
		public string behaviour_script;

		/// <summary>
		/// Quest ids and unlock levels come in three pairs, indices 58 to 63; the levels are only
		/// stored, and nothing in this class compares them to a unit's level.
		/// </summary>
		[MessagePackMember(58)] // キャラクタークエストID #1
		public int character_quest_1_id;

		[MessagePackMember(59)] // キャラクタークエスト#1開放キャラクター育成レベル
		public int character_quest_1_level;

		[MessagePackMember(60)] // キャラクタークエストID #2
		public int character_quest_2_id;

		[MessagePackMember(61)] // キャラクタークエスト#2開放キャラクター育成レベル
		public int character_quest_2_level;

		[MessagePackMember(62)] // キャラクタークエストID #3
		public int character_quest_3_id;

		[MessagePackMember(63)] // キャラクタークエスト#3開放キャラクター育成レベル
		public int character_quest_3_level;

		[MessagePackMember(64)] // 心アイテム
		public int spirit_item_id;

		[MessagePackMember(65)] // 消費数
		public int spirit_item_value;

		/// <summary>
		/// The ten awakening board pattern ids, indices 66 to 75, have no link fields in this
		/// class.
		/// </summary>
		[MessagePackMember(66)] // 覚醒ボードパターン1
		public int awaking_board_id_1;

		[MessagePackMember(67)] // 覚醒ボードパターン2
		public int awaking_board_id_2;

		[MessagePackMember(68)] // 覚醒ボードパターン3
		public int awaking_board_id_3;

		[MessagePackMember(69)] // 覚醒ボードパターン4
		public int awaking_board_id_4;

		[MessagePackMember(70)] // 覚醒ボードパターン5
		public int awaking_board_id_5;

		[MessagePackMember(71)] // 覚醒ボードパターン6
		public int awaking_board_id_6;

		[MessagePackMember(72)] // 覚醒ボードパターン7
		public int awaking_board_id_7;

		[MessagePackMember(73)] // 覚醒ボードパターン8
		public int awaking_board_id_8;

		[MessagePackMember(74)] // 覚醒ボードパターン9
		public int awaking_board_id_9;

		[MessagePackMember(75)] // 覚醒ボードパターン10
		public int awaking_board_id_10;

		[MessagePackMember(76)] // キャラクター情報
		public string flavor;

		[MessagePackMember(77)] // 声優音源ファイル名
		public string voice_name;

		[MessagePackMember(78)] // 声優名
		public string voice_actor;

		[MessagePackMember(79)] // ガチャ用セリフ
		public string gatcha_text;

		/// <summary>
		/// The links below are not packed; they carry resolved objects for the id fields above and
		/// stay null until something assigns them.
		/// </summary>
		[NonSerialized]
		public UnitRole Role;
		[NonSerialized]
		public UnitRarity Rarity;
		[NonSerialized]
		public UnitType Type;
		[NonSerialized]
		public UnitType Type2;
		[NonSerialized]
		public UnitType Type3;
		[NonSerialized]
		public UnitType Type4;
		[NonSerialized] // 仕様書参照
		public UnitSexType Sex;
		[NonSerialized] // 仕様書参照
		public UnitGrowType GrowType;
		[NonSerialized]
		public UnitEvolutionCost EvolutionCost;
		[NonSerialized]
		public UnitMoveType MoveType;
		[NonSerialized]
		public UnitActiveSkill NormalSkill;
		[NonSerialized]
		public UnitActiveSkill ActiveSkill1;
		[NonSerialized]
		public UnitActiveSkill ActiveSkill2;
		[NonSerialized]
		public UnitAutoSkill AutoSkill1;
		[NonSerialized]
		public UnitAutoSkill AutoSkill2;
		[NonSerialized]
		public UnitAutoSkill AutoSkill3;
		[NonSerialized]
		public UnitAutoSkill AutoSkill4;
		[NonSerialized]
		public UnitAutoSkill EnhancedAutoSkill1;
		[NonSerialized]
		public UnitAutoSkill EnhancedAutoSkill2;
		[NonSerialized]
		public UnitAutoSkill EnhancedAutoSkill3;
		[NonSerialized]
		public UnitAutoSkill EnhancedAutoSkill4;
		[NonSerialized]
		public Quest CharacterQuest1;
		[NonSerialized]
		public Quest CharacterQuest2;
		[NonSerialized]
		public Quest CharacterQuest3;
		[NonSerialized]
		public Item SpiritItem;
		[NonSerialized]
		public UnitEquipementSlotCost EquipmentSlotReleaseCost;
		[NonSerialized]
		public UnitSkillVfx NormalSkillVfx;
		[NonSerialized]
		public UnitCounterRatio ParamCounterRatio;
		/// <summary>
		/// Reverse lists each hold the rows of another table that point at this unit through one
		/// specific slot. A unit rewarded in slot 2 of an arena ranking reward therefore appears
		/// only in the _by_unit_2_id list.
		/// </summary>
		[NonSerialized]
		public List<ArenaRankingReward> ArenaRankingRewards_by_unit_1_id;
		[NonSerialized]
		public List<ArenaRankingReward> ArenaRankingRewards_by_unit_2_id;
		[NonSerialized]
		public List<ArenaRankingReward> ArenaRankingRewards_by_unit_3_id;
		[NonSerialized]
		public List<ArenaRankingReward> ArenaRankingRewards_by_unit_4_id;
		[NonSerialized]
		public List<ArenaSpec> ArenaSpecs_by_bonus_unit_1_id;
		[NonSerialized]
		public List<ArenaSpec> ArenaSpecs_by_bonus_unit_2_id;
		[NonSerialized]
		public List<ArenaSpec> ArenaSpecs_by_bonus_unit_3_id;
		[NonSerialized]
		public List<ArenaSpec> ArenaSpecs_by_bonus_unit_4_id;
		[NonSerialized]
		public List<ArenaSpec> ArenaSpecs_by_bonus_unit_5_id;
		[NonSerialized]
		public List<ArenaSpec> ArenaSpecs_by_bonus_unit_6_id;
		[NonSerialized]
		public List<ArenaSpec> ArenaSpecs_by_bonus_unit_7_id;
		[NonSerialized]
		public List<ArenaSpec> ArenaSpecs_by_bonus_unit_8_id;
		[NonSerialized]
		public List<ArenaSpec> ArenaSpecs_by_bonus_unit_9_id;
		[NonSerialized]
		public List<ArenaSpec> ArenaSpecs_by_bonus_unit_10_id;
		[NonSerialized]
		public List<ArenaTierReward> ArenaTierRewards_by_unit_1_id;
		[NonSerialized]
		public List<ArenaTierReward> ArenaTierRewards_by_unit_2_id;
		[NonSerialized]
		public List<ArenaTierReward> ArenaTierRewards_by_unit_3_id;
		[NonSerialized]
		public List<ArenaTierReward> ArenaTierRewards_by_unit_4_id;
		[NonSerialized]
		public List<InitialDatum> InitialData_by_unit_id;
		[NonSerialized]
		public List<UnitLotteryRewardSet> UnitLotteryRewardSets_by_unit_1_id;
		[NonSerialized]
		public List<UnitLotteryRewardSet> UnitLotteryRewardSets_by_unit_2_id;
		[NonSerialized]
		public List<UnitLotteryRewardSet> UnitLotteryRewardSets_by_unit_3_id;
		[NonSerialized]
		public List<UnitLotteryRewardSet> UnitLotteryRewardSets_by_unit_4_id;
		[NonSerialized]
		public List<UnitLotteryRewardSet> UnitLotteryRewardSets_by_unit_5_id;
		[NonSerialized]
		public List<QuestRewardSet> QuestRewardSets_by_unit_1_id;
		[NonSerialized]
		public List<QuestTrialRewardSet> QuestTrialRewardSets_by_unit_1_id;

		/// <summary>
		/// A static constructor runs once, before the first Unit is created or a static member is
		/// used, so MsgPackManager.PrepareType is called for Unit ahead of any instance.
		/// </summary>
		static Unit()
		{
			MsgPackManager.PrepareType<Unit>();
		}

		/// <summary>
		/// Cache for characterQuest: null means not built yet. It is never cleared, so later
		/// changes to the quest links do not show in it.
		/// </summary>
		private List<Quest> _characterQuest = null;	// キャラクタークエスト一覧

	}
}
