/*
 * Holds one owned equipment instance: its own id, the master equipment_id, exp and level, the
 * user_unit_id of the unit holding it, and locked, removed and mastery values. The Equipment
 * property resolves equipment_id to its master record on first use and caches it. equippable then
 * reads that record's category.
 */
using System;
using UnityEngine;
using MsgPack;
using MsgPack.Serialization;
using Master.Entity;

namespace Network.Api
{
	[System.Serializable]
	public class UserEquipment
	{
		[MessagePackMember(0)]
		public long user_equipment_id;
		
		[MessagePackMember(1)]
		public int equipment_id;
		
		[MessagePackMember(2)]
		public bool removed;
		
		[MessagePackMember(3)]
		public int exp;
		
		[MessagePackMember(4)]
		public int level;
		
		[MessagePackMember(5)]
		public long user_unit_id;
		
		[MessagePackMember(6)]
		public bool locked;
		
		[MessagePackMember(7)]
		public int mastery;

		static UserEquipment()
		{
			Network.Util.MsgPackManager.PrepareType<UserEquipment>();
		}
		
		public UserEquipment()
		{
		}
		
		public UserEquipment(long user_equipment_id, int equipment_id, bool removed, int exp, int level, long user_unit_id, bool locked, int mastery) {
			this.user_equipment_id = user_equipment_id;
			this.equipment_id = equipment_id;
			this.removed = removed;
			this.exp = exp;
			this.level = level;
			this.user_unit_id = user_unit_id;
			this.locked = locked;
			this.mastery = mastery;
		}

		/// <summary>
		/// Cache filled by the Equipment getter; it has no MessagePackMember number.
		/// </summary>
		Equipment _master;
		/// <summary> 対応するマスタ取得 </summary>
		public Equipment Equipment
		{
			get
			{
				if(_master != null)
				{
					return _master;
				}
				// A null result is not cached, so the lookup repeats on each read until a record
				// is found. Once set, the cache is not refreshed if equipment_id later changes.
				_master = Master.Equipments.GetById(equipment_id);
				return _master;
			}
		}

		/// <summary> ユニットに装備可能か </summary>
		public bool equippable
		{
			get
			{
				// True only for WEAPON, PROTECTOR or ACCESSORY, and false for any other category.
				// Each check reads Equipment, so a missing master record makes this throw
				// NullReferenceException.
				if(Equipment.category == EquipmentCategory.WEAPON)
					return true;
				if(Equipment.category == EquipmentCategory.PROTECTOR)
					return true;
				if(Equipment.category == EquipmentCategory.ACCESSORY)
					return true;
				return false;
			}
		}
	}
}
