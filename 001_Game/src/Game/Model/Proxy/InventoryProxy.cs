/*
 * Describes one reward or inventory entry: its kind, master id, quantity, display name and the
 * master record it points to. It also supplies labels, flavor text, icons, rarity and role proxies
 * for display. Constructors that start from a type and an id set type and id first, then resolve
 * the record with GetInventory, and set the name last because GetName reads that record.
 * InventoryTypeExtension adds category names and a countable-icon check.
 */
using System;
using Master;
using Master.Entity;

namespace Game.Model.Proxy {

	[Serializable]
	public class InventoryProxy {

		/// <summary>
		/// Each value is a single bit. Every switch and comparison here matches exact values, so a
		/// combined value falls to the default branches.
		/// </summary>
		[Flags]
		public enum InventoryType {
			NONE = 0,
			GEM = 1 << 0,
			GOLD = 1 << 1,
			ITEM = 1 << 2,
			UNIT = 1 << 3,
			EQUIPMENT = 1 << 4,
		}

		public InventoryType type;
		public int id;
		public int quantity;
		public string name;
		/// <summary>
		/// Holds the master Item, Unit or Equipment that matches type, or null for currency and for
		/// unresolved entries. The casts in the getters rely on this pairing.
		/// </summary>
		public object inventory;

		/// <summary>
		/// Leaves type NONE, id 0, quantity 0 and a null name.
		/// </summary>
		public InventoryProxy() {
		}

		/// <summary>
		/// Meant for currency amounts: GetName gives a name for GOLD and GEM without a record, but
		/// any other type gets an empty name because inventory stays null.
		/// </summary>
		public InventoryProxy(InventoryType type, int quantity) {
			this.type = type;
			id = 0;
			this.quantity = quantity;
			name = GetName();
		}

		/// <summary>
		/// A null item leaves every field at its default, so type stays NONE.
		/// </summary>
		public InventoryProxy(Master.Entity.Item item, int quantity) {
			if (item == null) {
				return;
			}

			type = InventoryType.ITEM;
			id = item.id;
			this.quantity = quantity;
			name = item.name;
			inventory = item;
		}

		public InventoryProxy(Master.Entity.Unit unit, int quantity) {
			if (unit == null) {
				return;
			}

			type = InventoryType.UNIT;
			id = unit.id;
			this.quantity = quantity;
			name = unit.name;
			inventory = unit;
		}

		public InventoryProxy(Master.Entity.Equipment equipment, int quantity) {
			if (equipment == null) {
				return;
			}

			type = InventoryType.EQUIPMENT;
			id = equipment.id;
			this.quantity = quantity;
			name = equipment.name;
			inventory = equipment;
		}

		/// <summary>
		/// GetInventory switches on type and looks up id, so both must be set before it runs. A
		/// null reward leaves every field at its default.
		/// </summary>
		public InventoryProxy(global::Network.Api.RewardItem reward) {
			if (reward == null) {
				return;
			}

			id = GetInventoryId(reward);
			type = GetInventoryType((ShopItemType)reward.type);
			quantity = GetQuantity(reward);
			inventory = GetInventory();
			name = GetName();
		}

		/// <summary>
		/// No record is needed for currency types; GetInventory throws for item, unit or equipment
		/// ids that are missing from master data.
		/// </summary>
		public InventoryProxy(Master.Entity.ShopItemType type, int itemId, int quantity) {
			this.type = GetInventoryType(type);
			this.id = itemId;
			this.quantity = quantity;
			this.inventory = GetInventory();
			this.name = GetName();
		}

		public InventoryProxy(Master.Entity.LuckyBoxReward luckybox_reward) {
			type = GetInventoryType(luckybox_reward.item_type);
			id = luckybox_reward.item_id;
			quantity = luckybox_reward.item_value;
			inventory = GetInventory();
			name = GetName();
		}

		public InventoryProxy(Master.Entity.Mission mission) {
			type = GetInventoryType(mission.item_type);
			id = mission.item_id;
			quantity = mission.item_value;
			inventory = GetInventory();
			name = GetName();
		}

		/// <summary>
		/// GOLD has no label and ITEM asks the item record; UNIT and every other type get fixed
		/// counter suffixes.
		/// </summary>
		public string GetLabel() {
			switch (type) {
			case InventoryType.GOLD:
				return string.Empty;
			case InventoryType.ITEM:
				return ((Master.Entity.Item)inventory).GetLabel();
			case InventoryType.UNIT:
				return "体";
			default:
				return "個";
			}
		}

