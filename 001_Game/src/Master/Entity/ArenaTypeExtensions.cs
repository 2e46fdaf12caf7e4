/*
 * Labels the two ArenaType values as regular or ranking matches and throws for any other value;
 * the static constructor first calls MsgPackManager.PrepareType<ArenaType>().
 */
namespace Master.Entity {
	public static class ArenaTypeExtensions {
		static ArenaTypeExtensions() {
			Network.Util.MsgPackManager.PrepareType<ArenaType>();
		}
		public static string GetLabel( this ArenaType value ) {
			switch( value ) {
				case ArenaType.REGULAR: return "レギュラー戦";
				case ArenaType.RANKING:	return "ランキング戦";
				default: throw new System.Exception();
			}
		}
	} 
}//namespace Master.Entity
