/*
 * Gives a unit's master data and its derived battle stats at a given level. Only the unit id is
 * stored: every property reads the master entry again through _master, and the max level is taken
 * once, at construction, from the unit's rarity. The hp, strength, defence and magicalDefence
 * getters interpolate from the level 1 value to the max value with t = (level - 1) /
 * (MAX_UNIT_STATUS_LEVEL - 1). Mathf.Lerp clamps t to 0..1 and the result is truncated to int. For
 * example, a stat going from 100 to 1100 with a cap of 100, at level 50, gives 100 + 1000 * 49/99,
 * about 594.9, so 594. Most members are virtual so that subclasses can add offsets or replace
 * values.
 */
using Network;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Model.Proxy {
	/// <summary>
	/// ユニットキャラクターのプロキシ
	/// </summary>
	public class CharacterProxy {
		/// <summary>
		/// Key into the unit master. The unit_id setter changes it, and from then on every
		/// master-backed property follows the new unit.
		/// </summary>
		int _unitId;
		protected int _level;
		protected int _maxLevel;

		/// <summary>
		/// The level is stored as given and is not clamped to the rarity's max level.
		/// </summary>
		public CharacterProxy(Master.Entity.Unit master, int level) {
			_unitId = master.id;
			_level = level;
			_Initialize();
		}

		/// <summary>
		/// Looked up again on every access, so a change to _unitId takes effect at once.
		/// </summary>
		protected Master.Entity.Unit _master {
			get {
				return Master.Units.Dictionary[_unitId];

			}
		}

		/// <summary>
		/// Runs only from the constructor, so changing unit_id later does not recompute _maxLevel.
		/// </summary>
		void _Initialize() {
			if (this._master != null) {
				_maxLevel = Master.UnitRarities.GetById(this._master.rarity).level_max;
			}
		}

		/// <summary>
		/// ユニットのIDを取得
		/// </summary>
		public int unit_id { get { return _master.id; } set { _unitId = value; } }
		/// <summary>
		/// ユニットの名前を取得
		/// </summary>
		public virtual string name { get { return _master.name; } }
		/// <summary>
		/// ユニットのレアリティを取得
		/// </summary>
		public int rarity { get { return _master.rarity; } }
		/// <summary>
		/// ユニットのモデル名を取得
		/// </summary>
		public string modelName { get { return _master.model_name; } }
		/// <summary>
		/// ユニットのマスタを取得
		/// </summary>
		public Master.Entity.Unit master { get { return _master; } }
		/// <summary>
		/// 移動タイプを取得
		/// </summary>
		public Master.Entity.UnitMoveType moveType { get { return _master.MoveType; } }
		/// <summary>
		/// レベルを取得
		/// </summary>
		public virtual int level { get { return _level; } }
		/// <summary>
		/// 最大レベルを取得
		/// </summary>
		public int max_level { get { return _maxLevel; } }
		/// <summary>
		/// HPの計算
		/// </summary>
		public virtual int hp { get { return (int)Mathf.Lerp(_master.param_hp_level_1, _master.param_hp_level_max, (float)(this.level - 1) / (float)(Master.Consts.GetByName("MAX_UNIT_STATUS_LEVEL").value_int - 1)); } }

		/// <summary>
		/// MP values come straight from master data and do not scale with level.
		/// </summary>
		public virtual int mp_max { get { return _master.param_mp_max; } }

		public virtual int mp_initial { get { return _master.param_mp_initialize; } }

		/// <summary>
		/// 攻撃力算出（STR基礎ステータス）
		/// </summary>
		public virtual int strength { get { return (int)Mathf.Lerp(_master.param_str_level_1, _master.param_str_level_max, (float)(this.level - 1) / (float)(Master.Consts.GetByName("MAX_UNIT_STATUS_LEVEL").value_int - 1)); } }

		/// <summary>
		/// 物理防御力算出（DEF基礎ステータス）
		/// </summary>
		public virtual int defence { get { return (int)Mathf.Lerp(_master.param_def_level_1, _master.param_def_level_max, (float)(this.level - 1) / (float)(Master.Consts.GetByName("MAX_UNIT_STATUS_LEVEL").value_int - 1)); } }

		/// <summary>
		/// 魔法防御力算出（MDEF基礎ステータス）
		/// </summary>
		public virtual int magicalDefence { get { return (int)Mathf.Lerp(_master.param_mdef_level_1, _master.param_mdef_level_max, (float)(this.level - 1) / (float)(Master.Consts.GetByName("MAX_UNIT_STATUS_LEVEL").value_int - 1)); } }

		/// <summary>
		/// MOV基礎ステータスを取得
		/// </summary>
		public virtual int movementValue { get { return _master.param_mov; } }

		public virtual Master.Entity.UnitCounterRatio counterRatio { get { return _master.ParamCounterRatio; } }

		public virtual int blockRate { get { return _master.param_block_rate; } }

		public virtual int evasionRate { get { return _master.param_evasion_rate; } }

		/// <summary>
		/// Always 0 here, unlike the other rates, which read master data.
		/// </summary>
		public virtual int criticalRate { get { return 0; } }

		public virtual bool can_leap { get { return _master.can_leap; } }

		public virtual int penetrationRegistRate { get { return _master.param_penetration_regist_rate; } }

		public virtual int agility { get { return _master.param_agi; } }

		public int normalSkillId => _master.normal_skill_id;

		public int activeSkillId1 => _master.active_skill_1_id;

		public int activeSkillId2 => _master.active_skill_2_id;

		public Master.Entity.UnitActiveSkill normalSkill => _master.NormalSkill;

		public Master.Entity.UnitActiveSkill activeSkill1 => _master.ActiveSkill1;

		public Master.Entity.UnitActiveSkill activeSkill2 => _master.ActiveSkill2;

		public virtual int autoSkillId1 => _master.auto_skill_1_id;

		public virtual int autoSkillId2 => _master.auto_skill_2_id;

		public virtual int autoSkillId3 => _master.auto_skill_3_id;

		public virtual int autoSkillId4 => _master.auto_skill_4_id;

		public virtual Master.Entity.UnitAutoSkill autoSkill1 => _master.AutoSkill1;

		public virtual Master.Entity.UnitAutoSkill autoSkill2 => _master.AutoSkill2;

		public virtual Master.Entity.UnitAutoSkill autoSkill3 => _master.AutoSkill3;

		public virtual Master.Entity.UnitAutoSkill autoSkill4 => _master.AutoSkill4;

		public virtual string ai_script => _master.ai_script;

		public virtual string behaviour_script => _master.behaviour_script;

		/// <summary>
		/// A unit with no role gives an empty icon name and a role id of 0.
		/// </summary>
		public string role_icon_name => _master.Role != null ? _master.Role.icon_name : string.Empty;

		public int role_id => _master.Role != null ? _master.Role.id : 0;

		/// <summary>
		/// ユニットのタイプを取得
		/// </summary>
		public string typeString {
			// Lists only the names of Type2, Type3 and Type4, skipping null ones, one per line.
			// Names A, none and B give A and B on two lines.
			get {
				var strings = new List<string>();
				if (_master.Type2 != null) strings.Add(_master.Type2.name);
				if (_master.Type3 != null) strings.Add(_master.Type3.name);
				if (_master.Type4 != null) strings.Add(_master.Type4.name);
				return string.Join("\n", strings.ToArray());
			}
		}

		/// <summary>
		/// キャラクタークエストを持っているか
		/// </summary>
		public bool hasCharacterQuest {
			get {
				// Checks only the first character quest slot.
				return !(this.master.CharacterQuest1 == null);
			}
		}

		/// <summary>
		/// キャラクタークエストで未クリアのものが存在するか
		/// </summary>
		public bool hasNotClearedCharacterQuest {
			get {
				// Returns true at the first quest that UserQuestsProxy does not report as cleared.
				// An empty quest list gives false.
				foreach (var quest in this.master.characterQuest) {
					if (!UserQuestsProxy.Cleared(quest.id)) return true;
				}
				return false;
			}
		}
	}
}
