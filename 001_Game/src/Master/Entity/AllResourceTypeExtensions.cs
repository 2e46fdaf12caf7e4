/*
 * Gives each listed AllResourceType value a display label through GetLabel, and registers the enum
 * with MsgPackManager once, when GetLabel is first called.
 */
namespace Master.Entity
{
    /// <summary>
    /// リソースタイプ列挙型拡張クラス（AllResourceType定義）
    /// </summary>
    public static class AllResourceTypeExtensions
    {
        static AllResourceTypeExtensions()
        {
            // MsgPack用この型を利用することを宣言（デコードが高速）
            Network.Util.MsgPackManager.PrepareType<AllResourceType>();
        }
        /// <summary>
        /// ラベルを表示する
        /// </summary>
        public static string GetLabel(this AllResourceType value)
        {
            switch (value)
            {
                case AllResourceType.UNIT: return "UNIT";
                case AllResourceType.EQUIPMENT: return "EQUIPMENT";
                case AllResourceType.ITEM: return "ITEM";
                case AllResourceType.SC: return "SC";
                // HC_PAYED, HC_FREE and HC get separate labels marking paid, free or no
                // distinction, so the three currency variants stay distinguishable when shown.
                case AllResourceType.HC_PAYED: return "HC(有償)";
                case AllResourceType.HC_FREE: return "HC(無償)";
                case AllResourceType.HC: return "HC(区別なし)";
                default:
                    // Unlisted values throw a System.Exception with no message.
                    throw new System.Exception();
            }
        }
    }
}
