/*
 * Holds static, in-memory tables of master records, one class per table, each exposing the same
 * rows three ways: a List, an Array and a Dictionary keyed by int id. Id lookups read the
 * Dictionary, most GetBy filters walk the Array, and each filter returns a fresh list of matching
 * rows in stored order, empty when nothing matches. A few classes add derived queries: the gacha
 * specs available now, the highest and next rank or level, and a login-bonus lookup that tolerates
 * missing ids. Every field is public and static, so all callers share the same rows, and the
 * fields must be assigned before any query runs or a NullReferenceException is thrown.
 */
using Game.Utility;
using MessagePack;
using System;
using System.Collections.Generic;
using Game;

namespace Master
{
	/// <summary>ガチャコース</summary>
	public class GachaCourses
	{
		/// <summary>
		/// The three fields are separate references. The filters read Array and GetById reads
		/// Dictionary, so both must be set and hold the same rows for the two kinds of query to
		/// agree.
		/// </summary>
		public static List<Entity.GachaCourse> List;
		public static Entity.GachaCourse[] Array;
		public static Dictionary<int, Entity.GachaCourse> Dictionary;
		/// <summary>
		/// Id 0 is treated as no reference and yields null without touching Dictionary. Any other
		/// id absent from Dictionary throws KeyNotFoundException rather than returning null. For
		/// example, GetById(0) is null, while GetById(7) with no row 7 throws.
		/// </summary>
		public static Entity.GachaCourse GetById(int id) { return id == 0 ? null : Dictionary[id]; }
		/// <summary>ガチャ仕様ID{gacha_specs.id}</summary>
		public static List<Entity.GachaCourse> GetByGachaSpecId(int param) { var results = new List<Entity.GachaCourse>(); for (var i = 0; i < Array.Length; i++) { if (Array[i].gacha_spec_id == param) results.Add(Array[i]); } return results; }
		/// <summary>コストタイプ</summary>
		public static List<Entity.GachaCourse> GetByCostType(Entity.GachaCostType param) { var results = new List<Entity.GachaCourse>(); for (var i = 0; i < Array.Length; i++) { if (Array[i].cost_type == param) results.Add(Array[i]); } return results; }
		/// <summary>（チケット利用時）テーブルID{item.id}</summary>
		public static List<Entity.GachaCourse> GetByCostItemId(int param) { var results = new List<Entity.GachaCourse>(); for (var i = 0; i < Array.Length; i++) { if (Array[i].cost_item_id == param) results.Add(Array[i]); } return results; }
		/// <summary>ガチャ内容テーブルID{gacha_table.id}</summary>
		public static List<Entity.GachaCourse> GetByGachaTableId(int param) { var results = new List<Entity.GachaCourse>(); for (var i = 0; i < Array.Length; i++) { if (Array[i].gacha_table_id == param) results.Add(Array[i]); } return results; }
		/// <summary>初回引ガチャ内容ID{gacha_table.id}</summary>
		public static List<Entity.GachaCourse> GetByFirstDrawGachaTableId(int param) { var results = new List<Entity.GachaCourse>(); for (var i = 0; i < Array.Length; i++) { if (Array[i].first_draw_gacha_table_id == param) results.Add(Array[i]); } return results; }
		/// <summary>購入回数制限タイプ</summary>
		public static List<Entity.GachaCourse> GetByPurchaseCountLimitType(Entity.GachaCountType param) { var results = new List<Entity.GachaCourse>(); for (var i = 0; i < Array.Length; i++) { if (Array[i].purchase_count_limit_type == param) results.Add(Array[i]); } return results; }
	}
	/// <summary>ガチャ中身</summary>
	public class GachaItemTables
	{
		/// <summary>
		/// Same layout as the other tables: the single filter below scans Array, and GetById reads
		/// Dictionary.
		/// </summary>
		public static List<Entity.GachaItemTable> List;
		public static Entity.GachaItemTable[] Array;
		public static Dictionary<int, Entity.GachaItemTable> Dictionary;
		/// <summary>
		/// Zero maps to null, but a nonzero missing id throws, so callers holding ids that may not
		/// be in the table need their own check first.
		/// </summary>
		public static Entity.GachaItemTable GetById(int id) { return id == 0 ? null : Dictionary[id]; }
		/// <summary>アイテム種別</summary>
		public static List<Entity.GachaItemTable> GetByItemType(Entity.GachaItemType param) { var results = new List<Entity.GachaItemTable>(); for (var i = 0; i < Array.Length; i++) { if (Array[i].item_type == param) results.Add(Array[i]); } return results; }
	}
	/// <summary>ガチャ情報</summary>
	public class GachaSpecs
	{
		public static List<Entity.GachaSpec> List;
		public static Entity.GachaSpec[] Array;
		public static Dictionary<int, Entity.GachaSpec> Dictionary;
		public static Entity.GachaSpec GetById(int id) { return id == 0 ? null : Dictionary[id]; }
		/// <summary>ガチャ種類</summary>
		public static List<Entity.GachaSpec> GetByType(Entity.GachaType param) { var results = new List<Entity.GachaSpec>(); for (var i = 0; i < Array.Length; i++) { if (Array[i].type == param) results.Add(Array[i]); } return results; }

