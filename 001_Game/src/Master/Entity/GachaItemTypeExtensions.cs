/*
 * GetLabel returns the upper-case member name as the label for each listed GachaItemType and
 * throws otherwise; the static constructor first calls
 * MsgPackManager.PrepareType<GachaItemType>().
 */
using Network.Util;

namespace Master.Entity {
	public static class GachaItemTypeExtensions {
		static GachaItemTypeExtensions() {
			MsgPackManager.PrepareType<GachaItemType>();
		}
		public static string GetLabel( this GachaItemType value ) {
			switch( value ) {
				case GachaItemType.UNIT:	return "UNIT";
				case GachaItemType.EQUIPMENT:	return "EQUIPMENT";
				case GachaItemType.ITEM:	return "ITEM";
				case GachaItemType.SC:	return "SC";
				default: throw new System.Exception();
			}
		}
	}
}
