/*
 * Lists, for one unit, the user equipment id held in each of six slots: two weapons, two
 * protectors and two accessories. SlotUserEquipmentId maps an EquipmentSlotType to the matching
 * field, and SlotEquippable builds on that result.
 */
using System;
using UnityEngine;
using MsgPack;
using MsgPack.Serialization;


namespace Network.Api
{
	[System.Serializable]
	public class UserUnitEquipment
	{
		[MessagePackMember(0)]
		public long user_unit_id;
		
		[MessagePackMember(1)]
		public long weapon1;
		
		[MessagePackMember(2)]
		public long weapon2;
		
		[MessagePackMember(3)]
		public long protector1;
		
		[MessagePackMember(4)]
		public long protector2;
		
		[MessagePackMember(5)]
		public long accessory1;
		
		[MessagePackMember(6)]
		public long accessory2;

		static UserUnitEquipment()
		{
			Network.Util.MsgPackManager.PrepareType<UserUnitEquipment>();
		}
		
		public UserUnitEquipment()
		{
		}
		
		public UserUnitEquipment(long user_unit_id, long weapon1, long weapon2, long protector1, long protector2, long accessory1, long accessory2) {
			this.user_unit_id = user_unit_id;
			this.weapon1 = weapon1;
			this.weapon2 = weapon2;
			this.protector1 = protector1;
			this.protector2 = protector2;
			this.accessory1 = accessory1;
			this.accessory2 = accessory2;
		}

		public long SlotUserEquipmentId(EquipmentSlotType slot)
		{
			switch(slot)
			{
				case EquipmentSlotType.Weapon1:
					return weapon1;
				case EquipmentSlotType.Weapon2:
					return weapon2;
				case EquipmentSlotType.Protector1:
					return protector1;
				case EquipmentSlotType.Protector2:
					return protector2;
				case EquipmentSlotType.Accessory1:
					return accessory1;
				case EquipmentSlotType.Accessory2:
					return accessory2;
				// Any slot value not listed above, including an out-of-range cast, gives -1.
				default:
					return -1;
			}
		}

		public bool SlotEquippable(EquipmentSlotType slot)
		{
			// True for any of the six listed slots unless the stored id is itself -1. For example,
			// weapon1 = 0 still yields true. An unlisted slot gives false.
			return SlotUserEquipmentId(slot) != -1;
		}
	}
}