		/// <summary>
		/// Rebuilt on every read: each get rescans List, calls the date check once per row and
		/// sorts again, so repeated access repeats all of that work.
		/// </summary>
		public static List<Entity.GachaSpec> AvaiableList
		{
			get
			{
				var results = new List<Entity.GachaSpec>();
				// Iterates List, not Array, so this property depends on List being assigned even
				// when Array is.
				foreach (var row in List)
				{
					// TICKET specs are dropped before the date test, so they never appear here
					// whatever their dates are.
					if (row.type == Entity.GachaType.TICKET) continue;
					// A row is kept only when DateUtility.WithInStartEnd returns true for that
					// row's own start_date and end_date.
					if (DateUtility.WithInStartEnd(row.start_date, row.end_date))
					{
						results.Add(row);
					}
				}

				// Callers receive the list produced by the Sort extension, called with true as its
				// first argument and keyed on each spec's sort field.
				return results.Sort(true, obj => obj.sort);
			}
		}
	}
	/// <summary>ガチャ基本情報</summary>
	public class GachaTables
	{
		public static List<Entity.GachaTable> List;
		public static Entity.GachaTable[] Array;
		public static Dictionary<int, Entity.GachaTable> Dictionary;
		/// <summary>
		/// This table offers only id lookup. No filter here scans its Array.
		/// </summary>
		public static Entity.GachaTable GetById(int id) { return id == 0 ? null : Dictionary[id]; }
	}
	/// <summary>ギルドマスターセリフ</summary>
	public class GuildMasterSpeechs
	{
		/// <summary>
		/// GetByAreaId returns every speech row whose area_id equals the argument, in Array order.
		/// An area with no rows gives an empty list, not null.
		/// </summary>
		public static List<Entity.GuildMasterSpeech> List;
		public static Entity.GuildMasterSpeech[] Array;
		public static Dictionary<int, Entity.GuildMasterSpeech> Dictionary;
		public static Entity.GuildMasterSpeech GetById(int id) { return id == 0 ? null : Dictionary[id]; }
		/// <summary>エリアID</summary>
		public static List<Entity.GuildMasterSpeech> GetByAreaId(int param) { var results = new List<Entity.GuildMasterSpeech>(); for (var i = 0; i < Array.Length; i++) { if (Array[i].area_id == param) results.Add(Array[i]); } return results; }
	}
	/// <summary>ランク別必要経験値表</summary>
	public class HunterRankTables
	{
		/// <summary>
		/// The rank helpers below search List by hunter_rank value rather than using Dictionary, so
		/// they work with rank numbers, not row ids.
		/// </summary>
		public static List<Entity.HunterRankTable> List;
		public static Entity.HunterRankTable[] Array;
		public static Dictionary<int, Entity.HunterRankTable> Dictionary;
		public static Entity.HunterRankTable GetById(int id) { return id == 0 ? null : Dictionary[id]; }