		/// <summary>
		/// GOLD and GEM use fixed text; item, equipment and unit entries read the flavor from their
		/// record.
		/// </summary>
		public string GetFlavor() {
			switch (type) {
			case InventoryType.GOLD:
				return "キャラクターの強化、武器の作成や強化などに必要な通貨";
			case InventoryType.GEM:
				return "ガチャやアイテムの購入に必要なアイテム";
			case InventoryType.ITEM:
				return ((Master.Entity.Item)inventory).flavor;
			case InventoryType.EQUIPMENT:
				return ((Master.Entity.Equipment)inventory).flavor;
			case InventoryType.UNIT:
				return ((Master.Entity.Unit)inventory).flavor;
			default:
				return string.Empty;
			}
		}

		/// <summary>
		/// Returns an empty string for NONE, or when an item, equipment or unit entry has no
		/// resolved record.
		/// </summary>
		public string GetName() {
			switch (type) {
			case InventoryType.GOLD:
				return "ゴッズ";
			case InventoryType.GEM:
				return "精霊石";
			case InventoryType.ITEM:
				if (inventory != null) {
					return ((Master.Entity.Item)inventory).name;
				}
				break;
			case InventoryType.EQUIPMENT:
				if (inventory != null) {
					return ((Master.Entity.Equipment)inventory).name;
				}
				break;
			case InventoryType.UNIT:
				if (inventory != null) {
					return ((Master.Entity.Unit)inventory).name;
				}
				break;
			}

			return string.Empty;
		}

		/// <summary>
		/// Without a record, and for every type other than ITEM and UNIT, this returns a default
		/// ItemRoleProxy; units are built from their role_id.
		/// </summary>
		public IRoleProxy GetRoleProxy() {
			if(inventory == null) {
				return new ItemRoleProxy();
			}

			switch (type) {
			case InventoryType.ITEM:
				return new ItemRoleProxy((Master.Entity.Item)inventory);
			case InventoryType.UNIT:
				return new UnitRoleProxy(((Master.Entity.Unit)inventory).role_id);
			default:
				return new ItemRoleProxy();
			}
		}

		/// <summary>
		/// An item reports a rarity only when it is an equipment material, taken from param_1;
		/// other items, entries without a record, and currencies give 0.
		/// </summary>
		public int GetRarity() {
			if (inventory == null) {
				return 0;
			}
			switch (type) {
			case InventoryType.ITEM:
				Master.Entity.Item item = (Master.Entity.Item)inventory;
				if(item.type == Master.Entity.ItemType.EQUIPMENT_MATERIAL) {
					return item.param_1;
				}
				else {
					return 0;
				}
			case InventoryType.UNIT:
				return ((Master.Entity.Unit)inventory).rarity;
			case InventoryType.EQUIPMENT:
				return ((Master.Entity.Equipment)inventory).rarity;
			default:
				return 0;
			}
		}

		/// <summary>
		/// Item and equipment entries share a bundle name for each type; units and currencies use
		/// fixed bundle names.
		/// </summary>
		public string GetAssetName() {
			switch (type) {
			case InventoryType.ITEM:
				return inventory == null ? string.Empty : Master.Entity.Item.iconAssetBundleName;
			case InventoryType.EQUIPMENT:
				return inventory == null ? string.Empty : Master.Entity.Equipment.iconAssetBundleName;
			case InventoryType.UNIT:
				return "chara_icon";
			case InventoryType.GEM:
			case InventoryType.GOLD:
				return "common_icon";
			default:
				return string.Empty;
			}
		}

		/// <summary>
		/// Unit sprites are "ico_s_" followed by the model name, so a model named abc gives
		/// ico_s_abc.
		/// </summary>
		public string GetSpriteName() {
			switch (type) {
			case InventoryType.ITEM:
				return inventory == null ? string.Empty : ((Master.Entity.Item)inventory).iconAssetName;
			case InventoryType.EQUIPMENT:
				return inventory == null ? string.Empty : ((Master.Entity.Equipment)inventory).iconAssetName;
			case InventoryType.UNIT:
				return inventory == null ? string.Empty : "ico_s_" + ((Master.Entity.Unit)inventory).model_name;
			case InventoryType.GEM:
				return "ico_gem";
			case InventoryType.GOLD:
				return "ico_gold";
			default:
				return string.Empty;
			}
		}

