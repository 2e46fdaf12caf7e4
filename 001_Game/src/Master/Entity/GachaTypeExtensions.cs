/*
 * Gives GachaType values Japanese labels and throws for unlisted ones; the static constructor
 * calls MsgPackManager.PrepareType first.
 */
using Network.Util;

namespace Master.Entity {
	public static class GachaTypeExtensions {
		static GachaTypeExtensions() {
			MsgPackManager.PrepareType<GachaType>();
		}
		public static string GetLabel( this GachaType value ) {
			switch( value ) {
				case GachaType.NORMAL:		return "定常";
				case GachaType.PICKUP:		return "ピックアップ";		
				case GachaType.START:		return "スタート";
				case GachaType.RELEASE:		return "リリース";
				case GachaType.MONTHLY:		return "月末月初";
				// The label text itself marks TICKET as hidden and used for gacha tickets.
				case GachaType.TICKET:		return "ガチャチケット用(非表示)";
				default: throw new System.Exception();
			}
		}
	}
}