		/// <summary>
		/// Linear search over List that returns the first row whose hunter_rank equals rank, or
		/// null when none does. Unlike GetById it never throws on a missing value, and if two rows
		/// share a rank, the one earlier in List wins.
		/// </summary>
		public static Entity.HunterRankTable GetByRank(int rank)
		{
			return List.Find(table => table.hunter_rank == rank);
		}

		public static Entity.HunterRankTable GetNextRank(int rank)
		{
			// Looks only for exactly rank + 1, so a gap in the table returns null even when higher
			// ranks exist. With rows for ranks 1, 2 and 4, GetNextRank(2) is null.
			return List.Find(obj => obj.hunter_rank == rank + 1);
		}

		public static Entity.HunterRankTable GetMaxRank()
		{
			// The top row is taken as the last element of the list that Sort yields, keyed on
			// hunter_rank with true as its first argument. This sort runs on every call, including
			// each call made through IsMaxRank.
			var ranks = List.Sort(true, obj => obj.hunter_rank);
			// Guards the index below: with no rows, ranks.Count - 1 would be -1 and indexing would
			// throw.
			if (ranks.Count == 0)
				return null;
			return ranks[ranks.Count - 1];
		}

		public static bool IsMaxRank(int rank)
		{
			var maxRank = GetMaxRank();
			// An empty table makes every rank return false, rather than treating any rank as the
			// maximum.
			if (maxRank == null)
				return false;
			// Ranks beyond the top also count as maximum. If the top row's hunter_rank is 50,
			// ranks 50 and 51 return true and 49 returns false.
			return rank >= maxRank.hunter_rank;
		}
	}
	/// <summary>ハンタータスク</summary>
	public class HunterTasks
	{
		/// <summary>
		/// GetByOpenHunterTask1Id through 4 and GetByQuest1Id through 8 each test one numbered
		/// column only. Finding every task that references an id in any slot means calling each of
		/// them and merging the results, and a task using the id in two slots then appears twice.
		/// </summary>
		public static List<Entity.HunterTask> List;
		public static Entity.HunterTask[] Array;
		public static Dictionary<int, Entity.HunterTask> Dictionary;
		public static Entity.HunterTask GetById(int id) { return id == 0 ? null : Dictionary[id]; }
		/// <summary>対象エリア</summary>
		public static List<Entity.HunterTask> GetByAreaId(int param) { var results = new List<Entity.HunterTask>(); for (var i = 0; i < Array.Length; i++) { if (Array[i].area_id == param) results.Add(Array[i]); } return results; }
		/// <summary>開放ハンタータスク1{hunter_task.id}</summary>
		public static List<Entity.HunterTask> GetByOpenHunterTask1Id(int param) { var results = new List<Entity.HunterTask>(); for (var i = 0; i < Array.Length; i++) { if (Array[i].open_hunter_task_1_id == param) results.Add(Array[i]); } return results; }
		/// <summary>開放ハンタータスク2{hunter_task.id}</summary>
		public static List<Entity.HunterTask> GetByOpenHunterTask2Id(int param) { var results = new List<Entity.HunterTask>(); for (var i = 0; i < Array.Length; i++) { if (Array[i].open_hunter_task_2_id == param) results.Add(Array[i]); } return results; }
		/// <summary>開放ハンタータスク3{hunter_task.id}</summary>
		public static List<Entity.HunterTask> GetByOpenHunterTask3Id(int param) { var results = new List<Entity.HunterTask>(); for (var i = 0; i < Array.Length; i++) { if (Array[i].open_hunter_task_3_id == param) results.Add(Array[i]); } return results; }
		/// <summary>開放ハンタータスク4{hunter_task.id}</summary>
		public static List<Entity.HunterTask> GetByOpenHunterTask4Id(int param) { var results = new List<Entity.HunterTask>(); for (var i = 0; i < Array.Length; i++) { if (Array[i].open_hunter_task_4_id == param) results.Add(Array[i]); } return results; }
		/// <summary>報酬アイテム1</summary>
		public static List<Entity.HunterTask> GetByItem1Type(Entity.ShopItemType param) { var results = new List<Entity.HunterTask>(); for (var i = 0; i < Array.Length; i++) { if (Array[i].item_1_type == param) results.Add(Array[i]); } return results; }
		/// <summary>報酬アイテム2</summary>
		public static List<Entity.HunterTask> GetByItem2Type(Entity.ShopItemType param) { var results = new List<Entity.HunterTask>(); for (var i = 0; i < Array.Length; i++) { if (Array[i].item_2_type == param) results.Add(Array[i]); } return results; }
		/// <summary>報酬アイテム3</summary>
		public static List<Entity.HunterTask> GetByItem3Type(Entity.ShopItemType param) { var results = new List<Entity.HunterTask>(); for (var i = 0; i < Array.Length; i++) { if (Array[i].item_3_type == param) results.Add(Array[i]); } return results; }
		/// <summary>クエスト1{quest_scripts.id}</summary>
		public static List<Entity.HunterTask> GetByQuest1Id(int param) { var results = new List<Entity.HunterTask>(); for (var i = 0; i < Array.Length; i++) { if (Array[i].quest_1_id == param) results.Add(Array[i]); } return results; }
		/// <summary>クエスト2{quest_scripts.id}</summary>
		public static List<Entity.HunterTask> GetByQuest2Id(int param) { var results = new List<Entity.HunterTask>(); for (var i = 0; i < Array.Length; i++) { if (Array[i].quest_2_id == param) results.Add(Array[i]); } return results; }
		/// <summary>クエスト3{quest_scripts.id}</summary>
		public static List<Entity.HunterTask> GetByQuest3Id(int param) { var results = new List<Entity.HunterTask>(); for (var i = 0; i < Array.Length; i++) { if (Array[i].quest_3_id == param) results.Add(Array[i]); } return results; }
		/// <summary>クエスト4{quest_scripts.id}</summary>
		public static List<Entity.HunterTask> GetByQuest4Id(int param) { var results = new List<Entity.HunterTask>(); for (var i = 0; i < Array.Length; i++) { if (Array[i].quest_4_id == param) results.Add(Array[i]); } return results; }
		/// <summary>クエスト5{quest_scripts.id}</summary>
		public static List<Entity.HunterTask> GetByQuest5Id(int param) { var results = new List<Entity.HunterTask>(); for (var i = 0; i < Array.Length; i++) { if (Array[i].quest_5_id == param) results.Add(Array[i]); } return results; }
		/// <summary>クエスト6{quest_scripts.id}</summary>
		public static List<Entity.HunterTask> GetByQuest6Id(int param) { var results = new List<Entity.HunterTask>(); for (var i = 0; i < Array.Length; i++) { if (Array[i].quest_6_id == param) results.Add(Array[i]); } return results; }
		/// <summary>クエスト7{quest_scripts.id}</summary>
		public static List<Entity.HunterTask> GetByQuest7Id(int param) { var results = new List<Entity.HunterTask>(); for (var i = 0; i < Array.Length; i++) { if (Array[i].quest_7_id == param) results.Add(Array[i]); } return results; }
		/// <summary>クエスト8{quest_scripts.id}</summary>
		public static List<Entity.HunterTask> GetByQuest8Id(int param) { var results = new List<Entity.HunterTask>(); for (var i = 0; i < Array.Length; i++) { if (Array[i].quest_8_id == param) results.Add(Array[i]); } return results; }
		/// <summary>前提クエストID{quest_scripts.id}</summary>
		public static List<Entity.HunterTask> GetByPremiseQuestId(int param) { var results = new List<Entity.HunterTask>(); for (var i = 0; i < Array.Length; i++) { if (Array[i].premise_quest_id == param) results.Add(Array[i]); } return results; }
		/// <summary>前提ハンターランク</summary>
		public static List<Entity.HunterTask> GetByPremiseHunterRank(int rank)
		{
			// Unlike the one-line filters, this one iterates List rather than Array and compares
			// premise_hunter_rank. The result keeps List order and is empty when no task matches.
			var results = new List<Entity.HunterTask>();
			foreach (var row in List)
			{
				if (row.premise_hunter_rank == rank)
				{
					results.Add(row);
				}
			}
			return results;
		}
	}
	/// <summary>ミッション</summary>
	public class Missions
	{
		/// <summary>
		/// The type, rule type and reward item type filters each match a single column in Array
		/// order, so combining criteria means intersecting their result lists.
		/// </summary>
		public static List<Entity.Mission> List;
		public static Entity.Mission[] Array;
		public static Dictionary<int, Entity.Mission> Dictionary;
		public static Entity.Mission GetById(int id) { return id == 0 ? null : Dictionary[id]; }
		/// <summary>種類</summary>
		public static List<Entity.Mission> GetByType(Entity.MissionType param) { var results = new List<Entity.Mission>(); for (var i = 0; i < Array.Length; i++) { if (Array[i].type == param) results.Add(Array[i]); } return results; }
		/// <summary>ルール種類</summary>
		public static List<Entity.Mission> GetByRuleType(Entity.MissionRuleType param) { var results = new List<Entity.Mission>(); for (var i = 0; i < Array.Length; i++) { if (Array[i].rule_type == param) results.Add(Array[i]); } return results; }
		/// <summary>報酬アイテム種類</summary>
		public static List<Entity.Mission> GetByItemType(Entity.ShopItemType param) { var results = new List<Entity.Mission>(); for (var i = 0; i < Array.Length; i++) { if (Array[i].item_type == param) results.Add(Array[i]); } return results; }
	}
	/// <summary>初期データ</summary>
	public class InitialData
	{
		/// <summary>
		/// Each filter compares one reference column against param. Passing 0 returns every row
		/// whose column is 0, because 0 is special only to GetById.
		/// </summary>
		public static List<Entity.InitialDatum> List;
		public static Entity.InitialDatum[] Array;
		public static Dictionary<int, Entity.InitialDatum> Dictionary;
		public static Entity.InitialDatum GetById(int id) { return id == 0 ? null : Dictionary[id]; }
		/// <summary>クエスト{quest_scripts.id}</summary>
		public static List<Entity.InitialDatum> GetByQuestId(int param) { var results = new List<Entity.InitialDatum>(); for (var i = 0; i < Array.Length; i++) { if (Array[i].quest_id == param) results.Add(Array[i]); } return results; }
		/// <summary>アイテム{item.id}</summary>
		public static List<Entity.InitialDatum> GetByItemId(int param) { var results = new List<Entity.InitialDatum>(); for (var i = 0; i < Array.Length; i++) { if (Array[i].item_id == param) results.Add(Array[i]); } return results; }
		/// <summary>装備{equipment.id}</summary>
		public static List<Entity.InitialDatum> GetByEquipmentId(int param) { var results = new List<Entity.InitialDatum>(); for (var i = 0; i < Array.Length; i++) { if (Array[i].equipment_id == param) results.Add(Array[i]); } return results; }
		/// <summary>ユニット{unit.id}</summary>
		public static List<Entity.InitialDatum> GetByUnitId(int param) { var results = new List<Entity.InitialDatum>(); for (var i = 0; i < Array.Length; i++) { if (Array[i].unit_id == param) results.Add(Array[i]); } return results; }
	}

