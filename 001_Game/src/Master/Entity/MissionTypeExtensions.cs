/*
 * Labels the four MissionType kinds (normal, event, daily and tutorial) in Japanese and throws for
 * others; the static constructor first calls MsgPackManager.PrepareType<MissionType>().
 */
using Network.Util;

namespace Master.Entity {
	public static class MissionTypeExtensions {
		static MissionTypeExtensions() {
			MsgPackManager.PrepareType<MissionType>();
		}
		public static string GetLabel( this MissionType value ) {
			switch( value ) {
				case MissionType.NORMAL:	return "通常";
				case MissionType.EVENT:		return "イベント";
				case MissionType.DAIRY:		return "デイリー";
				case MissionType.TUTORIAL:	return "チュートリアル";
				default: throw new System.Exception();
			}
		}
	}
}