		/// <summary>
		/// Fallback icon path for every type; GEM, GOLD and NONE share the item dummy.
		/// </summary>
		public string GetDummySpritePath() {
			switch (type) {
			case InventoryType.ITEM:
				return "DummyImage/ico_item_dummy";
			case InventoryType.EQUIPMENT:
				return "DummyImage/ico_equipment_dummy";
			case InventoryType.UNIT:
				return "DummyImage/ico_s_dummy";
			case InventoryType.GEM:
			case InventoryType.GOLD:
			default:
				return "DummyImage/ico_item_dummy";
			}
		}

		/// <summary>
		/// HC maps to GEM and SC maps to GOLD; any unlisted shop type maps to NONE.
		/// </summary>
		InventoryType GetInventoryType(ShopItemType shopItemType) {
			switch (shopItemType) {
			case ShopItemType.ITEM:
				return InventoryType.ITEM;
			case ShopItemType.UNIT:
				return InventoryType.UNIT;
			case ShopItemType.EQUIPMENT:
				return InventoryType.EQUIPMENT;
			case ShopItemType.HC:
				return InventoryType.GEM;
			case ShopItemType.SC:
				return InventoryType.GOLD;
			default:
				return InventoryType.NONE;
			}
		}

		/// <summary>
		/// Only the five recognized shop types carry a quantity; any other type gives 0.
		/// </summary>
		int GetQuantity(global::Network.Api.RewardItem rewardItem) {
			if (rewardItem == null) {
				return 0;
			}

			switch ((ShopItemType)rewardItem.type) {
			case ShopItemType.UNIT:
			case ShopItemType.EQUIPMENT:
			case ShopItemType.ITEM:
			case ShopItemType.SC:
			case ShopItemType.HC:
				return rewardItem.num;
			default:
				return 0;
			}
		}

		/// <summary>
		/// Throws when an item, equipment or unit id is not in its master dictionary; currencies
		/// and NONE resolve to null.
		/// </summary>
		object GetInventory() {
			switch (type) {
			case InventoryType.ITEM:
				if (!Items.Dictionary.ContainsKey(id)) {
					throw new Exception("アイテムID " + id + " が存在しない");
				}

				return Items.GetById(id);
			case InventoryType.EQUIPMENT:
				if (!Equipments.Dictionary.ContainsKey(id)) {
					throw new Exception("装備ID " + id + " が存在しない");
				}

				return Equipments.GetById(id);
			case InventoryType.UNIT:
				if (!Units.Dictionary.ContainsKey(id)) {
					throw new Exception("ユニットID " + id + " が存在しない");
				}

				return Units.GetById(id);
			case InventoryType.GEM:
			case InventoryType.GOLD:
			default:
				return null;
			}
		}

		/// <summary>
		/// For currency rewards with a non-zero amount the id is -1. Example: an SC reward of 500
		/// gets id -1, while the currency-amount constructor sets id 0.
		/// </summary>
		int GetInventoryId(global::Network.Api.RewardItem rewardItem) {
			if (rewardItem == null) {
				return 0;
			}

			switch ((ShopItemType)rewardItem.type) {
			case ShopItemType.UNIT:
			case ShopItemType.EQUIPMENT:
			case ShopItemType.ITEM:
				return rewardItem.id;
			default:
				if (rewardItem.num != 0) {
					return -1;
				}
				return 0;
			}
		}
	}

	public static class InventoryTypeExtension {

		/// <summary>
		/// Gives category names; unlike the instance GetName, it returns a generic word for ITEM,
		/// EQUIPMENT and UNIT.
		/// </summary>
		public static string GetName(this InventoryProxy.InventoryType type) {
			switch (type) {
			case InventoryProxy.InventoryType.GOLD:
				return "ゴッズ";
			case InventoryProxy.InventoryType.GEM:
				return "精霊石";
			case InventoryProxy.InventoryType.ITEM:
				return "アイテム";
			case InventoryProxy.InventoryType.EQUIPMENT:
				return "装備";
			case InventoryProxy.InventoryType.UNIT:
				return "キャラクター";
			default:
				return string.Empty;
			}
		}

		/// <summary>
		/// True only for ITEM entries whose record is a character point or an equipment material;
		/// an entry without a record gives false.
		/// </summary>
		public static bool IsCountableIcon(this InventoryProxy inventoryProxy) {
			if (inventoryProxy.type != InventoryProxy.InventoryType.ITEM) {
				return false;
			}

			Master.Entity.Item item = (Master.Entity.Item)inventoryProxy.inventory;
			if (item == null) {
				return false;
			}

			return item.type == ItemType.CHARACTER_POINT || item.type == ItemType.EQUIPMENT_MATERIAL;
		}
	}
}
