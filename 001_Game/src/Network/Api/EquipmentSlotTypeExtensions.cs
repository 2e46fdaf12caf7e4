/*
 * Relates the six equipment slots to the three master-data equipment categories, with each
 * category owning a numbered pair of slots. GetCategory and SlotMatch encode the same pairing in
 * opposite directions, and Opposit swaps a slot with its partner in the pair. A change to the slot
 * layout must therefore be made in all three methods.
 */
using System;

namespace Network.Api
{
public static class EquipmentSlotTypeExtensions
{
    public static Master.Entity.EquipmentCategory GetCategory(this EquipmentSlotType value)
    {
        if ( value == EquipmentSlotType.Weapon1 || value == EquipmentSlotType.Weapon2 )
        {
            return Master.Entity.EquipmentCategory.WEAPON;
        }
        else if ( value == EquipmentSlotType.Protector1 || value == EquipmentSlotType.Protector2 )
        {
            return Master.Entity.EquipmentCategory.PROTECTOR;
        }
        else if ( value == EquipmentSlotType.Accessory1 || value == EquipmentSlotType.Accessory2 )
        {
            return Master.Entity.EquipmentCategory.ACCESSORY;
        }
        // Any slot value outside the six known slots ends here with a plain Exception rather than
        // a default category.
        throw new Exception();
    }

    public static bool SlotMatch(this EquipmentSlotType value, Master.Entity.EquipmentCategory category)
    {
        if ( category == Master.Entity.EquipmentCategory.WEAPON )
        {
            return value == EquipmentSlotType.Weapon1 || value == EquipmentSlotType.Weapon2;
        }
        else if ( category == Master.Entity.EquipmentCategory.PROTECTOR )
        {
            return value == EquipmentSlotType.Protector1 || value == EquipmentSlotType.Protector2;
        }
        else if ( category == Master.Entity.EquipmentCategory.ACCESSORY )
        {
            return value == EquipmentSlotType.Accessory1 || value == EquipmentSlotType.Accessory2;
        }
        // A category other than the three handled ones matches no slot.
        return false;
    }

    public static EquipmentSlotType Opposit(this EquipmentSlotType slot_type)
    {
        switch (slot_type)
        {
            case EquipmentSlotType.Weapon1:
                return EquipmentSlotType.Weapon2;
            case EquipmentSlotType.Weapon2:
                return EquipmentSlotType.Weapon1;
            case EquipmentSlotType.Protector1:
                return EquipmentSlotType.Protector2;
            case EquipmentSlotType.Protector2:
                return EquipmentSlotType.Protector1;
            case EquipmentSlotType.Accessory1:
                return EquipmentSlotType.Accessory2;
            case EquipmentSlotType.Accessory2:
                return EquipmentSlotType.Accessory1;
            // Values outside the six pairs map to Weapon1, so an undefined cast value returns
            // Weapon1 rather than throwing as GetCategory does.
            default:
                return EquipmentSlotType.Weapon1;
        }
    }
}
}