	/// <summary>必要経験値表</summary>
	public class PlayerExpTables
	{
		public static List<Entity.PlayerExpTable> List;
		public static Entity.PlayerExpTable[] Array;
		public static Dictionary<int, Entity.PlayerExpTable> Dictionary;
		public static Entity.PlayerExpTable GetById(int id) { return id == 0 ? null : Dictionary[id]; }

		/// <summary>
		/// Same first-match search as HunterRankTables.GetByRank, here on level. It returns null
		/// when no row has that level.
		/// </summary>
		public static Entity.PlayerExpTable GetByLevel(int level)
		{
			return List.Find(table => table.level == level);
		}

		public static Entity.PlayerExpTable GetNextLevel(int level)
		{
			// Requires a row for exactly level + 1, so at the top level, or across a gap in
			// levels, it returns null.
			return List.Find(obj => obj.level == level + 1);
		}

		public static Entity.PlayerExpTable GetMaxLevel()
		{
			// Takes the last element of the list Sort yields when keyed on level. An empty List
			// returns null through the check below instead of indexing at -1.
			var levels = List.Sort(true, obj => obj.level);
			if (levels.Count == 0)
				return null;
			return levels[levels.Count - 1];
		}
	}
	/// <summary>HCSHOP_ITEM</summary>
	public class HcShopItems
	{
		/// <summary>
		/// Rows can be grouped by shop_id or by lucky_box_id. Both filters return rows of this
		/// table, while LuckyBoxRewards has its own filter on a column of the same name.
		/// </summary>
		public static List<Entity.HcShopItem> List;
		public static Entity.HcShopItem[] Array;
		public static Dictionary<int, Entity.HcShopItem> Dictionary;
		public static Entity.HcShopItem GetById(int id) { return id == 0 ? null : Dictionary[id]; }
		/// <summary>SHOP_ID</summary>
		public static List<Entity.HcShopItem> GetByShopId(int param) { var results = new List<Entity.HcShopItem>(); for (var i = 0; i < Array.Length; i++) { if (Array[i].shop_id == param) results.Add(Array[i]); } return results; }
		/// <summary>ラッキーボックスID</summary>
		public static List<Entity.HcShopItem> GetByLuckyBoxId(int param) { var results = new List<Entity.HcShopItem>(); for (var i = 0; i < Array.Length; i++) { if (Array[i].lucky_box_id == param) results.Add(Array[i]); } return results; }
	}
	/// <summary>アイテム</summary>
	public class Items
	{
		public static List<Entity.Item> List;
		public static Entity.Item[] Array;
		public static Dictionary<int, Entity.Item> Dictionary;
		/// <summary>
		/// A lookup of 0 returns null, and a nonzero id not in Dictionary throws
		/// KeyNotFoundException. GetByType scans Array and returns matches in stored order.
		/// </summary>
		public static Entity.Item GetById(int id) { return id == 0 ? null : Dictionary[id]; }
		/// <summary>アイテム種類</summary>
		public static List<Entity.Item> GetByType(Entity.ItemType param) { var results = new List<Entity.Item>(); for (var i = 0; i < Array.Length; i++) { if (Array[i].type == param) results.Add(Array[i]); } return results; }
	}
	/// <summary>ログインボーナスマスタ</summary>
	public class LoginBonuses
	{
		/// <summary>
		/// Each of the ten GetByItemNType filters checks one slot. A bonus carrying the same type
		/// in several slots appears in each of those results, and collecting all bonuses that grant
		/// a type means merging the ten lists.
		/// </summary>
		public static List<Entity.LoginBonus> List;
		public static Entity.LoginBonus[] Array;
		public static Dictionary<int, Entity.LoginBonus> Dictionary;
		public static Entity.LoginBonus GetById(int id) { return id == 0 ? null : Dictionary[id]; }
		/// <summary>アイテム1</summary>
		public static List<Entity.LoginBonus> GetByItem1Type(Entity.ShopItemType param) { var results = new List<Entity.LoginBonus>(); for (var i = 0; i < Array.Length; i++) { if (Array[i].item_1_type == param) results.Add(Array[i]); } return results; }
		/// <summary>アイテム2</summary>
		public static List<Entity.LoginBonus> GetByItem2Type(Entity.ShopItemType param) { var results = new List<Entity.LoginBonus>(); for (var i = 0; i < Array.Length; i++) { if (Array[i].item_2_type == param) results.Add(Array[i]); } return results; }
		/// <summary>アイテム3</summary>
		public static List<Entity.LoginBonus> GetByItem3Type(Entity.ShopItemType param) { var results = new List<Entity.LoginBonus>(); for (var i = 0; i < Array.Length; i++) { if (Array[i].item_3_type == param) results.Add(Array[i]); } return results; }
		/// <summary>アイテム4</summary>
		public static List<Entity.LoginBonus> GetByItem4Type(Entity.ShopItemType param) { var results = new List<Entity.LoginBonus>(); for (var i = 0; i < Array.Length; i++) { if (Array[i].item_4_type == param) results.Add(Array[i]); } return results; }
		/// <summary>アイテム5</summary>
		public static List<Entity.LoginBonus> GetByItem5Type(Entity.ShopItemType param) { var results = new List<Entity.LoginBonus>(); for (var i = 0; i < Array.Length; i++) { if (Array[i].item_5_type == param) results.Add(Array[i]); } return results; }
		/// <summary>アイテム6</summary>
		public static List<Entity.LoginBonus> GetByItem6Type(Entity.ShopItemType param) { var results = new List<Entity.LoginBonus>(); for (var i = 0; i < Array.Length; i++) { if (Array[i].item_6_type == param) results.Add(Array[i]); } return results; }
		/// <summary>アイテム7</summary>
		public static List<Entity.LoginBonus> GetByItem7Type(Entity.ShopItemType param) { var results = new List<Entity.LoginBonus>(); for (var i = 0; i < Array.Length; i++) { if (Array[i].item_7_type == param) results.Add(Array[i]); } return results; }
		/// <summary>アイテム8</summary>
		public static List<Entity.LoginBonus> GetByItem8Type(Entity.ShopItemType param) { var results = new List<Entity.LoginBonus>(); for (var i = 0; i < Array.Length; i++) { if (Array[i].item_8_type == param) results.Add(Array[i]); } return results; }
		/// <summary>アイテム9</summary>
		public static List<Entity.LoginBonus> GetByItem9Type(Entity.ShopItemType param) { var results = new List<Entity.LoginBonus>(); for (var i = 0; i < Array.Length; i++) { if (Array[i].item_9_type == param) results.Add(Array[i]); } return results; }
		/// <summary>アイテム10</summary>
		public static List<Entity.LoginBonus> GetByItem10Type(Entity.ShopItemType param) { var results = new List<Entity.LoginBonus>(); for (var i = 0; i < Array.Length; i++) { if (Array[i].item_10_type == param) results.Add(Array[i]); } return results; }

