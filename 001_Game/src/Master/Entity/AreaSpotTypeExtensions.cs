/*
 * Gives each listed AreaSpotType value a Japanese display label through GetLabel, and registers
 * the enum with MsgPackManager once, when GetLabel is first called.
 */
namespace Master.Entity
{
    /// <summary>
    /// マップ区画種別列挙型拡張クラス（AreaSpotType定義）
    /// </summary>
    public static class AreaSpotTypeExtensions
    {
        static AreaSpotTypeExtensions()
        {
            // MsgPack用この型を利用することを宣言（デコードが高速）
            Network.Util.MsgPackManager.PrepareType<AreaSpotType>();
        }
        /// <summary>
        /// ラベルを表示する
        /// </summary>
        public static string GetLabel(this AreaSpotType value)
        {
            switch (value)
            {
                case AreaSpotType.QUEST_MAIN: return "メイン・降臨";
                case AreaSpotType.QUEST_SP: return "SP";
                // DUMMY3 and DUMMY4 have their own cases and labels, so passing them returns a
                // string rather than reaching the throwing default.
                case AreaSpotType.DUMMY3: return "ダミー3";
                case AreaSpotType.DUMMY4: return "ダミー4";
                case AreaSpotType.QUEST: return "クエスト";
                case AreaSpotType.GUILD: return "ギルド";
                case AreaSpotType.DUNGEON: return "ダンジョン";
                case AreaSpotType.ARENA: return "闘技場";
                default:
                    // Any value outside the listed cases, such as an undefined integer cast to
                    // AreaSpotType, throws a System.Exception with no message.
                    throw new System.Exception();
            }
        }
    }
}
