/*
 * Turns an enemy master row into a character by laying per-enemy values over its underlying unit.
 * The unit's base stats are worked out at the enemy's level. Each stat then adds the enemy's flat
 * offset and the sum from its equipment. The name, the AI and behaviour scripts and the counter
 * ratio fall back to the unit's own values when the enemy leaves them empty or zero. Equipment
 * auto skills are given as one list per skill number, with duplicate ids dropped.
 */
using Master;
using Master.Entity;
using Network.Api;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Model.Proxy {
	/// <summary>
	/// エネミーマスターのプロキシ
	/// </summary>
	public class EnemyProxy : CharacterProxy {
		Enemy _enemy;
		EquipmentsSpecProxy _equips;

		/// <summary>
		/// Only the weapon 1 and protector 1 slots are filled, each at level 1 and only when its id
		/// is positive. The other slots stay empty and add nothing to any sum.
		/// </summary>
		public EnemyProxy(Enemy enemy) : base(enemy.Unit, enemy.level) {
			_enemy = enemy;
			_equips = new EquipmentsSpecProxy();
			if (0 < enemy.weapon_equipment_id) _equips.dict.Add(EquipmentSlotType.Weapon1, EquipmentProxy.CreateByEquipment(enemy.weapon_equipment_id, 1, 0));
			if (0 < enemy.protector_equipment_id) _equips.dict.Add(EquipmentSlotType.Protector1, EquipmentProxy.CreateByEquipment(enemy.protector_equipment_id, 1, 0));
		}

		public override string name {
			get {
				if (string.IsNullOrEmpty(_enemy.name)) return base.name;
				return _enemy.name;
			}
		}

		/// <summary>
		/// This override is what feeds the enemy's level into the base class interpolation for hp,
		/// strength, defence and magic defence.
		/// </summary>
		public override int level {
			get {
				return _enemy.level;
			}
		}

		/// <summary>
		/// Example: base hp 594, offset 50, and a weapon and protector with hp 20 and 30 give 694.
		/// </summary>
		public override int hp {
			get {
				return base.hp + _enemy.offset_param_hp + _equips.hp;
			}
		}

		public override int strength {
			get {
				return base.strength + _enemy.offset_param_str + _equips.str;
			}
		}

		public override int defence {
			get {
				return base.defence + _enemy.offset_param_def + _equips.def;
			}
		}

		public override int magicalDefence {
			get {
				return base.magicalDefence + _enemy.offset_param_mdef + _equips.mdef;
			}
		}

		public override int movementValue {
			get {
				return base.movementValue + _enemy.offset_param_mov + _equips.mov;
			}
		}

		public override UnitCounterRatio counterRatio {
			get {
				// A counter ratio id of zero means the enemy uses the unit's own counter ratio.
				if (_enemy.counter_ratio_id == 0) return base.counterRatio;

				// The looked-up ratio is stored on the enemy entity itself, so it stays cached for
				// every proxy that shares that entity.
				if (_enemy.CounterRatio == null) _enemy.CounterRatio = Master.UnitCounterRatios.GetById(_enemy.counter_ratio_id);

				return _enemy.CounterRatio;
			}
		}

		public override int agility {
			get {
				return base.agility + _enemy.offset_param_agi + _equips.agi;
			}
		}

		public override string ai_script {
			get {
				if (string.IsNullOrEmpty(_enemy.ai_script)) return base.ai_script;
				return _enemy.ai_script;
			}
		}

		public override string behaviour_script {
			get {
				if (string.IsNullOrEmpty(_enemy.behaviour_script)) return base.behaviour_script;
				return _enemy.behaviour_script;
			}
		}

		public override int mp_max {
			get {
				return base.mp_max + _enemy.offset_param_mp_max + _equips.mp_max;
			}
		}

		public override int mp_initial {
			get {
				return base.mp_initial + _enemy.offset_param_mp_initialize + _equips.mp_initial;
			}
		}

		public List<UnitAutoSkill> otherAutoSkill1 {
			get {
				List<UnitAutoSkill> list = new List<UnitAutoSkill>();
				foreach (UnitAutoSkill autoSkill in _equips.autoSkills1) {
					// Drops entries that share an id, on top of the equipment list's own skipping
					// of repeated skill objects. The first entry seen wins.
					if (list.Find(obj => obj.id == autoSkill.id) != null) continue;
					list.Add(autoSkill);
				}
				return list;
			}
		}

		public List<UnitAutoSkill> otherAutoSkill2 {
			get {
				List<UnitAutoSkill> list = new List<UnitAutoSkill>();
				foreach (UnitAutoSkill autoSkill in _equips.autoSkills2) {
					if (list.Find(obj => obj.id == autoSkill.id) != null) continue;
					list.Add(autoSkill);
				}
				return list;
			}
		}

		public List<UnitAutoSkill> otherAutoSkill3 {
			get {
				List<UnitAutoSkill> list = new List<UnitAutoSkill>();
				foreach (UnitAutoSkill autoSkill in _equips.autoSkills3) {
					if (list.Find(obj => obj.id == autoSkill.id) != null) continue;
					list.Add(autoSkill);
				}
				return list;
			}
		}

		public List<UnitAutoSkill> otherAutoSkill4 {
			get {
				List<UnitAutoSkill> list = new List<UnitAutoSkill>();
				foreach (UnitAutoSkill autoSkill in _equips.autoSkills4) {
					if (list.Find(obj => obj.id == autoSkill.id) != null) continue;
					list.Add(autoSkill);
				}
				return list;
			}
		}

		public int[] otherAutoSkill1Ids {
			get {
				// Gives the ids in the same order as the deduplicated list, as a new array on each
				// read.
				return otherAutoSkill1.ConvertAll(input => input.id).ToArray();
			}
		}

		public int[] otherAutoSkill2Ids {
			get {
				return otherAutoSkill2.ConvertAll(input => input.id).ToArray();
			}
		}

		public int[] otherAutoSkill3Ids {
			get {
				return otherAutoSkill3.ConvertAll(input => input.id).ToArray();
			}
		}

		public int[] otherAutoSkill4Ids {
			get {
				return otherAutoSkill4.ConvertAll(input => input.id).ToArray();
			}
		}
	}
}
