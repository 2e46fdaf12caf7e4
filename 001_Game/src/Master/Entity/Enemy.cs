/*
 * Holds one enemy placement row of master data, packed with MessagePack under numbered members,
 * and resolves its id fields into objects on demand. Each reference property calls a static
 * GetById with its id on first read and caches the result in a private field, so later reads skip
 * the lookup.
 */
using System;
using UnityEngine;
using MsgPack;
using MsgPack.Serialization;
using Network.Util;

namespace Master.Entity
{
	[System.Serializable]
	public class Enemy
	{
		/// <summary>
		/// The number in each MessagePackMember attribute identifies the member in packed data, so
		/// existing numbers must stay unchanged when fields are added.
		/// </summary>
		[MessagePackMember(0)] public int id; //内部ID
		[MessagePackMember(1)] public string stage_id;
		[MessagePackMember(2)] public int index; //配置場所
		[MessagePackMember(3)] public int rate;
		[MessagePackMember(4)] public int enemy_category_type_id; //種類ID
		[MessagePackMember(5)] public string name; //名称
		[MessagePackMember(6)] public int unit_id; //ユニットマスターID
		[MessagePackMember(7)] public int level; //レベル
		[MessagePackMember(8)] public int weapon_equipment_id; //武器装備
		[MessagePackMember(9)] public int protector_equipment_id; //防具装備
		[MessagePackMember(10)] public int offset_param_hp; //HP補正率(%)
		[MessagePackMember(11)] public int offset_param_str; //STR補正値
		[MessagePackMember(12)] public int offset_param_def; //DEF補正値
		[MessagePackMember(13)] public int offset_param_mdef; //MDEF補正値
		[MessagePackMember(14)] public int offset_param_agi; //AGI補正値
		[MessagePackMember(15)] public int offset_param_mov; //MOV補正値
		[MessagePackMember(16)] public int offset_param_mp_max; //MP最大値
		[MessagePackMember(17)] public int offset_param_mp_initialize; //MP初期値
		[MessagePackMember(18)] public int counter_ratio_id;
		[MessagePackMember(19)] public string ai_script; //AIスクリプト名
		[MessagePackMember(20)] public string behaviour_script; //ビヘイビアスクリプト名
		[MessagePackMember(21)] public int lottery_reward_set_id; //抽選報酬セットID
		[MessagePackMember(22)] public int argument1; //ビヘイビヤスクリプトの第一引数
		[MessagePackMember(23)] public int argument2; //ビヘイビヤスクリプトの第二引数
		[MessagePackMember(24)] public int argument3; //ビヘイビヤスクリプトの第三引数
		[MessagePackMember(25)] public int argument4; //ビヘイビヤスクリプトの第四引数
		[MessagePackMember(26)] public string death_motion;
		/// <summary>
		/// Caches for the reference properties below; they carry no member number, so they are not
		/// packed and start out null on each deserialized instance.
		/// </summary>
		Unit _Unit;
		Equipment _WeaponEquipment;
		Equipment _ProtectorEquipment;
		UnitCounterRatio _CounterRatio;
		UnitLotteryRewardSet _LotteryRewardSet;

		static Enemy()
		{
			MsgPackManager.PrepareType<Enemy>();
		}
		public Unit Unit {
			get {
				// A null lookup result is not kept as found, so the next read calls GetById again.
				// Example: with unit_id 5 the first read caches the Unit for 5, and setting
				// unit_id to 6 afterwards still returns that cached Unit.
				if (_Unit == null) {
					_Unit = Units.GetById(unit_id);
				}
				return _Unit;
			}
			// Assigning null clears the cache, so the next read looks up unit_id again.
			set {
				_Unit = value;
			}
		}
		public Equipment WeaponEquipment {
			get {
				if (_WeaponEquipment == null) {
					_WeaponEquipment = Equipments.GetById(weapon_equipment_id);
				}
				return _WeaponEquipment;
			}
			set {
				_WeaponEquipment = value;
			}
		}
		public Equipment ProtectorEquipment {
			get {
				if (_ProtectorEquipment == null) {
					_ProtectorEquipment = Equipments.GetById(protector_equipment_id);
				}
				return _ProtectorEquipment;
			}
			set {
				_ProtectorEquipment = value;
			}
		}
		public UnitCounterRatio CounterRatio {
			get {
				if (_CounterRatio == null) {
					_CounterRatio = UnitCounterRatios.GetById(counter_ratio_id);
				}
				return _CounterRatio;
			}
			set {
				_CounterRatio = value;
			}
		}
		public UnitLotteryRewardSet LotteryRewardSet {
			get {
				if (_LotteryRewardSet == null) {
					_LotteryRewardSet = UnitLotteryRewardSets.GetById(lottery_reward_set_id);
				}
				return _LotteryRewardSet;
			}
			set {
				_LotteryRewardSet = value;
			}
		}
	}

}
