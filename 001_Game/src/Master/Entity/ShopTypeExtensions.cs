/*
 * Labels ShopType values with their member names and throws after the switch for anything
 * unlisted; MsgPackManager.PrepareType<ShopType>() runs first.
 */
using Network.Util;

namespace Master.Entity {
	public static class ShopTypeExtensions {
		static ShopTypeExtensions() {
			MsgPackManager.PrepareType<ShopType>();
		}
		public static string GetLabel( this ShopType value ) {
			switch( value ) {
				case ShopType.NORMAL: return "NORMAL";
				case ShopType.HC: return "HC";
				case ShopType.SPECIAL: return "SPECIAL";
			}
			throw new System.Exception();
		}
	}
}
