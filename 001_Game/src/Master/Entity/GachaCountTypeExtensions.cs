/*
 * Labels each GachaCountType by the scope its limit counts over: no limit, per gacha ID, per
 * purchase course, or per course group. The static constructor calls MsgPackManager.PrepareType
 * first, and unlisted values throw.
 */
using Network.Util;

namespace Master.Entity {
    /// <summary>
    /// ガチャ制限をカウントするために使用するキーの種類
    /// </summary>
    public static class GachaCountTypeExtensions {
        static GachaCountTypeExtensions() {
            MsgPackManager.PrepareType<GachaCountType>();
        }
        public static string GetLabel( this GachaCountType value ) {
            switch( value ) {
				case GachaCountType.NO_LIMIT: return "制限なし";
				case GachaCountType.GACHA_SPEC: return "ガチャID毎";
				case GachaCountType.GACHA_COURSE: return "購入方法毎";
				case GachaCountType.GACHA_COURSE_GROUP: return "購入方法グループ毎";
                default: throw new System.Exception();
            }
        }
    }
}
