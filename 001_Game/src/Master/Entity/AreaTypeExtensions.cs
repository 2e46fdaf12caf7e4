/*
 * Gives each AreaType value a Japanese display label; the static constructor calls
 * MsgPackManager.PrepareType<AreaType>() once, before the first GetLabel call.
 */
namespace Master.Entity {
	public static class AreaTypeExtensions {
		static AreaTypeExtensions() {
			Network.Util.MsgPackManager.PrepareType<AreaType>();
		}
		public static string GetLabel( this AreaType value ) {
			switch( value ) {
				case AreaType.MILLMANA:		return "ミルマーナ";
				case AreaType.SMELIA:		return "スメリア";
				case AreaType.GREYSHINNE:	return "グレイシーヌ";
				case AreaType.BRAKIA:		return "ブラキア";
				case AreaType.ALALATOS:		return "アララトス";
				case AreaType.NEEDEL:		return "ニーデル";
				case AreaType.ALDIA:		return "アルディア";
				case AreaType.ROMALIA:		return "ロマリア";

				case AreaType.DUMMY1:		return "ダミー１";
				case AreaType.DUMMY2:		return "ダミー２";
				// Any value without a case, such as an integer cast to AreaType, throws a bare
				// Exception with no message.
				default: throw new System.Exception();
			}
		}
	} 
}//namespace Master.Entity
