/*
 * Labels each EquipmentCategory in Japanese (weapon, armour, accessory and the
 * equipment-experience material); the static constructor calls MsgPackManager.PrepareType first.
 */
using Network.Util;

namespace Master.Entity {
	public static class EquipmentCategoryExtensions {
		static EquipmentCategoryExtensions() {
			MsgPackManager.PrepareType<EquipmentCategory>();
		}
		public static string GetLabel( this EquipmentCategory value ) {
			switch( value ) {
				case EquipmentCategory.WEAPON:		return "武器";
				case EquipmentCategory.PROTECTOR:	return "防具";
				case EquipmentCategory.ACCESSORY:	return "アクセサリ";
				case EquipmentCategory.MATERIAL_WEAPON:		return "装備経験値素材";
				// These two labels carry the 【欠番】 marker in their text, yet they still resolve
				// instead of throwing.
				case EquipmentCategory.MATERIAL_ARMOR:		return "【欠番】防具用素材";
				case EquipmentCategory.MATERIAL_ACCESSORY:	return "【欠番】アクセサリ用素材";
				default: throw new System.Exception();
			}
		}
	}
}
