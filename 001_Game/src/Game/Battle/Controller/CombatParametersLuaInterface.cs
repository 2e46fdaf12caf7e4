/*
 * Exposes a battler's CombatParameters to Lua skill scripts as flat add_, set_ and read-only
 * members. Most add_ methods add to a values slot addressed by raw index in Values enum order. For
 * a positive amount only, they write a colored line to ActivityLogger, so negative amounts undo a
 * change silently. The set_ and ban_ methods turn a flag on for any value above 0 and off
 * otherwise. The remaining methods edit the critical arrays, the temp block and the two
 * dictionaries.
 */
using UnityEngine;
using Game.Battle.Battler;

namespace Game.Battle.Controller {
	public class CombatParametersLuaInterface {
		CombatParameters _param;
		/// <summary>
		/// Log tints: bluish for buffs, reddish for debuffs.
		/// </summary>
		Color colorGood = new Color(0.8f, 0.8f, 1.0f), colorBad = new Color(1f, 0.8f, 0.8f);

		public CombatParametersLuaInterface (CombatParameters param) {
			_param = param;
		}

		// 攻撃力
		public void add_str_up(int val) {
			// Slot 0 is StrUp; the numeric indexes in this class follow the Values enum and move
			// with it.
			_param.values[0] += val;
			if (val > 0) Game.Battle.Utility.ActivityLogger.instance.Log(false,_param.owner, colorGood, "攻UP "+val);
		}
		public int str_up {
			get {
				return _param.values [0];
			}
		}

		public void add_str_up_rate(int val) {
			_param.values[1] += val;
			// A percentage: StrUpRatio 50 multiplies strength by 1.5 in _strengthValue.
			if (val > 0) Game.Battle.Utility.ActivityLogger.instance.Log(false,_param.owner, colorGood, "攻UP "+val+"%");
		}
		public int str_up_rate {
			get {
				return _param.values [1];
			}

		}

		public void add_str_down(int val) {
			_param.values[2] += val;
			if (val > 0) Game.Battle.Utility.ActivityLogger.instance.Log(false,_param.owner, colorBad, "攻DOWN "+val);
		}
		public int str_down {
			get {
				return _param.values [2];
			}
		}

		// 物理防御
		public void add_def_up(int val) {
			// Slots 3 to 5 feed _physicalDefenceValue.
			_param.values[3] += val;
			if (val > 0) Game.Battle.Utility.ActivityLogger.instance.Log(false,_param.owner, colorGood, "物防UP "+val);
		}
		public int def_up {
			get {
				return _param.values [3];
			}
		}

		public void add_def_up_rate(int val) {
			_param.values[4] += val;
			if (val > 0) Game.Battle.Utility.ActivityLogger.instance.Log(false,_param.owner, colorGood, "物防UP "+val+"%");
		}
		public int def_up_rate {
			get {
				return _param.values [4];
			}

		}

		public void add_def_down(int val) {
			_param.values[5] += val;
			if (val > 0) Game.Battle.Utility.ActivityLogger.instance.Log(false,_param.owner, colorBad, "物防DOWN "+val);
		}
		public int def_down {
			get {
				return _param.values [5];
			}
		}

		// 魔力防御
		public void add_mdef_up(int val) {
			// Slots 6 to 8 are the MagDef up, ratio and down values read by _magicalDefenceValue.
			_param.values[6] += val;
			if (val > 0) Game.Battle.Utility.ActivityLogger.instance.Log(false,_param.owner, colorGood, "魔防UP "+val);
		}
		public int mdef_up {
			get {
				return _param.values [6];
			}
		}

		public void add_mdef_up_rate(int val) {
			_param.values[7] += val;
			if (val > 0) Game.Battle.Utility.ActivityLogger.instance.Log(false,_param.owner, colorGood, "魔防UP "+val+"%");
		}
		public int mdef_up_rate {
			get {
				return _param.values [7];
			}

		}

