/*
 * Labels GachaCostType values: HC_PAYED reads as paid HC only, while HC reads as HC with no such
 * distinction. Unlisted values throw, after MsgPackManager.PrepareType has run once.
 */
using Network.Util;

namespace Master.Entity {
	public static class GachaCostTypeExtensions {
		static GachaCostTypeExtensions() {
			MsgPackManager.PrepareType<GachaCostType>();
		}
		public static string GetLabel( this GachaCostType value ) {
			switch( value ) {
				case GachaCostType.ITEM:	return "ITEM";
				case GachaCostType.HC_PAYED:	return "HC(有償)";
				case GachaCostType.HC:	return "HC(区別なし)";
				default: throw new System.Exception();
			}
		}
	}
}
