/*
 * Builds a flat list of InventoryProxy entries from several reward sources: a prebuilt list,
 * server RewardItem arrays, quest and trial reward sets, arena tier rewards and hunter tasks. Each
 * constructor skips empty parts, such as zero gold or gem, null entity slots, zero ids and null
 * rewards. A null source leaves the list empty. The query helpers count, sum or filter the list by
 * inventory type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Network.Api;

namespace Game.Model.Proxy {

	[Serializable]
	public class InventoriesProxy {
		/// <summary>
		/// Set at declaration, so every constructor, including the ones that return early, leaves a
		/// non-null list.
		/// </summary>
		public List<InventoryProxy> inventoryList = new List<InventoryProxy>();

		public InventoriesProxy() {
		}

		/// <summary>
		/// Null or empty input leaves the list empty; the proxies are added by reference and are
		/// shared with the caller's list.
		/// </summary>
		public InventoriesProxy(List<InventoryProxy> inventoryProxyList) {
			if (inventoryProxyList.IsNullOrEmpty()) {
				return;
			}

			inventoryList.AddRange(inventoryProxyList);
		}

		/// <summary>
		/// Null entries are skipped, but the array itself must be non-null because foreach over
		/// null throws.
		/// </summary>
		public InventoriesProxy(RewardItem[] rewards) {
			foreach (var reward in rewards) {
				if (reward == null) {
					continue;
				}

				inventoryList.Add(new InventoryProxy(reward));
			}
		}

		/// <summary>
		/// Entries are added in the order gold, gem, item, unit, equipment, and FirstOrDefault
		/// returns the first of them. Any non-zero amount counts, including a negative one.
		/// </summary>
		public InventoriesProxy(Master.Entity.QuestTrialRewardSet rewardSet) {
			if (rewardSet == null) {
				return;
			}

			if (rewardSet.gold != 0) {
				inventoryList.AddSafe(new InventoryProxy(InventoryProxy.InventoryType.GOLD, rewardSet.gold));
			}

			if (rewardSet.gem != 0) {
				inventoryList.AddSafe(new InventoryProxy(InventoryProxy.InventoryType.GEM, rewardSet.gem));
			}

			if (rewardSet.Item1 != null) {
				inventoryList.AddSafe(new InventoryProxy(rewardSet.Item1, rewardSet.item_1_value));
			}

			if (rewardSet.Unit1 != null) {
				inventoryList.AddSafe(new InventoryProxy(rewardSet.Unit1, rewardSet.unit_1_value));
			}

			if (rewardSet.Equipment1 != null) {
				inventoryList.AddSafe(new InventoryProxy(rewardSet.Equipment1, rewardSet.equipment_1_value));
			}
		}

		/// <summary>
		/// Same layout and order as the trial reward set.
		/// </summary>
		public InventoriesProxy(Master.Entity.QuestRewardSet rewardSet) {
			if (rewardSet == null) {
				return;
			}

			if (rewardSet.gold != 0) {
				inventoryList.AddSafe(new InventoryProxy(InventoryProxy.InventoryType.GOLD, rewardSet.gold));
			}

			if (rewardSet.gem != 0) {
				inventoryList.AddSafe(new InventoryProxy(InventoryProxy.InventoryType.GEM, rewardSet.gem));
			}

			if (rewardSet.Item1 != null) {
				inventoryList.AddSafe(new InventoryProxy(rewardSet.Item1, rewardSet.item_1_value));
			}

			if (rewardSet.Unit1 != null) {
				inventoryList.AddSafe(new InventoryProxy(rewardSet.Unit1, rewardSet.unit_1_value));
			}

			if (rewardSet.Equipment1 != null) {
				inventoryList.AddSafe(new InventoryProxy(rewardSet.Equipment1, rewardSet.equipment_1_value));
			}
		}

		/// <summary>
		/// Arena rewards have up to four slots each for items, units and equipment, added after
		/// gold and gem.
		/// </summary>
		public InventoriesProxy(Master.Entity.ArenaTierReward reward) {
			if (reward == null) {
				return;
			}

			if (reward.gold != 0) {
				inventoryList.AddSafe(new InventoryProxy(InventoryProxy.InventoryType.GOLD, reward.gold));
			}

			if (reward.gem != 0) {
				inventoryList.AddSafe(new InventoryProxy(InventoryProxy.InventoryType.GEM, reward.gem));
			}

			if (reward.Item1 != null) {
				inventoryList.AddSafe(new InventoryProxy(reward.Item1, reward.item_1_value));
			}

			if (reward.Item2 != null) {
				inventoryList.AddSafe(new InventoryProxy(reward.Item2, reward.item_2_value));
			}

			if (reward.Item3 != null) {
				inventoryList.AddSafe(new InventoryProxy(reward.Item3, reward.item_3_value));
			}

			if (reward.Item4 != null) {
				inventoryList.AddSafe(new InventoryProxy(reward.Item4, reward.item_4_value));
			}

			if (reward.Unit1 != null) {
				inventoryList.AddSafe(new InventoryProxy(reward.Unit1, reward.unit_1_value));
			}

			if (reward.Unit2 != null) {
				inventoryList.AddSafe(new InventoryProxy(reward.Unit2, reward.unit_2_value));
			}

			if (reward.Unit3 != null) {
				inventoryList.AddSafe(new InventoryProxy(reward.Unit3, reward.unit_3_value));
			}

			if (reward.Unit4 != null) {
				inventoryList.AddSafe(new InventoryProxy(reward.Unit4, reward.unit_4_value));
			}

			if (reward.Equipment1 != null) {
				inventoryList.AddSafe(new InventoryProxy(reward.Equipment1, reward.equipment_1_value));
			}

			if (reward.Equipment2 != null) {
				inventoryList.AddSafe(new InventoryProxy(reward.Equipment2, reward.equipment_2_value));
			}

			if (reward.Equipment3 != null) {
				inventoryList.AddSafe(new InventoryProxy(reward.Equipment3, reward.equipment_3_value));
			}

			if (reward.Equipment4 != null) {
				inventoryList.AddSafe(new InventoryProxy(reward.Equipment4, reward.equipment_4_value));
			}
		}

		/// <summary>
		/// A slot counts as filled when its id is non-zero. The three-argument InventoryProxy
		/// constructor throws when an item, unit or equipment id is missing from master data.
		/// </summary>
		public InventoriesProxy(Master.Entity.HunterTask hunterTask) {
			if (hunterTask == null) {
				return;
			}

			if (hunterTask.item_1_id != 0) {
				inventoryList.AddSafe(new InventoryProxy(hunterTask.item_1_type, hunterTask.item_1_id, hunterTask.item_1_value));
			}

			if (hunterTask.item_2_id != 0) {
				inventoryList.AddSafe(new InventoryProxy(hunterTask.item_2_type, hunterTask.item_2_id, hunterTask.item_2_value));
			}

			if (hunterTask.item_3_id != 0) {
				inventoryList.AddSafe(new InventoryProxy(hunterTask.item_3_type, hunterTask.item_3_id, hunterTask.item_3_value));
			}
		}

		/// <summary>
		/// Returns null when the list has no entries; otherwise returns the first entry added.
		/// </summary>
		public InventoryProxy FirstOrDefault() {
			if (inventoryList.IsNullOrEmpty()) {
				return null;
			}
			return inventoryList.FirstOrDefault();
		}

		/// <summary>
		/// Matches by equality, so a combined flag such as GOLD | GEM matches only an entry holding
		/// that exact value.
		/// </summary>
		public int GetInventoryCount(InventoryProxy.InventoryType type) {
			return inventoryList.Count(arg => arg.type == type);
		}

		/// <summary>
		/// Example: two GOLD entries of 100 and 50 give 150; entries of other types add 0.
		/// </summary>
		public int GetInventoryQuantity(InventoryProxy.InventoryType type) {
			return inventoryList.Sum(arg => arg.type == type ? arg.quantity : 0);
		}

		/// <summary>
		/// Returns a new list and leaves inventoryList unchanged.
		/// </summary>
		public List<InventoryProxy> GetInventoryListExceptType(InventoryProxy.InventoryType type) {
			return inventoryList.FindAll(arg => arg.type != type).ToList();
		}
	}
}