		public void add_mdef_down(int val) {
			_param.values[8] += val;
			if (val > 0) Game.Battle.Utility.ActivityLogger.instance.Log(false,_param.owner, colorBad, "魔防DOWN "+val);
		}
		public int mdef_down {
			get {
				return _param.values [8];
			}
		}

		// 早さ
		public void add_spd_up(int val){
			// Slot 9 is SpdUp, which speedValue adds flat.
			_param.values [9] += val;
			if (val > 0) Game.Battle.Utility.ActivityLogger.instance.Log(false,_param.owner, colorGood, "早UP "+val);
		}
		public int spd_up {
			get {
				return _param.values [9];
			}
		}

		public void add_spd_down(int val){
			_param.values [10] += val;
			if (val > 0) Game.Battle.Utility.ActivityLogger.instance.Log(false,_param.owner, colorBad, "早DOWN "+val);
		}
		public int spd_down {
			get {
				return _param.values [10];
			}
		}

		// 移動力
		public void add_move_up(int val) {
			// Slot 11 is MovUp; movementValue floors the total at 0.
			_param.values[11] += val;
			if (val > 0) Game.Battle.Utility.ActivityLogger.instance.Log(false,_param.owner, colorGood, "移動UP "+val);
		}
		public int move_up {
			get {
				return _param.values [11];
			}
		}

		public void add_move_down(int val) {
			_param.values[12] += val;
			if (val > 0) Game.Battle.Utility.ActivityLogger.instance.Log(false,_param.owner, colorBad, "移動DOWN "+val);
		}
		public int move_down {
			get {
				return _param.values [12];
			}
		}

		// 反撃率
		public void add_counter_up(int val) {
			// Slot 13 is CriticalUp, which GetCounterScale uses, so this raises the counter rate.
			_param.values[13] += val;
			if (val > 0) Game.Battle.Utility.ActivityLogger.instance.Log(false,_param.owner, colorGood, "反撃UP "+val);
		}
		public int counter_up {
			get {
				return _param.values [13];
			}
		}

		public void add_counter_down(int val) {
			// Slot 14 is CriticalDown, which lowers the counter rate the same way.
			_param.values[14] += val;
			if (val > 0) Game.Battle.Utility.ActivityLogger.instance.Log(false,_param.owner, colorBad, "反撃DOWN "+val);
		}

		// 命中率
		public void add_accuracy_rate(int val) {
			// Accuracy is kept within 0 to 100 and logged on every call, negative amounts
			// included; e.g. 90 + 20 stays at 100.
			_param.values[15] = Mathf.Clamp (_param.values [15] + val, 0, 100);
			Game.Battle.Utility.ActivityLogger.instance.Log(false,_param.owner, colorGood, "命中率 "+_param.values[15]);
		}

		public int counter_down {
			get {
				return _param.values [14];
			}
		}

		// Block
		public void add_block_up(int val) {
			// Slot 16 is BlockUp, used by blockRate.
			_param.values[16] += val;
			if (val > 0) Game.Battle.Utility.ActivityLogger.instance.Log(false,_param.owner, colorGood, "BLOCK UP "+val);
		}
		public int block_up {
			get {
				return _param.values [16];
			}
		}


		public void add_block_down(int val) {
			_param.values[17] += val;

			if (val > 0) Game.Battle.Utility.ActivityLogger.instance.Log(false,_param.owner, colorBad, "BLOCK DOWN "+val);
		}
		public int block_down {
			get {
				return _param.values [17];
			}
		}

		// 回避率
		public void add_avoid_up(int val) {
			// Slot 18 is AvoidUp; avoidRate is AvoidUp minus AvoidDown.
			_param.values[18] += val;
			if (val > 0) Game.Battle.Utility.ActivityLogger.instance.Log(false,_param.owner, colorGood, "回避UP "+val);
		}
		public int avoid_up {
			get {
				return _param.values [18];
			}
		}

		public void add_avoid_down(int val) {
			_param.values[19] += val;
			if (val > 0) Game.Battle.Utility.ActivityLogger.instance.Log(false,_param.owner, colorBad, "回避DOWN "+val);
		}
		public int avoid_down {
			get {
				return _param.values [19];
			}
		}

