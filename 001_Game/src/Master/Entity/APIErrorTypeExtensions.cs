/*
 * Maps each listed APIErrorType value to a fixed Japanese display label through the GetLabel
 * extension method, and registers the enum type with MsgPackManager in a static constructor. The
 * runtime runs that constructor once, before the first GetLabel call, so this class registers the
 * type only when a label is first requested, not at program start.
 */
namespace Master.Entity
{
    /// <summary>
    /// APIエラータイプ列挙型拡張クラス（APIErrorType定義）
    /// </summary>
    public static class APIErrorTypeExtensions
    {
        /// <summary>
        /// This class has no other static members, so GetLabel is the only thing that triggers this
        /// constructor; the registration done here happens at most once per application domain.
        /// </summary>
        static APIErrorTypeExtensions()
        {
            // MsgPack用この型を利用することを宣言（デコードが高速）
            Network.Util.MsgPackManager.PrepareType<APIErrorType>();
        }
        /// <summary>
        /// ラベルを表示する
        /// </summary>
        public static string GetLabel(this APIErrorType value)
        {
            // Each case returns a constant string literal, so the result depends only on the value
            // passed and repeated calls return the same interned string.
            switch (value)
            {
                case APIErrorType.MAINTENANCE: return @"メンテナンス中エラー";
                case APIErrorType.SYSTEM_ERROR: return @"システムエラー";
                case APIErrorType.MASTER_VERSION_ERROR: return @"マスターバージョン相違";
                case APIErrorType.ASSET_VERSION_ERROR: return @"アセットバージョン相違";
                case APIErrorType.REQUEST_VALIDATION_ERROR: return @"リクエストパラメータ検証失敗";
                case APIErrorType.MASTER_DATA_ERROR: return @"マスタデータ不整合";
                case APIErrorType.REQUEST_ENCODE_ERROR: return @"エンコードエラー";
                case APIErrorType.AUTH_ERROR: return @"要認証エラー";
                case APIErrorType.REQUEST_SIGN_ERROR: return @"リクエスト整合性エラー";
                case APIErrorType.NG_WORD: return @"名前変更時のNGワードチェック失敗";
                case APIErrorType.FOLLOW_COUNT_OVER: return @"フォロー最大数超え";
                case APIErrorType.FOLLOW_DUPLICATE: return @"重複フォロー";
                case APIErrorType.USER_NOT_FOUND: return @"ユーザ取得失敗";
                // These three login-related labels each name the stage where the error occurs
                // (authentication, login, device handover), which tells them apart from the plain
                // AUTH_ERROR label above.
                case APIErrorType.SESSION_DISABLED: return @"認証時エラー:引き継ぎによってセッションが無効化された";
                case APIErrorType.AUTH_CODE_DISABLED: return @"ログイン時エラー:引き継ぎによってauth_codeが無効化された";
                case APIErrorType.BANNED: return @"ログイン時エラー:BAN済";
                case APIErrorType.DEVICE_CHANGE_USER_NOT_FOUND: return @"引き継ぎ時エラー:対象のユーザが存在しない";
                case APIErrorType.DEVICE_CHANGE_NOT_REQUESTED: return @"引き継ぎ時エラー:引き継ぎレコードが存在しない";
                case APIErrorType.DEVICE_CHANGE_INVALID_PASSWORD: return @"引き継ぎ時エラー:引き継ぎレコードのパスワード相違";
                case APIErrorType.CLIENT_VERSION_ERROR: return @"クライアントバージョン相違";
                case APIErrorType.REDIRECT_TO_REVIEW_SERVER_ERROR: return @"レビューサーバーへ接続する必要がある";
                case APIErrorType.PURCHASE_INVALID_ITEM: return @"不正なアイテムを購入しようとした";
                case APIErrorType.PURCHASE_NOT_FOUND_TRANSACTION: return @"購入状態がおかしい（購入状態が存在しない）";
                case APIErrorType.PURCHASE_INVALID_STATE: return @"購入状態がおかしい（キャンセルしようとして、できなかった場合）";
                case APIErrorType.PURCHASE_VELROVIA_INTERNAL_SERVER_ERROR: return @"共通サーバおかしい";
                case APIErrorType.PURCHASE_INVALID_PARAMS: return @"購入時に必要なパラメータが足りない（レシート情報がない場合）";
                case APIErrorType.PURCHASE_LIMIT_OVER: return @"購入限度額エラー";
                case APIErrorType.PURCHASE_DISABLED: return @"購入処理停止エラー";
                case APIErrorType.PURCHASE_AGE_REQUIRED: return @"未年齢認証エラー";
                case APIErrorType.PURCHASE_COUNT_LIMIT_OVER: return @"購入回数制限オーバー";
                case APIErrorType.PURCHASE_DATE_LIMIT_EXPIRE: return @"購入期限オーバー";
                default:
                    // Any value without a case, such as an integer code cast to APIErrorType that
                    // matches no listed member, lands here and throws a System.Exception with no
                    // message instead of returning a fallback label.
                    throw new System.Exception();
            }
        }
    }
}