		/// <summary>
		/// Unlike GetById, a missing id yields null instead of throwing, and 0 is not
		/// special-cased: it returns the row stored under key 0 if Dictionary has one, otherwise
		/// null.
		/// </summary>
		public static Entity.LoginBonus GetByIdSafe(int login_bonus_id)
		{
			Entity.LoginBonus reward = null;
			// The bool from TryGetValue is ignored. On a miss, TryGetValue sets reward to its
			// default, null, so that is what the method returns.
			Dictionary.TryGetValue(login_bonus_id, out reward);
			return reward;
		}
	}
	/// <summary>ラッキーボックス中身</summary>
	public class LuckyBoxRewards
	{
		/// <summary>
		/// GetByLuckyBoxId collects all reward rows sharing one lucky_box_id, in Array order. An id
		/// with no rows gives an empty list, not an exception.
		/// </summary>
		public static List<Entity.LuckyBoxReward> List;
		public static Entity.LuckyBoxReward[] Array;
		public static Dictionary<int, Entity.LuckyBoxReward> Dictionary;
		public static Entity.LuckyBoxReward GetById(int id) { return id == 0 ? null : Dictionary[id]; }
		/// <summary>ラッキーボックスID{lucky_box_list.id}</summary>
		public static List<Entity.LuckyBoxReward> GetByLuckyBoxId(int param) { var results = new List<Entity.LuckyBoxReward>(); for (var i = 0; i < Array.Length; i++) { if (Array[i].lucky_box_id == param) results.Add(Array[i]); } return results; }
		/// <summary>アイテム種類</summary>
		public static List<Entity.LuckyBoxReward> GetByItemType(Entity.ShopItemType param) { var results = new List<Entity.LuckyBoxReward>(); for (var i = 0; i < Array.Length; i++) { if (Array[i].item_type == param) results.Add(Array[i]); } return results; }
	}
	/// <summary>ラッキーボックスリスト</summary>
	public class LuckyBoxes
	{
		public static List<Entity.LuckyBox> List;
		public static Entity.LuckyBox[] Array;
		public static Dictionary<int, Entity.LuckyBox> Dictionary;
		/// <summary>
		/// Only id lookup is provided here. The lucky_box_id columns in HcShopItems and
		/// LuckyBoxRewards are filtered through their own GetByLuckyBoxId methods.
		/// </summary>
		public static Entity.LuckyBox GetById(int id) { return id == 0 ? null : Dictionary[id]; }
	}
}
