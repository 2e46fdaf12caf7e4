/*
 * Turns the reward, evolution and conversion arrays of a present, gacha or shop purchase response
 * into lists that are ready to show. The main constructor wraps each non-null reward and each
 * evolution result. It merges conversion results that lead to the same output item by adding their
 * counts. It also builds a second conversion list whose indices match the reward list one for one.
 * The two result proxies look up their characters and items on first read, from master data or
 * from the user data singleton.
 */
using Master;
using Network.Api;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Model.Proxy {
	public class CharacterConvertProxy {
		public List<InventoryProxy> rewardList = new List<InventoryProxy>();

		public List<UnitEvolutionResultProxy> evolutionResultList = new List<UnitEvolutionResultProxy>();
		/// <summary>
		/// Has one entry for each rewardList entry, at the same index. The entry is the raw
		/// conversion matched to that unit reward, or null when the reward is not a unit or nothing
		/// matched.
		/// </summary>
		public List<UnitConversionResult> conversionResultListRaw = new List<UnitConversionResult>();
		public List<UnitConversionResultProxy> conversionResultList = new List<UnitConversionResultProxy>();

		public CharacterConvertProxy(RewardItem[] rewards, UnitEvolutionResult[] unitEvolutionResults, UnitConversionResult[] unitConversionResults) {
			foreach (RewardItem item in rewards) {
				if (item == null) continue;

				rewardList.Add(new InventoryProxy(item));
			}

			foreach (UnitEvolutionResult result in unitEvolutionResults) {
				if (result == null) continue;

				evolutionResultList.Add(new UnitEvolutionResultProxy(result));
			}

			foreach (UnitConversionResult result in unitConversionResults) {
				if (result == null) continue;

				// Conversions are merged by output item: two conversions to item 5 with num 3 and
				// num 2 become one proxy with num 5. The merged proxy keeps the beforeUnitId of
				// the first result.
				var convertProxy = conversionResultList.Find(obj => obj.afterItemId == result.after_item_id);
				if (convertProxy == null) {
					conversionResultList.Add(new UnitConversionResultProxy(result));
					continue;
				}

				convertProxy.num += result.num;
			}

			conversionResultListRaw = new List<UnitConversionResult>();
			// Works on a copy so that each raw conversion can be claimed by only one unit reward.
			// The Remove below stops a later reward from matching the same entry again.
			var list = new List<UnitConversionResult>(unitConversionResults);
			for (int i = rewardList.Count - 1; 0 <= i; i--) {
				var item = rewardList[i];

				if (item.type == InventoryProxy.InventoryType.UNIT) {
					var unit = Units.GetById(item.id);
					var spiritItemId = unit.spirit_item_id;

					// A match needs both the unit's spirit item id and its exact spirit item
					// count. Find takes the earliest remaining match, and the loop walks
					// backwards, so later rewards claim earlier conversions. Rewards [item, unitA,
					// unitA] with two matching conversions c1 and c2 give [c1, c2, null], which is
					// reversed to [null, c2, c1].
					var rcResult = list.Find(obj => (obj != null && obj.after_item_id == unit.spirit_item_id && obj.num == unit.spirit_item_value));
					if (rcResult != null) {
						conversionResultListRaw.Add(rcResult);
						list.Remove(rcResult);
						continue;
					}
					conversionResultListRaw.Add(null);
				}
				else {
					conversionResultListRaw.Add(null);
				}
			}
			// Undoes the backwards walk so that the indices line up with rewardList.
			conversionResultListRaw.Reverse();
		}

		public CharacterConvertProxy(PresentTakeResponse response) : this(response.rewards, response.unit_evolution_results, response.unit_conversion_results) { }
		public CharacterConvertProxy(GachaDrawResponse response) : this(response.rewards, response.unit_evolution_results, response.unit_conversion_results) { }
		public CharacterConvertProxy(ShopItemPurchaseResponse response) : this(response.rewards, response.unit_evolution_results, response.unit_conversion_results) { }

		public override string ToString() {
			return string.Format("[CharacterConvertProxy:\nrewardList={0},\nevolutionResultList={1},\nconversionResultList={2}]", string.Join(",", rewardList.ConvertAll(input => input.id.ToString()).ToArray()), string.Join(",", evolutionResultList.ConvertAll(input => input.userUnitId.ToString()).ToArray()), string.Join(",", conversionResultList.ConvertAll(input => input.afterItemId.ToString()).ToArray()));
		}
	}

	public class UnitEvolutionResultProxy {
		public long userUnitId;
		public int beforeUnitId;
		public int afterUnitId;

		UserCharacterProxy _beforeCharacter;

		public UnitEvolutionResultProxy(UnitEvolutionResult result) {
			userUnitId = result.user_unit_id;
			beforeUnitId = result.before_unit_id;
			afterUnitId = result.after_unit_id;
		}

		public UserCharacterProxy beforeCharacter {
			get {
				if (_beforeCharacter == null) {
					_beforeCharacter = new UserCharacterProxy(Units.GetById(beforeUnitId), 1);
				}

				return _beforeCharacter;
			}
		}

		public UserCharacterProxy afterCharacter {
			get {
				// Read from the user data singleton on every access and never cached, so it shows
				// the unit's current state.
				return Engine.Common.Singleton<UserDataProxy>.instance.GetUserCharacterProxy(userUnitId);
			}
		}
	}

	public class UnitConversionResultProxy {
		public int beforeUnitId;
		public int afterItemId;
		public int num;

		UserCharacterProxy _beforeCharacter;
		UserItemProxy _afterItem;

		public UnitConversionResultProxy(UnitConversionResult result) {
			beforeUnitId = result.before_unit_id;
			afterItemId = result.after_item_id;
			num = result.num;
		}

		public UnitConversionResultProxy Clone() {
			return (UnitConversionResultProxy)MemberwiseClone();
		}

		public UserCharacterProxy beforeCharacter {
			get {
				if (_beforeCharacter == null) {
					_beforeCharacter = new UserCharacterProxy(Units.GetById(beforeUnitId), 1);
				}

				return _beforeCharacter;
			}
		}

		public UserItemProxy afterItem {
			get {
				// An item id of zero or less gives no item. The item is built once, with the num
				// at the time of the first read. A later change to num, on this object or on a
				// Clone that shares this cache, does not show in it.
				if (afterItemId <= 0) return null;

				if (_afterItem == null) {
					var uItem = new UserItem(afterItemId, num);
					_afterItem = new UserItemProxy(uItem);
				}
				return _afterItem;
			}
		}
	}
}
