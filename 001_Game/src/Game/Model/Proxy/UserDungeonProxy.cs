/*
 * Answers result-screen questions about the player's dungeon run from one UserDungeon record: the
 * last floor passed, drops, treasures, surviving units and the touha points they earn. The drop
 * and treasure lists are built on first read and cached in fields, so later changes to the record
 * do not show up in them. The surviving unit list, by contrast, is rebuilt on every read. The
 * class also reads the UserDataProxy singleton for the deck and Master tables for floor names and
 * point constants.
 */
using Engine.Common;
using Network.Api;
using System.Collections.Generic;
using System.Linq;
using Master;
using Master.Entity;

namespace Game.Model.Proxy
{
	/// <summary>
	/// ユーザーダンジョンのプロキシ
	/// </summary>
	public class UserDungeonProxy
	{
		private UserDungeon _userDungeon;
		private List<InventoryProxy> _dropRewardList = null;
		private InventoriesProxy _dropInventories = null;
		private List<TreasureProxy> _tresureRewardList = null;
		private List<UserCharacterProxy> _survivedUnitList = null;

		public UserDungeonProxy (UserDungeon userDungeon)
		{
			_userDungeon = userDungeon;
		}

		public UserDungeon userDungeon {
			get {
				return _userDungeon;
			}
		}

		/// <summary>
		/// 最後の通過階
		/// </summary>
		/// <value>最後の通過階の名称</value>
		public string lastFloorName {
			get {
				if (_userDungeon == null || _userDungeon.past_floors.IsNullOrEmpty()) {
					return string.Empty;
				}

				// Only the last entry in past_floors is named, using the DungeonFloors master.
				Floor floor = _userDungeon.past_floors.Last ();
				DungeonFloor dungeonFloor = DungeonFloors.GetById (floor.floor_id);
				return dungeonFloor.floor_name;
			}
		}

		/// <summary>
		/// 戦利品で得たお金
		/// </summary>
		/// <value>戦利品で得たお金</value>
		public int dropRewardGold {
			get {
				if (dropInventories == null) {
					return 0;
				}
				return dropInventories.GetInventoryQuantity (InventoryProxy.InventoryType.GOLD);
			}
		}

		/// <summary>
		/// 獲得トウハポイント（通常 + 初回クリア報酬抜き）
		/// </summary>
		/// <returns>獲得トウハポイント</returns>
		public int touhaPointTotal {
			get {
				int ret = 0;
				foreach (UserCharacterProxy unitProxy in survivedUnitList) {
					// 初回クリア（現在クリア回数 = 1）回数はまだ報酬を受け取っていないので、初回クリア報酬を増やす
					if (unitProxy.dungeonCompleteCount == 1) {
						ret += Consts.GetIntByName ("DUNGEON_FIRST_TOUHA_POINT");
					} else {
						ret += Consts.GetIntByName ("DUNGEON_TOUHA_POINT");
					}
				}

				return ret;
			}
		}

		/// <summary>
		/// 戦利品リスト
		/// </summary>
		/// <value>戦利品リスト</value>
		public List<InventoryProxy> dropRewardList {
			get {
				if (dropInventories == null) {
					return null;
				}
				if (_dropRewardList == null) {
					// Gold is excluded here because dropRewardGold reads it separately.
					_dropRewardList = dropInventories.GetInventoryListExceptType (InventoryProxy.InventoryType.GOLD);
				}
				return _dropRewardList;
			}
		}

		/// <summary>
		/// 戦利品
		/// </summary>
		/// <value>戦利品</value>
		public InventoriesProxy dropInventories {
			get {
				if (_userDungeon == null) {
					return null;
				}
				if (_dropInventories == null) {
					_dropInventories = new InventoriesProxy (_userDungeon.drop_rewards);
				}
				return _dropInventories;
			}
		}

		/// <summary>
		/// 宝箱の戦利品リスト
		/// </summary>
		/// <value>宝箱の戦利品リスト</value>
		public List<TreasureProxy> treasureRewardList {
			get {
				if (_userDungeon == null) {
					return null;
				}
				if (_tresureRewardList == null) {
					_tresureRewardList = TreasureProxy.CreateTreasureProxyList (_userDungeon.treasure_rewards);
				}
				return _tresureRewardList;
			}
		}

		/// <summary>
		/// 生還したキャラクター
		/// </summary>
		/// <value>生還したキャラクター</value>
		public List<UserCharacterProxy> survivedUnitList {
			get {
				_survivedUnitList = new List<UserCharacterProxy> ();
				if (_userDungeon == null) {
					return _survivedUnitList;
				}

				// The deck is looked up by the run's deck_id and empty slots are dropped. Then the
				// i-th remaining member is paired with retires[i], and a value of true means that
				// unit retired and is left out. Members beyond the end of retires are not
				// included. For example, members A, B and C with retires [false, true] keep only
				// A.
				UserDeckProxy deck = UserDataProxy.instance.GetUserDeckProxy (_userDungeon.deck_id);
				List<UserCharacterProxy> originalList = deck.GetAvailableMemberList ();
				for(int i = 0; i < originalList.Count; i++) {
					if (i >= userDungeon.retires.Length) {
						break;
					}
					bool isDead = userDungeon.retires [i]; 
					if (isDead) {
						continue;
					}
					UserCharacterProxy unitProxy = originalList [i];
					_survivedUnitList.Add (unitProxy);
				}
				return _survivedUnitList;
			}
		}
	}
}