		public void add_critical_up(int val)
		{
			// Raises the critical rate bonus in all three direction slots.
			_param.critRatUpVal[BattleRuler.Direction.Front] += val;
			_param.critRatUpVal[BattleRuler.Direction.Side] += val;
			_param.critRatUpVal[BattleRuler.Direction.Back] += val;
			if (val > 0) Game.Battle.Utility.ActivityLogger.instance.Log(false,_param.owner, colorGood, "クリティカルUP "+val);
		}

		public void add_critical_up_dir (int val, int dir)
		{
			// Takes val first and then dir, the reverse of add_critical_damage_scale.
			_param.critRatUpVal[dir] += val;
			if (val > 0) Game.Battle.Utility.ActivityLogger.instance.Log(false,_param.owner, colorGood, "クリティカルUP "+val);
		}

		public void add_critical_up_temp (int val)
		{
			// Goes into temp, which Reset clears.
			_param.temp.crtRtUpVal += val;
			if (val > 0) Game.Battle.Utility.ActivityLogger.instance.Log(false,_param.owner, colorGood, "一時クリティカルUP "+val);
		}


		// Critital
		public void add_critical_down(int val) {
			// Slot 20 is CriticalRatioDown, which criticalRate subtracts.
			_param.values[20] += val;
			if (val > 0) Game.Battle.Utility.ActivityLogger.instance.Log(false,_param.owner, colorBad, "クリティカルDOWN "+val);
		}
		public int critical_down {
			get {
				return _param.values [20];
			}
		}

		public void add_critical_damage_scale (int dir, int val)
		{
			// Changes the per-direction critical damage bonus; it is never logged, and Reset does
			// not undo it.
			_param.critDmgScl [dir] += val;
		}

		// 攻撃禁止
		public void ban_attack (int val) {
			_param.flags[(int)CombatParameters.Flags.BanAttack] = val > 0;
			// Logged for any value, without a color.
			Game.Battle.Utility.ActivityLogger.instance.Log(false,_param.owner, "攻撃禁止 "+val);
		}
		// 反撃禁止
		public void ban_counter (int val) {
			_param.flags[(int)CombatParameters.Flags.BanCounter] = val > 0;
			Game.Battle.Utility.ActivityLogger.instance.Log(false,_param.owner, "反撃禁止 "+val);
		}
		// 回避
		public void can_avoid (int val) {
			// Reset turns this back on.
			_param.flags[(int)CombatParameters.Flags.CanAvoid] = val > 0;
			Game.Battle.Utility.ActivityLogger.instance.Log(false,_param.owner, "回避可能 "+val);
		}
		// ZOC
		public void has_zoc(int val, int size) {
		}


		// 回復Up
		public void add_heal_up(int val) {
			// Slot 21 is HealUp, used by healValue.
			_param.values[21] += val;
			if (val > 0) Game.Battle.Utility.ActivityLogger.instance.Log(false,_param.owner, colorGood, "回復量UP "+val);
		}
		public int heal_up {
			get {
				return _param.values [21];
			}
		}
		// 回復Down
		public void add_heal_down(int val) {
			_param.values[22] += val;
			if (val > 0) Game.Battle.Utility.ActivityLogger.instance.Log(false,_param.owner, colorBad, "回復量DOWN "+val);
		}
		public int heal_down {
			get {
				return _param.values [22];
			}
		}

