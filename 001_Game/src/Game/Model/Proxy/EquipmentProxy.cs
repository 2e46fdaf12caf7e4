/*
 * Combines a master equipment record with one copy's level, exp and mastery, and derives its stats
 * from them. The private constructor reads the max level from the rarity table and then calls
 * Upgrade, which turns surplus exp into levels by walking the exp table. Hp and strength
 * interpolate between their level-1 and max-level values. The other stats are flat. Every stat is
 * multiplied by a mastery bonus. The factories build a proxy from a master id, from a server
 * UserEquipment, or from a user equipment id looked up in the UserDataProxy singleton.
 */
using UnityEngine;

namespace Game.Model.Proxy {
	public class EquipmentProxy {
		Master.Entity.Equipment _model;

		int _level;
		int _exp;
		int _mastery;
		long _userEquipmentId;

		/// <summary>
		/// Taken from the rarity table; stays 0 when the rarity id is not found.
		/// </summary>
		int _maxLevel;
		/// <summary>
		/// Exp rows for the current level and the next one; Upgrade treats a null next row as the
		/// end of the table.
		/// </summary>
		Master.Entity.EquipmentExpTable _currentLevelRow;
		Master.Entity.EquipmentExpTable _nextLevelRow;

		/// <summary>
		/// _maxLevel must be set before Upgrade runs, because Upgrade compares the level it reaches
		/// against it.
		/// </summary>
		EquipmentProxy(Master.Entity.Equipment _model, int _level, int _exp, int _mastery, long _userEquipmentId) {
			this._model = _model;
			this._mastery = _mastery;
			this._userEquipmentId = _userEquipmentId;

			Master.Entity.EquipmentRarity equipmentRarity = Master.EquipmentRarities.GetById(_model.rarity);
			if (equipmentRarity != null) {
				_maxLevel = equipmentRarity.level_max;
			}

			Upgrade(_level, _exp);
		}

		/// <summary>
		/// A negative id returns null; user id 0 and mastery 0 mark a proxy that is not tied to an
		/// owned copy.
		/// </summary>
		public static EquipmentProxy CreateByEquipment(int Equipment, int level, int exp = 0) {
			if (Equipment < 0) {
				return null;
			}

			Master.Entity.Equipment model = Master.Equipments.GetById(Equipment);
			return new EquipmentProxy(model, level, exp, _mastery : 0, _userEquipmentId : 0);
		}

		public static EquipmentProxy CreateByUserEquipment(global::Network.Api.UserEquipment user_equipment) {
			Master.Entity.Equipment model = Master.Equipments.GetById(user_equipment.equipment_id);
			return new EquipmentProxy(model, user_equipment.level, user_equipment.exp, user_equipment.mastery, user_equipment.user_equipment_id);
		}

		/// <summary>
		/// Returns null for a non-positive id, or when the fetched record's own id is not positive.
		/// </summary>
		public static EquipmentProxy CreateByUserEquipment(long user_equipment_id) {
			if (0 < user_equipment_id) {
				global::Network.Api.UserEquipment user_equipment = Engine.Common.Singleton<UserDataProxy>.instance.GetUserEquipment(user_equipment_id);
				if (0 < user_equipment.user_equipment_id) {
					return CreateByUserEquipment(user_equipment);
				}
			}
			return null;
		}

		/// <summary>
		/// One level step costs next.exp minus current.exp. Example: rows at 100 and 250 with 200
		/// exp give a cost of 150, so the level rises by one and 50 exp remain. The loop repeats
		/// until a step costs more than the exp held or no next row exists. At max level the
		/// leftover exp is returned and cleared; otherwise this returns 0.
		/// </summary>
		public int Upgrade(int to_level, int to_exp) {
			_level = to_level;
			_exp = to_exp;
			_currentLevelRow = Master.EquipmentExpTables.GetByTypeLevel(_model.grow_type_id, _level);
			_nextLevelRow = Master.EquipmentExpTables.GetNextLevel(_model.grow_type_id, _level);

			while (_nextLevelRow != null && _nextLevelRow.exp - _currentLevelRow.exp <= _exp) {
				++_level;
				_exp -= _nextLevelRow.exp - _currentLevelRow.exp;
				_currentLevelRow = Master.EquipmentExpTables.GetByTypeLevel(_model.grow_type_id, _level);
				_nextLevelRow = Master.EquipmentExpTables.GetNextLevel(_model.grow_type_id, _level);
			}

			if (_level == _maxLevel) {
				int remain_exp = _exp;
				_exp = 0;
				return remain_exp;
			}

			return 0;
		}

