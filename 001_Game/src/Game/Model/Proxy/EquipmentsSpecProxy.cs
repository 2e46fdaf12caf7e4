/*
 * Holds a unit's equipment by slot, adds up their stats and gathers their auto skills. It can be
 * built empty for the caller to fill through dict, from parallel id and level lists, or from a
 * user's unit equipment record. Every stat property walks all equipped items and adds the matching
 * value, so an empty set reports 0 for every stat. The auto skill lists collect each equipment
 * model's skill for one skill number, skipping nulls and repeats.
 */
using Master;
using Master.Entity;
using Network.Api;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Model.Proxy {
	public class EquipmentsSpecProxy {
		/// <summary>
		/// Holds at most one equipment per slot. Dictionary.Add throws if a slot is added twice,
		/// and that includes adds made through dict.
		/// </summary>
		Dictionary<EquipmentSlotType, EquipmentProxy> _dict;

		public EquipmentsSpecProxy() {
			_dict = new Dictionary<EquipmentSlotType, EquipmentProxy>();
		}

		/// <summary>
		/// 装備識別番号(1:武器1 2:武器2 3:防具1 4:防具2 5:アクセ1 6:アクセ2）、レベル
		/// </summary>
		public EquipmentsSpecProxy(List<int> ids /* 装備…weapon1_id, weapon2_id, protector1_id, protector2_id, accessory1_id, accessory2_id */, List<int>levels) {
			// Both lists need at least six entries, or indexing throws. An id of zero or less
			// leaves its slot empty and its level unused: ids [7, 0, 3, 0, 0, 0] fill only Weapon1
			// and Protector1.
			_dict = new Dictionary<EquipmentSlotType, EquipmentProxy>();
			if (0 < ids[0]) _dict.Add(EquipmentSlotType.Weapon1, EquipmentProxy.CreateByEquipment(ids[0], levels[0], 0));
			if (0 < ids[1]) _dict.Add(EquipmentSlotType.Weapon2, EquipmentProxy.CreateByEquipment(ids[1], levels[1], 0));
			if (0 < ids[2]) _dict.Add(EquipmentSlotType.Protector1, EquipmentProxy.CreateByEquipment(ids[2], levels[2], 0));
			if (0 < ids[3]) _dict.Add(EquipmentSlotType.Protector2, EquipmentProxy.CreateByEquipment(ids[3], levels[3], 0));
			if (0 < ids[4]) _dict.Add(EquipmentSlotType.Accessory1, EquipmentProxy.CreateByEquipment(ids[4], levels[4], 0));
			if (0 < ids[5]) _dict.Add(EquipmentSlotType.Accessory2, EquipmentProxy.CreateByEquipment(ids[5], levels[5], 0));
		}

		/// <summary>
		/// Returns the live dictionary, not a copy, so callers such as EnemyProxy add equipment to
		/// it directly.
		/// </summary>
		public Dictionary<EquipmentSlotType, EquipmentProxy> dict {
			get {
				return _dict;
			}
		}

		public static EquipmentsSpecProxy CreateByUserUnitEquipment(UserUnitEquipment user_unit_equipment) {
			// A slot whose CreateByUserEquipment result is null is left out of the dictionary.
			EquipmentProxy weapon1 = EquipmentProxy.CreateByUserEquipment(user_unit_equipment.weapon1);
			EquipmentProxy weapon2 = EquipmentProxy.CreateByUserEquipment(user_unit_equipment.weapon2);
			EquipmentProxy protector1 = EquipmentProxy.CreateByUserEquipment(user_unit_equipment.protector1);
			EquipmentProxy protector2 = EquipmentProxy.CreateByUserEquipment(user_unit_equipment.protector2);
			EquipmentProxy accessory1 = EquipmentProxy.CreateByUserEquipment(user_unit_equipment.accessory1);
			EquipmentProxy accessory2 = EquipmentProxy.CreateByUserEquipment(user_unit_equipment.accessory2);

			// Starts from the empty constructor and fills _dict directly, which it can do from
			// inside the same class.
			EquipmentsSpecProxy specProxy = new EquipmentsSpecProxy();
			if (weapon1 != null) specProxy._dict.Add(EquipmentSlotType.Weapon1, weapon1);
			if (weapon2 != null) specProxy._dict.Add(EquipmentSlotType.Weapon2, weapon2);
			if (protector1 != null) specProxy._dict.Add(EquipmentSlotType.Protector1, protector1);
			if (protector2 != null) specProxy._dict.Add(EquipmentSlotType.Protector2, protector2);
			if (accessory1 != null) specProxy._dict.Add(EquipmentSlotType.Accessory1, accessory1);
			if (accessory2 != null) specProxy._dict.Add(EquipmentSlotType.Accessory2, accessory2);
			return specProxy;
		}

		public int hp {
			get {
				// Example: a weapon with hp 20 and a protector with hp 30 give 50; no equipment
				// gives 0. The other stat sums below work the same way.
				int value = 0;
				foreach (var equip in _dict.Values) {
					value += equip.hp;
				}
				return value;
			}
		}

		public int str {
			get {
				int value = 0;
				foreach (var equip in _dict.Values) {
					value += equip.strength;
				}
				return value;
			}
		}

		public int def {
			get {
				int value = 0;
				foreach (var equip in _dict.Values) {
					value += equip.defence;
				}
				return value;
			}
		}

		public int mdef {
			get {
				int value = 0;
				foreach (var equip in _dict.Values) {
					value += equip.magicalDefence;
				}
				return value;
			}
		}

		public int agi {
			get {
				int value = 0;
				foreach (var equip in _dict.Values) {
					value += equip.agility;
				}
				return value;
			}
		}

		public int mov {
			get {
				int value = 0;
				foreach (var equip in _dict.Values) {
					value += equip.movementValue;
				}
				return value;
			}
		}

		public int cri {
			get {
				int value = 0;
				foreach (var equip in _dict.Values) {
					value += equip.cri;
				}
				return value;
			}
		}

		public int block_rate {
			get {
				int value = 0;
				foreach (var equip in _dict.Values) {
					value += equip.block_rate;
				}
				return value;
			}
		}

		public int mp_initial {
			get {
				int value = 0;
				foreach (var equip in _dict.Values) {
					value += equip.mp_initial;
				}
				return value;
			}
		}

		public int mp_max {
			get {
				int value = 0;
				foreach (var equip in _dict.Values) {
					value += equip.mp_max;
				}
				return value;
			}
		}

		/// <summary>
		/// 装備におけるオートスキル1を取得する
		/// </summary>
		public List<UnitAutoSkill> autoSkills1 {
			get {
				List<UnitAutoSkill> list = new List<UnitAutoSkill>();
				foreach (var equip in _dict.Values) {
					// Contains compares the skill objects, so two models that point at the same
					// skill add it only once. Entries follow the dictionary's enumeration order,
					// and a new list is built on each read.
					if (equip.model.AutoSkill1 == null || list.Contains(equip.model.AutoSkill1)) continue;
					list.Add(equip.model.AutoSkill1);
				}
				return list;
			}
		}

		/// <summary>
		/// 装備におけるオートスキル2を取得する
		/// </summary>
		public List<UnitAutoSkill> autoSkills2 {
			get {
				List<UnitAutoSkill> list = new List<UnitAutoSkill>();
				foreach (var equip in _dict.Values) {
					// Same as autoSkills1, but reads each model's second auto skill.
					if (equip.model.AutoSkill2 == null || list.Contains(equip.model.AutoSkill2)) continue;
					list.Add(equip.model.AutoSkill2);
				}
				return list;
			}
		}

		/// <summary>
		/// 装備におけるオートスキル3を取得する
		/// </summary>
		public List<UnitAutoSkill> autoSkills3 {
			get {
				List<UnitAutoSkill> list = new List<UnitAutoSkill>();
				foreach (var equip in _dict.Values) {
					// Same as autoSkills1, but reads each model's third auto skill.
					if (equip.model.AutoSkill3 == null || list.Contains(equip.model.AutoSkill3)) continue;
					list.Add(equip.model.AutoSkill3);
				}
				return list;
			}
		}

		/// <summary>
		/// 装備におけるオートスキル4を取得する
		/// </summary>
		public List<UnitAutoSkill> autoSkills4 {
			get {
				List<UnitAutoSkill> list = new List<UnitAutoSkill>();
				foreach (var equip in _dict.Values) {
					// Same as autoSkills1, but reads each model's fourth auto skill.
					if (equip.model.AutoSkill4 == null || list.Contains(equip.model.AutoSkill4)) continue;
					list.Add(equip.model.AutoSkill4);
				}
				return list;
			}
		}
	}
}