		// MP使用割合
		public void set_magicpoint_use_ratio(int val) {
			// Slot 27 is MagicPointUseRatio; this overwrites instead of adding, so the last call
			// wins.
			_param.values[27] = val;
			if (val > 0) Game.Battle.Utility.ActivityLogger.instance.Log(false,_param.owner, colorBad, "MP使用割合 "+val+"%");
		}
		// DAMAGE減少
		public void add_damage_decrement_ratio(int val) {
			// Slot 23 is DamageDecRatio; amounts accumulate without logging.
			_param.values[23] += val;
		}
		public void set_damage_max_ratio(int ratio){
			// A negative ratio removes the cap; otherwise slot 28 (MaxDamage) becomes that percent
			// of the owner's maxHP, e.g. 25 with maxHP 400 gives 100.
			if (ratio < 0) {
				_param.values [28] = int.MaxValue;
			} else {
				_param.values [28] = (int)((double)ratio * 0.01 * _param.owner.property.maxHP);
			}

		}
        // 物理防御無視
        public void set_ignore_physical_defence(int val) {
			// Takes effect on the next defence read: the base defence term becomes 0.
			_param.flags[(int)CombatParameters.Flags.IgnorePhyDef] = val > 0;
		}
        // 魔力防御無視
		public void set_ignore_magical_defence(int val) {
			_param.flags[(int)CombatParameters.Flags.IgnoreMagDef] = val > 0;
		}
        public void set_ban_instant_buff(int val) {
			// None of the flag setters from here on write a log line.
			_param.flags[(int)CombatParameters.Flags.BanInstantBuf] = val > 0;
		}
        public void set_ban_instant_debuff(int val) {
			_param.flags[(int)CombatParameters.Flags.BanInstantDebuf] = val > 0;
		}
        public void set_ban_continuous_buff(int val) {
			_param.flags[(int)CombatParameters.Flags.BanContinuousBuf] = val > 0;
		}
        public void set_ban_continuous_debuff(int val) {
			_param.flags[(int)CombatParameters.Flags.BanContinuousDebuf] = val > 0;
		}
        public void set_ban_recieve_instant_buff(int val) {
			_param.flags[(int)CombatParameters.Flags.BanRecieveInstantBuf] = val > 0;
		}
        public void set_ban_recieve_instant_debuff(int val) {
			_param.flags[(int)CombatParameters.Flags.BanRecieveInstantDebuf] = val > 0;
		}
        public void set_ban_recieve_continuous_buff(int val) {
			_param.flags[(int)CombatParameters.Flags.BanRecieveContinuousBuf] = val > 0;
		}
        public void set_ban_recieve_continuous_debuff(int val) {
			_param.flags[(int)CombatParameters.Flags.BanRecieveContinuousDebuf] = val > 0;
		}
        public void set_ban_activeskills(int val) {
			_param.flags[(int)CombatParameters.Flags.BanActiveSkill] = val > 0;
		}


		// state関係追加 16:52 2015/08/16
		public void add_statetype_regist (int type, int regist) {
			// The first call stores regist, and later calls for the same type add to it. So 30
			// then 20 gives 50, which CheckStateTypeRegistance compares with a roll of 0 to 99.
			if (!_param.dictStateTypeRegist.ContainsKey (type)) {
				_param.dictStateTypeRegist.Add (type, regist);
			} else {
				_param.dictStateTypeRegist[type] += regist;
			}
		}

		// スキル用の方向毎反撃率アップ
		public void add_counterratio_front (int val) {
			// These slots feed GetCounterBaseRate for the matching direction.
			_param.values[(int)CombatParameters.Values.CriticalRatioFwd] += val;
		}
		public void add_counterratio_side (int val) {
			_param.values[(int)CombatParameters.Values.CriticalRatioSide] += val;
		}
		public void add_counterratio_back (int val) {
			_param.values[(int)CombatParameters.Values.CriticalRatioBack] += val;
		}

        #region 種類間係数
        public void add_unitrelation_damagescale(int type_id, int scale)
        {
            // Seeds the ruler default before adding, matching GetDamageScaleByTypes.
            if (!_param.dictDamageScaleGoodRelations.ContainsKey(type_id))
            {
                _param.dictDamageScaleGoodRelations.Add(type_id, Controller.BattleRuler.defaultDamageScaleGoodRelation);
            }
            // scale is a percent: a default d plus scale 20 becomes d + 0.2.
            _param.dictDamageScaleGoodRelations[type_id] += scale * 0.01f;
        }
        #endregion
	}
}