		/// <summary>
		/// Mastery of 100 or more gives 1.2. Example: defence 7 becomes 8.4, which truncates to 8.
		/// </summary>
		float _masteryBonus {
			get {
				return 100 <= _mastery ? 1.2f : 1.0f;
			}
		}

		public long user_equipment_id {
			get {
				return _userEquipmentId;
			}
		}

		/// <summary>
		/// Looks the record up again on each read, so it shows current user data rather than the
		/// level and exp this proxy holds.
		/// </summary>
		public global::Network.Api.UserEquipment userEquipment {
			get {
				return Engine.Common.Singleton<UserDataProxy>.instance.GetUserEquipment(user_equipment_id);
			}
		}

		public int mastery {
			get {
				return _mastery;
			}
		}

		public Master.Entity.Equipment model {
			get {
				return _model;
			}
		}

		public string name {
			get {
				return _model.name;
			}
		}

		/// <summary>
		/// Read from the current exp row, which Upgrade keeps in step with _level.
		/// </summary>
		public int level {
			get {
				return _currentLevelRow.level;
			}
		}

		public int maxLevel {
			get {
				return _maxLevel;
			}
		}

		/// <summary>
		/// Exp needed to reach the next level; with no next row it falls back to the current row's
		/// own exp value.
		/// </summary>
		public int currentLevelRequireExp {
			get {
				return _nextLevelRow == null ? _currentLevelRow.exp : _nextLevelRow.exp - _currentLevelRow.exp;
			}
		}

		public int exp {
			get {
				return _exp;
			}
		}


		public int hp {
			get {
				// Linear from level-1 value to max-level value. Example: level 5 of 9 is t = 0.5.
				// When _maxLevel is 1 the divisor is held at one, so the level-1 value is used.
				return (int)(Mathf.Lerp(_model.param_hp_level_1, _model.param_hp_level_max, (float)(_currentLevelRow.level - 1) / Mathf.Max(_maxLevel - 1, 1)) * _masteryBonus);
			}
		}

		/// <summary>
		/// Uses the same level interpolation as hp, applied to the strength parameters.
		/// </summary>
		public int strength {
			get {
				return (int)(Mathf.Lerp(_model.param_str_level_1, _model.param_str_level_max, (float)(_currentLevelRow.level - 1) / Mathf.Max(_maxLevel - 1, 1)) * _masteryBonus);
			}
		}

		/// <summary>
		/// Flat stat that does not depend on level; only mastery scales it, with the result
		/// truncated toward zero.
		/// </summary>
		public int defence {
			get {
				return (int)(_model.param_def * _masteryBonus);
			}
		}

		public int magicalDefence {
			get {
				return (int)(_model.param_mdef * _masteryBonus);
			}
		}

		public int agility {
			get {
				return (int)(_model.param_agi * _masteryBonus);
			}
		}

		public int movementValue {
			get {
				return (int)(_model.param_mov * _masteryBonus);
			}
		}

		public int mp_initial {
			get {
				return (int)(_model.param_mp_initialize * _masteryBonus);
			}
		}

		public int mp_max {
			get {
				return (int)(_model.param_mp_max * _masteryBonus);
			}
		}

		public int cri {
			get {
				return (int)(_model.param_cri * _masteryBonus);
			}
		}

		public int block_rate {
			get {
				return (int)(_model.param_block_rate * _masteryBonus);
			}
		}

	}
}
