/*
 * Returns each listed ShopItemType's upper-case member name as its label, covering the
 * GachaItemType set plus HC, and throws for others after MsgPackManager.PrepareType has run once.
 */
using Network.Util;

namespace Master.Entity {
	public static class ShopItemTypeExtensions {
		static ShopItemTypeExtensions() {
			MsgPackManager.PrepareType<ShopItemType>();
		}
		public static string GetLabel( this ShopItemType value ) {
			switch( value ) {
				case ShopItemType.UNIT:	return "UNIT";
				case ShopItemType.EQUIPMENT:	return "EQUIPMENT";
				case ShopItemType.ITEM:	return "ITEM";
				case ShopItemType.SC:	return "SC";
				case ShopItemType.HC:	return "HC";
				default: throw new System.Exception();
			}
		}
	}
}
