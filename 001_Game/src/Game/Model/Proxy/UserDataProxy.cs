/*
 * Holds the signed-in player's server-side state as one UserData record behind a singleton and
 * answers game queries against it. Initialize replaces the collections it lists with zero-length
 * arrays and the single-record fields with fresh objects, so most lookups can loop before any
 * server data arrives. The setters swap whole arrays, or the whole record, in one assignment. Most
 * lookups scan an array from the start and return the first match, often wrapped in a new proxy
 * object, or null or a blank placeholder on a miss. Some answers also read Master tables, Consts
 * values and local Prefs, such as the selected deck position and notification settings.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using Network.Api;
using Engine.Common;
using Engine.Platforms.Unity;
using Master;
using Master.Entity;

namespace Game.Model.Proxy
{
	/// <summary>
	/// There is one shared instance, reached through UserDataProxy.instance as the lucky box
	/// properties and UserDeckProxy.Rebuild do. The constructor is private, so callers cannot
	/// create a second copy.
	/// </summary>
	public class UserDataProxy : Singleton<UserDataProxy>
	{
		/// <summary>
		/// This is the single backing record for nearly every property below, so replacing it
		/// through userData changes what all of them return at once.
		/// </summary>
		private UserData _userData = new UserData ();
		/// <summary>
		/// The unlock proxy lives outside _userData, so ToJson does not include it and only
		/// Initialize replaces it.
		/// </summary>
		private UserUnlockProxy _unlock = new UserUnlockProxy ();

		private UserDataProxy ()
		{
			// Running Initialize here means the instance starts with empty arrays rather than
			// nulls.
			Initialize ();
		}

		/// <summary>
		/// Initialize can be called again to discard the current player's state. It builds a new
		/// UserData instead of clearing the old one, so a caller still holding the old record or
		/// one of its arrays keeps seeing the old values.
		/// </summary>
		public void Initialize ()
		{
			_userData = new UserData ();
			_userData.user = new User ();
			// These are zero-length arrays rather than null, so foreach loops and Length checks in
			// the lookups below work before the first server response.
			_userData.user_worlds = new UserWorld[0];
			_userData.user_areas = new UserArea[0];
			_userData.user_area_spots = new UserAreaSpot[0];
			_userData.user_quests = new UserQuest[0];
			_userData.user_units = new UserUnit[0];
			_userData.user_decks = new UserDeck[0];
			_userData.user_unit_collections = new UserUnitCollection[0];
			_userData.user_items = new UserItem[0];
			_userData.user_equipments = new UserEquipment[0];
			_userData.user_unit_equipments = new UserUnitEquipment[0];
			_userData.user_unit_awaking_boards = new UserUnitAwakingBoard[0];
			_userData.user_shop_items = new UserShopItem[0];
			_userData.user_hc_shop_items = new UserHcShopItem[0];
			_userData.user_presents = new UserPresent[0];
			_userData.user_present_histories = new UserPresentHistory[0];
			_userData.user_battle = new UserBattle ();
			_userData.user_arena = new UserArena ();
			_userData.user_arena_battle = new UserArenaBattle ();
			_userData.user_arena_deck = new UserArenaDeck ();
			_userData.user_dungeon = new UserDungeon ();
			_userData.user_hunter_tasks = new UserHunterTask[0];
			_userData.user_follows = new UserProfile[0];
			_userData.user_helpers = new UserProfile[0];
			_userData.user_score = new UserScore ();
			_userData.user_gachas = new UserGacha[0];
			_userData.user_missions = new UserMission[0];
			_userData.user_login_bonuses = new UserLoginBonus[0];
			_userData.user_lock = new UserLock ();
			_userData.user_banners = new UserBanner[0];
			// The unlock proxy is recreated as well, which drops whatever it held.
			_unlock = new UserUnlockProxy ();
		}

		public string ToJson ()
		{
			// Unity's JsonUtility serializes the whole current record. The unlock proxy and the
			// values kept in Prefs are not part of the output.
			return JsonUtility.ToJson (userData);
		}

		/*
		 * プロパティ
		 */

		// ユーザーデータをそのまま返却
		public UserData userData {
			get {
				return _userData;
			}
			set {
				// Assigning a new UserData replaces the record behind every property below in one
				// step.
				_userData = value;
			}
		}

		// プレイヤー情報
		public User user {
			get {
				return _userData.user;
			}
			set {
				_userData.user = value;
			}
		}

		// ユーザーワールド
		public UserWorld[] userWorlds {
			get {
				return _userData.user_worlds;
			}
			set {
				// The array setters store the array exactly as given. A null stored here is not
				// turned into an empty array, so the loops below would throw a
				// NullReferenceException on it.
				_userData.user_worlds = value;
			}
		}

		// ユーザーエリア
		public UserArea[] userAreas {
			get {
				return _userData.user_areas;
			}
			set {
				_userData.user_areas = value;
			}
		}

		// ユーザースポット
		public UserAreaSpot[] userAreaSpots {
			get {
				return _userData.user_area_spots;
			}
			set {
				_userData.user_area_spots = value;
			}
		}

		// ユーザークエスト
		public UserQuest[] userQuests {
			get {
				return _userData.user_quests;
			}
			set {
				_userData.user_quests = value;
			}
		}

		// ユーザーキャラクター
		public UserUnit[] userUnits {
			get {
				return _userData.user_units;
			}
			set {
				_userData.user_units = value;
			}
		}

		// ユーザー部隊
		public UserDeck[] userDecks {
			get {
				return _userData.user_decks;
			}
			set {
				_userData.user_decks = value;
			}
		}

		// ユーザー武具図鑑情報
		public UserUnitCollection[] userUnitsCollections {
			get {
				return _userData.user_unit_collections;
			}
			set {
				_userData.user_unit_collections = value;
			}
		}

		// ユーザーアイテム
		public UserItem[] userItems {
			get {
				return _userData.user_items;
			}
			set {
				_userData.user_items = value;
			}
		}

		// ユーザー装備品
		public UserEquipment[] userEquipment {
			get {
				return _userData.user_equipments;
			}
			set {
				_userData.user_equipments = value;
			}
		}

		// ユーザー武具（キャラクター装備装備済み）
		public UserUnitEquipment[] userUnitEquipments {
			get {
				return _userData.user_unit_equipments;
			}
			set {
				_userData.user_unit_equipments = value;
			}
		}

		// ユーザー覚醒版
		public UserUnitAwakingBoard[] userUnitAwakingBoard {
			get {
				return _userData.user_unit_awaking_boards;
			}
			set {
				_userData.user_unit_awaking_boards = value;
			}
		}

		// ユーザーショップ（ゴールド購入品）
		public UserShopItem[] userShopItem {
			get {
				return _userData.user_shop_items;
			}
			set {
				_userData.user_shop_items = value;
			}
		}

		// ユーザーショップ（ハードカレンシー購入品）
		public UserHcShopItem[] userHcShopItem {
			get {
				return _userData.user_hc_shop_items;
			}
			set {
				_userData.user_hc_shop_items = value;
			}
		}

		// ユーザープレゼントボックスデータ
		public UserPresent[] userPresents {
			get {
				return _userData.user_presents;
			}
			set {
				_userData.user_presents = value;
			}
		}

		// ユーザープレゼントボックス追加アイテム
		public UserPresentHistory[] userPresentHistories {
			get {
				return _userData.user_present_histories;
			}
			set {
				_userData.user_present_histories = value;
			}
		}

		// ユーザー保存データ ゲームバトル
		public UserBattle userBattle {
			get {
				return _userData.user_battle;
			}
			set {
				_userData.user_battle = value;
			}
		}

		// ユーザー保存データ アリーナ
		public UserArena userArena {
			get {
				return _userData.user_arena;
			}
			set {
				_userData.user_arena = value;
			}
		}

		// ユーザー保存データ アリーナ編成
		public UserArenaDeck userArenaDeck {
			get {
				return _userData.user_arena_deck;
			}
			set {
				_userData.user_arena_deck = value;
			}
		}

		// ユーザー保存データ アリーナバトル
		public UserArenaBattle userArenaBattle {
			get {
				return _userData.user_arena_battle;
			}
			set {
				_userData.user_arena_battle = value;
			}
		}

		// ユーザーダンジョンジデータ
		public UserDungeon userDungeon {
			get {
				return _userData.user_dungeon;
			}
			set {
				_userData.user_dungeon = value;
			}
		}

		// ユーザー保存データ ハンターギルドタスク
		public UserHunterTask[] userHunterTasks {
			get {
				return _userData.user_hunter_tasks;
			}
			set {
				_userData.user_hunter_tasks = value;
			}
		}

		/// <summary>
		/// Follows and helpers both use the UserProfile type, but they are held in separate arrays.
		/// </summary>
		public UserProfile[] userFollows {
			get {
				return _userData.user_follows;
			}
			set {
				_userData.user_follows = value;
			}
		}

		public UserProfile[] userHelpers {
			get {
				return _userData.user_helpers;
			}
			set {
				_userData.user_helpers = value;
			}
		}

		// ユーザーミッション
		public UserMission[] userMissions {
			get {
				return _userData.user_missions;
			}
			set {
				_userData.user_missions = value;
			}
		}

		// ユーザーガチャ
		public UserGacha[] userGachas {
			get {
				return _userData.user_gachas;
			}
			set {
				_userData.user_gachas = value;
			}
		}

		// ログインボーナス
		public UserLoginBonus[] userLoginBonuses {
			get {
				return _userData.user_login_bonuses;
			}
			set {
				_userData.user_login_bonuses = value;
			}
		}

		// バナー
		public UserBanner[] userBanners {
			get {
				return _userData.user_banners;
			}
			set {
				_userData.user_banners = value;
			}
		}

		// ラッキーボックス
		public UserLuckyBox[] userLuckyBoxes {
			get {
				return _userData.user_lucky_boxes;
			}
			set {
				_userData.user_lucky_boxes = value;
			}
		}

		// アンロック機能(レイド等)
		public UserUnlockProxy userUnlock {
			// This property is read-only, so the unlock proxy can only be replaced through
			// Initialize.
			get {
				return _unlock;
			}
		}

		public UserProxy userProxy {
			get {
				// Each read of these wrapper properties builds a new proxy around the current
				// record. Two reads therefore return two distinct objects, so keep the result if
				// you need the same one.
				return new UserProxy (_userData.user);
			}
		}

		public UserArenaProxy currentArena {
			get {
				return new UserArenaProxy (_userData.user_arena);
			}
		}

		public UserDungeonProxy userDungeonProxy {
			get {
				return new UserDungeonProxy (_userData.user_dungeon);
			}
		}

		public HunterGuildProxy hunterGuildProxy {
			get {
				return new HunterGuildProxy (_userData.user_hunter_tasks);
			}
		}

		public UserDeckProxy currentDeck {
			get {
				// The selected deck position is stored locally in Prefs under current_party_index,
				// defaulting to 0, and is not part of the server record. It is used directly as an
				// array position into user_decks, so it must be below user_decks.Length or the
				// indexer throws.
				int deck_index = Prefs.Get ("current_party_index", 0);
				return new UserDeckProxy (_userData.user_decks [deck_index], deck_index);
			}
		}

		public int currentDeckIndex {
			get {
				return Prefs.Get ("current_party_index", 0);
			}
			set {
				// The setter writes the Prefs value as given. currentDeck relies on that value
				// being a valid position in user_decks.
				Prefs.Set ("current_party_index", value);
			}
		}

		/*
		 * 
		 * メソッド
		 * 
		 */

		/// <summary>
		/// ユニットのバリエーションを持っているか判定
		/// </summary>
		/// <returns><c>true</c> 持っている, <c>false</c> 持っていない</returns>
		/// <param name="unit_id">Unit identifier.</param>
		public bool HasVariationUnit (int unit_id)
		{
			// An id missing from the master dictionary returns false, so GetById is only called
			// once the id is known to exist.
			if (Master.Units.Dictionary.ContainsKey (unit_id) == false) {
				return false;
			}
				
			// Matching uses the master's variation group, not the unit id, and owning the same
			// unit also counts. For example, if masters 10 and 11 both have variation 3 and the
			// player owns 11, HasVariationUnit(10) returns true.
			int variation = Master.Units.GetById (unit_id).variation;
			foreach (var user_unit in userUnits) {
				if (user_unit.unitMaster.variation == variation) {
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// 指定したユーザキャラクタを取得
		/// </summary>
		/// <returns>The user unit.</returns>
		/// <param name="user_unit_id">User unit identifier.</param>
		public UserUnit GetUserUnit (long user_unit_id)
		{
			// This scans the owned units for the first one with this id and returns null when none
			// matches. Rebuild and GetUserCharacterProxy depend on that null for unowned units.
			for (int i = 0; i < _userData.user_units.Length; i++) {
				if (_userData.user_units [i].user_unit_id == user_unit_id) {
					return _userData.user_units [i];
				}
			}

			return null;
		}

		/// <summary>
		/// ラッキーボックス受取可能か
		/// </summary>
		/// <value><c>true</c> 受取可能, <c>false</c> 受取不可.</value>
		public bool hasLuckyBoxUnrecieved {
			get {
				// A box counts as pending when received_days is below login_days. For example,
				// login_days 5 and received_days 3 leaves two days unreceived. The array is read
				// through the singleton, which is this same object.
				foreach (UserLuckyBox userLuckyBox in UserDataProxy.instance.userLuckyBoxes) {
					if (userLuckyBox.received_days < userLuckyBox.login_days) {
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// ラッキーボックス受取(opnen)可能か
		/// </summary>
		/// <value><c>true</c> 受取可能, <c>false</c> 受取不可.</value>
		public bool hasLuckyBoxAvaiable {
			get {
				if (hasLuckyBoxUnrecieved) {
					return true;
				}
				// This returns true whenever at least one lucky box exists, even if every box has
				// received_days equal to login_days. The unreceived check above can only produce
				// the same true result earlier.
				return (0 < UserDataProxy.instance.userLuckyBoxes.Length);
			}
		}

		/// <summary>
		/// 装備中でない武具のみの武具リストを取得
		/// </summary>
		/// <returns>装備中でない武具のみの武具リスト</returns>
		public System.Collections.Generic.List<UserEquipment> EquippableUserEquipmentList ()
		{
			// The array is copied into a new List so that RemoveAll leaves the stored array
			// untouched. Only entries whose equippable flag is true remain.
			var list = new List<UserEquipment> (_userData.user_equipments);
			list.RemoveAll (e => e.equippable == false);
			return list;
		}

		/// <summary>
		/// 部隊のリストを取得
		/// </summary>
		/// <returns>部隊のリスト</returns>
		public List<UserDeckProxy> GetUserDeckProxyList ()
		{
			var result = new List<UserDeckProxy> ();
			
			// The count comes from the MAX_DECK constant rather than user_decks.Length, so
			// user_decks must hold at least that many entries. The loop position i is also passed
			// as each deck's index.
			var max_deck = Consts.GetByName ("MAX_DECK").value_int;
			for (var i = 0; i < max_deck; i++) {
				result.Add (new UserDeckProxy (_userData.user_decks [i], i));
			}
			return result;
		}

		/// <summary>
		/// 指定された部隊情報を取得する
		/// </summary>
		/// <returns>指定された部隊</returns>
		public UserDeckProxy GetUserDeckProxy (int deck_id)
		{
			// The search matches deck_id rather than array position, and the position where the
			// deck is found becomes the proxy's index. It returns null when no deck has that id.
			for (var i = 0; i < _userData.user_decks.Length; i++) {
				if (_userData.user_decks [i].deck_id == deck_id) {
					return new UserDeckProxy (_userData.user_decks [i], i);
				}
			}

			return null;
		}

		/// <summary>
		/// アリーナ出撃時の部隊情報を取得
		/// </summary>
		/// <returns></returns>
		public UserDeckProxy GetUserArenaDeckProxy ()
		{
			// This builds a throwaway UserDeck with id 0 from the arena unit ids, and it is not
			// added to user_decks. Renaming the returned proxy only changes this temporary deck.
			var deck = new UserDeck (0, "アリーナ編成", _userData.user_arena_deck.user_unit_ids);
			return new UserDeckProxy (deck, 0);
		}

		/// <summary>
		/// 指定したユーザキャラクタ情報と装備情報を取得
		/// </summary>
		/// <returns>ユーザキャラクタ情報.</returns>
		/// <param name="user_unit_id">ユーザキャラクタID.</param>
		public UserCharacterProxy GetUserCharacterProxy (long user_unit_id)
		{
			// The search is delegated to GetUserUnit, and an unowned id returns null rather than a
			// proxy wrapped around null.
			UserUnit unit = GetUserUnit (user_unit_id);

			if (unit == null) {
				return null;
			}

			var proxy = new UserCharacterProxy (unit);
			return proxy;
		}

		/// <summary>
		/// ユーザーのキャラクターリストを作成取得
		/// </summary>
		/// <returns>キャラクターリスト</returns>
		public List<UserCharacterProxy> GetUserCharacterProxyList (Predicate<UserUnit> exclude_filter = null)
		{
			// The method works on a copy, so the filter removes units from the list rather than
			// from the stored array. A unit is dropped when the predicate returns true, and with
			// no filter every owned unit is wrapped, in array order.
			List<UserUnit> tmpUnits = new List<UserUnit> (userUnits);
			if (exclude_filter != null) {
				tmpUnits.RemoveAll (exclude_filter);
			}

			List<UserCharacterProxy> list = new List<UserCharacterProxy> ();
			for (int i = 0; i < tmpUnits.Count; i++) {
				list.Add (new UserCharacterProxy (tmpUnits [i]));
			}
				

			return list;
		}

		/// <summary>
		/// ユーザーのアイテムリストを取得
		/// </summary>
		/// <returns>キャラクターアイテムリスト</returns>
		public List<UserItemProxy> GetUserItemProxyList (Predicate<global::Network.Api.UserItem> exclude_filter = null)
		{
			var list = new List<UserItemProxy> ();
			foreach (UserItem userItem in _userData.user_items) {
				// An item is skipped when the filter excludes it, and also when its item_id has no
				// entry in the Master item table.
				if (exclude_filter != null && exclude_filter (userItem)) {
					continue;
				}
				if (Master.Items.Dictionary.ContainsKey (userItem.item_id)) {
					list.Add (new UserItemProxy (userItem));	
				}
			}

			return list;
		}

		/// <summary>
		/// ユーザーの道具アイテムの取得
		/// </summary>
		/// <returns>ユーザーの道具アイテム</returns>
		/// <param name="item_id">Item identifier.</param>
		public UserItemProxy GetUserItemProxy (int item_id)
		{
			// Unlike GetUserItemProxyList, this does not consult the master table. The first entry
			// with a matching id wins, and null means the player holds none.
			for (int i = 0; i < userItems.Length; i++) {
				if (userItems [i].item_id == item_id) {
					return new UserItemProxy (userItems [i]);
				}
			}

			return null;
		}

		/// <summary>
		/// ユーザー装備品の取得
		/// </summary>
		/// <returns>UserEquipment.</returns>
		/// <param name="user_equipment_id">User equipment identifier.</param>
		public UserEquipment GetUserEquipment (long user_equipment_id)
		{
				// On a miss this returns a new blank UserEquipment rather than null, so callers
				// cannot detect a miss by checking for null.
				for (int i = 0; i < userEquipment.Length; i++) {
						if (userEquipment [i].user_equipment_id == user_equipment_id) {
								return userEquipment [i];
						}
				}

				// 未装備
				return new UserEquipment ();
		}

		/// <summary>
		/// ユーザー（キャラクター装備）武具の取得
		/// </summary>
		/// <returns>UserUnitEquipment.</returns>
		/// <param name="user_unit_id">User unit identifier.</param>
		public UserUnitEquipment GetUserUnitEquipment (long user_unit_id)
		{
				// This lookup guards against a null array. On a miss it returns a fresh
				// UserUnitEquipment, which stands for the unit having nothing equipped.
				if (userUnitEquipments != null) {
						for (int i = 0; i < userUnitEquipments.Length; i++) {
								if (userUnitEquipments [i].user_unit_id == user_unit_id) {
										return userUnitEquipments [i];
								}
						}
				}

				// 未装備
				return new UserUnitEquipment ();
		}

		/// <summary>
		/// プレゼント情報をリストで取得
		/// </summary>
		/// <returns>プレゼント情報リスト</returns>
		public List<UserPresentProxy> GetUserPresentProxyList ()
		{
			List<UserPresentProxy> result = new List<UserPresentProxy> ();

			// Each present gets one proxy, in stored order, and an empty array gives an empty
			// list.
			foreach (UserPresent present in _userData.user_presents) {
				result.Add (new UserPresentProxy (present));
			}
			return result;
		}

		/// <summary>
		/// プレゼント履歴情報をリストで取得
		/// </summary>
		/// <returns>プレゼント履歴情報</returns>
		public List<UserPresentProxy> GetUserPresentHistoryProxyList ()
		{
			List<UserPresentProxy> result = new List<UserPresentProxy> ();

			// History entries use the same proxy type as live presents, but each is built from a
			// UserPresentHistory.
			foreach (UserPresentHistory history in _userData.user_present_histories) {
				result.Add (new UserPresentProxy (history));
			}
			return result;
		}
			
		/// <summary>
		/// ユーザー（キャラクター編成）解放済み覚醒版の取得
		/// </summary>
		/// <returns>List<UserUnitAwakingBoard></returns>
		/// <param name="user_unit_id">User unit identifier.</param>
		public List<UserUnitAwakingBoard> GetUserUnitAwakingBoard (long user_unit_id)
		{
			List<UserUnitAwakingBoard> list = new List<UserUnitAwakingBoard> ();
			// 開放済みでない覚醒版はサーバーのレスポンスにデータ入っていない

			for (int i = 0; i < userUnitAwakingBoard.Length; i++) {
				// A unit can match several rows, one per opened board, so every match is added
				// instead of returning the first.
				if (userUnitAwakingBoard [i].user_unit_id == user_unit_id) {
					list.Add (userUnitAwakingBoard [i]);
				}
			}
			return list;
		}

		// ユーザー（キャラクター編成）装備可能な覚醒版の取得
		public UserUnitAwakingBoard GetUserUnitAwakingBoard (long user_unit_id, int awaking_board_id)
		{
			// A row matches only when both the unit id and the board id are equal.
			for (int i = 0; i < userUnitAwakingBoard.Length; i++) {
				if (userUnitAwakingBoard [i].user_unit_id == user_unit_id && userUnitAwakingBoard [i].awaking_board_id == awaking_board_id) {
					return userUnitAwakingBoard [i];
				}
			}

			// 装備なしを作って戻す
			var result = new UserUnitAwakingBoard(0L, user_unit_id, awaking_board_id, new int[0]);
			// The placeholder has id 0 and an empty int array and carries the requested unit and
			// board ids, so this overload never returns null.
			return result;
		}

		/// <summary>
		/// 図鑑先頭ユニットのみの図鑑リストを取得
		/// </summary>
		/// <returns>ユーザー図鑑リスト</returns>
		public UserUnitCollection GetUserUnitCollection(int library_index)
		{
			for (int i = 0; i < userUnitsCollections.Length; i++) {
				// Entries are matched on their index field, not their array position, and the
				// method returns null when no entry has that index.
				if (userUnitsCollections [i].index == library_index) {
					return userUnitsCollections [i];
				}
			}
			return null;
		}

		// 指定IDのワールド情報を取得
		public UserWorldProxy GetUserWorldProxy (int world_id)
		{
			// The world, area, spot and quest lookups here and below all work the same way: each
			// scans its array, wraps the first id match in a new proxy, and returns null when the
			// id is not in the player's data.
			for (int i = 0; i < userWorlds.Length; i++) {
				if (userWorlds [i].world_id == world_id) {
					return new UserWorldProxy (userWorlds [i]);
				}
			}
			return null;
		}

		// 指定IDのエリア情報を取得
		public UserAreaProxy GetUserAreaProxy (int area_id)
		{
			for (int i = 0; i < userAreas.Length; i++) {
				if (userAreas [i].area_id == area_id) {
					return new UserAreaProxy (userAreas [i]);
				}
			}
			return null;
		}

		// 指定IDのエリアスポット情報を取得
		public UserAreaSpotProxy GetUserAreaSpotProxy (int area_spot_id)
		{
			for (int i = 0; i < userAreaSpots.Length; i++) {
				if (userAreaSpots [i].area_spot_id == area_spot_id) {
					return new UserAreaSpotProxy (userAreaSpots [i]);
				}
			}
			return null;
		}

		// 指定IDのクエスト情報を取得
		public UserQuestProxy GetUserQuestProxy (int quest_id)
		{
			for (int i = 0; i < userQuests.Length; i++) {
				if (userQuests [i].quest_id == quest_id) {
					return new UserQuestProxy (userQuests [i]);
				}
			}
			return null;
		}

		/*
	 * 便利プロパティ
	 * */

		/// <summary>
		/// ダンジョンポイント数取得
		/// </summary>
		/// <value>ダンジョンポイント数</value>
		public int dungeonPoint {
			get {
				// Only the first master item of type DUNGEON_POINT is used. The result is 0 if the
				// master defines none or the player holds none of it.
				var masters = Master.Items.GetByType (ItemType.DUNGEON_POINT);
				if (masters.Count == 0) {
					return 0;
				}
				var item_id = masters [0].id;
				UserItemProxy proxy = GetUserItemProxy (item_id);
				if (proxy == null) {
					return 0;
				}
				return proxy.userItem.num;
			}
		}

		/// <summary>
		/// ダンジョン体力回復アイテムの取得
		/// </summary>
		/// <value>The dungeon stamina refill user item.</value>
		public UserItem dungeonStaminaRefillUserItem {
			get {
				var masters = Master.Items.GetByType (ItemType.DUNGEON_STAMINA_REFILL);
				if (masters.Count == 0) {
					return null;
				}
				var item_id = masters [0].id;
				UserItemProxy proxy = GetUserItemProxy (item_id);
				if (proxy == null) {
					// When the player holds none of the item, a new UserItem is built from item_id
					// and 0. Null is returned only when the master defines no refill item.
					return new UserItem (item_id, 0);
				}
				return proxy.userItem;
			}
		}

		/// <summary>
		/// ダンジョン試練最中か判定
		/// </summary>
		/// <value><c>true</c> if has dungeon trial; otherwise, <c>false</c>.</value>
		public bool hasDungeonTrial {
			get {
				if (userDungeon == null) {
					return false;
				}
				// A trial is in progress when dungeon_id is non-zero and ended is false. A
				// dungeon_id of 0 always means there is no trial.
				return userDungeon.dungeon_id != 0 && !userDungeon.ended;
			}
		}
		/// <summary>
		/// アクティブなダンジョンバトルがあるか判定
		/// </summary>
		/// <value><c>true</c> if has dungeon trial; otherwise, <c>false</c>.</value>
		public bool hasActiveDungeonBattle {
			get {
				if (!hasDungeonTrial) {
					return false;
				}
				if (userDungeon.battles.Length == 0) {
					return false;
				}
				// Only the last entry in battles is checked, so earlier entries do not affect the
				// result. For example, three battles where the third has ended set to false give
				// true.
				var battle = userDungeon.battles [userDungeon.battles.Length - 1];
				if (battle.ended) {
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// ログインボーナス受取可能か判定
		/// </summary>
		/// <value><c>true</c> if has get login bonus; otherwise, <c>false</c>.</value>
		public bool hasLoginBonus {
			get {
				// GetUserLoginBonusProxyList has already dropped received and disabled bonuses, so
				// this is true when that list is non-empty.
				foreach (UserLoginBonusProxy loginBonus in GetUserLoginBonusProxyList()) {
					if (loginBonus.received == false) {
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// UserBattleが存在するか
		/// </summary>
		public bool hasQuestBattle {
			get {
				if (userBattle == null) {
					return false;
				}
				// A battle_id of 0 is treated as no quest battle.
				return userBattle.battle_id != 0;
			}
		}

		/// <summary>
		/// アリーナ対戦中判定
		/// </summary>
		public bool hasArenaBattle {
			get {
				// Both conditions are required: a non-zero arena battle id and an arena status of
				// STARTED. userArenaBattle and userArena are read without null checks.
				if (userArenaBattle.arena_battle_id == 0) {
					return false;
				}
				if (userArena.status != ArenaStatusType.STARTED) {
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// 現在可能な日付のログインボーナスリスト
		/// </summary>
		/// <returns>日付のログインボーナス</returns>
		public List<UserLoginBonusProxy> GetUserLoginBonusProxyList ()
		{
			List<UserLoginBonusProxy> result = new List<UserLoginBonusProxy> ();
			foreach (UserLoginBonus userLoginBonus in _userData.userLoginBonusList) {
				// 有効でないログインボーナスは除外
				if (userLoginBonus.login_bonus_id == 0) {
					continue;
				}
				UserLoginBonusProxy userLoginBonusProxy = new UserLoginBonusProxy (userLoginBonus);
				// 現在有効なログインボーナスのみ返す
				if (userLoginBonusProxy.enable && !userLoginBonusProxy.received) {
					result.Add (userLoginBonusProxy);
				}
			}
			return result;
		}

		/// <summary>
		/// ユーザの解放状態固有情報あるか
		/// </summary>
		/// <value><c>true</c> 固有情報あり, <c>false</c> 固有情報なし.</value>
		public bool hasUserLockFlags {
			get {
				// This is true only when both the lock record and its flags array exist. An empty
				// flags array still counts as true.
				if (_userData.user_lock == null || _userData.user_lock.flags == null) {
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// 機能解放状態を取得するメソッド
		/// </summary>
		/// <returns><c>true</c> 解放, <c>false</c> 未解放.</returns>
		/// <param name="lock_type">資格のタイプ.</param>
		public bool GetGameUnlocked (LockType lock_type)
		{
			if (_userData.user_lock == null || _userData.user_lock.flags == null) {
				return false;
			}
			foreach (var i in _userData.user_lock.flags) {
				// flags holds the numeric LockType values that are unlocked. For example, with
				// flags [2, 5], only the LockTypes whose values are 2 and 5 return true.
				if (i == (int)lock_type) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// NEW表示を出す判定 ホームバナー＆ガチャバナー
		/// </summary>
		/// <value><c>true</c> NEW表示を出す, <c>false</c> する.</value>
		public bool hasUserBanner {
			get {
				bool result = false;

				if (_userData.user_banners != null && _userData.user_banners.Length > 0) {
					foreach (UserBanner banner in _userData.user_banners) {
						// The NEW mark is shown when any banner's param_4 equals the string "1".
						// Any other value, including null, does not trigger it.
						if (banner.param_4 == "1") {
							result = true;
							break;
						}
					}
				}

				return result;
			}
		}
		/// <summary>
		/// ユーザーのバナー情報リストを作成取得
		/// </summary>
		/// <returns>セッバーナー情報リスト</returns>
		public List<UserBannerProxy> GetUserBannerProxyList ()
		{
			List<UserBannerProxy> list = new List<UserBannerProxy> ();
			// Each banner gets one proxy, in stored order.
			foreach (UserBanner banner in _userData.user_banners) {
				list.Add (new UserBannerProxy (banner));
			}

			return list;
		}

		/// <summary>
		/// ハンターポイント取得
		/// </summary>
		/// <value>ハンターポイント</value>
		public int hunterPoint {
			get {
				int hunter_point_num = 0;
				// The hunter point item id comes from the HUNTERS_GUILD_POINT_ITEM_ID constant,
				// and holding none of that item gives 0.
				int hunter_point_item_id = Master.Consts.GetIntByName ("HUNTERS_GUILD_POINT_ITEM_ID");

				UserItemProxy proxy = GetUserItemProxy (hunter_point_item_id);
				if (proxy != null) {
					hunter_point_num = proxy.userItem.num;
				}

				return hunter_point_num;
			}
		}

		/// <summary>
		/// ハンターランクアップ判定
		/// </summary>
		/// <value><c>true</c> ハンターランクアップ出来る, <c>false</c> 出来ない.</value>
		public bool canHunterRankUp {
			get {
				// 次のランク
				Master.Entity.HunterRankTable nextRank = Master.HunterRankTables.GetNextRank (this.user.hunter_rank);
				// When GetNextRank returns null, the result is false.
				if (nextRank == null) {
					return false;
				}

				// Otherwise the held points must reach the next rank's hunter_rank_point. For
				// example, against a threshold of 100, a balance of 120 gives true and 99 gives
				// false.
				if (this.hunterPoint < nextRank.hunter_rank_point) {
					return false;
				}

				return true;
			}
		}

		public bool HasHunterTask (params UserHunterTaskStatusType[] types)
		{
			for (int i = 0; i < userHunterTasks.Length; ++i) {
				// This is true if any task has one of the given statuses. With no arguments, types
				// is empty and the result is always false.
				if (types.Contains (userHunterTasks [i].status)) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// 未クリアのキャラクタークエストがあるかどうか
		/// </summary>
		/// <value>未クリアのキャラクタークエストがあるかどうか</value>
		public bool hasNotClearedCharacterQuest {
			get {
				foreach (global::Network.Api.UserUnit unit in userUnits) {
					// The check returns true as soon as any owned unit's master lists a character
					// quest that UserQuestsProxy does not report as cleared.
					foreach (Master.Entity.Quest quest in unit.unitMaster.characterQuest) {
						if (!UserQuestsProxy.Cleared (quest.id)) {
							return true;
						}
					}
				}
				return false;
			}
		}

		public bool pushNotifyInformationEnabled {
			get {
				// Prefs is reloaded before each read. A stored 0, or no stored value, means the
				// notification is enabled; any other number turns it off.
				Prefs.Load ();
				return Prefs.Get (Constants.pushNotifyKeyInformation, 0) == 0;
			}
		}

		public bool pushNotifyStaminaEnabled {
			get {
				// The stamina setting follows the same rule as the information setting, under its
				// own key.
				Prefs.Load ();
				return Prefs.Get (Constants.pushNotifyKeyStamina, 0) == 0;
			}
		}

		public bool isEmptyInformation {
			get {
				var updatedTime = user.information_updated_at;
				var r = false;
				// An information_updated_at value within Mathf.Epsilon of 0 means no information
				// has been published.
				if (System.Math.Abs (updatedTime) <= Mathf.Epsilon) {
					r = true;
				}
				return r;
			}
		}

		public bool firstUpdatedInformation {
			get {
				Prefs.Load ();

				var updatedTime = user.information_updated_at;
				var lastUpdatedTime = Prefs.Get (Constants.lastUpdatedInformation, 0d);

				var r = false;

				// This is true when information exists but no last-seen time has been stored
				// locally, because the stored value, which defaults to 0, is below Mathf.Epsilon.
				if (!isEmptyInformation && Prefs.Get (Constants.lastUpdatedInformation, 0d) < Mathf.Epsilon) {
					r = true;
				}

				return r;
			}
		}

		public bool hasUpdatedInformation {
			get {
				Prefs.Load ();

				var updatedTime = user.information_updated_at;
				var lastUpdatedTime = Prefs.Get (Constants.lastUpdatedInformation, 0d);

				var r = false;

				// Information counts as new when the server's update time is greater than the
				// last-seen time stored locally. For example, a server value of 1500 against a
				// stored 1200 gives true, and equal values give false.
				if (!isEmptyInformation && updatedTime > lastUpdatedTime) {
					r = true;
				}

				return r;
			}
		}
	}
}
