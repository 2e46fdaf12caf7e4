namespace Engine.Platforms.Unity.NotificationService
{
    /// <summary>
    /// リモートプッシュ通知送信サービスインターフェイスです。
    /// </summary>
    public interface IRemoteNotificationService
    {
        /// <summary>
        /// 初期化を行います。
        /// </summary>
        void Initialize();
        
        /// <summary>
        /// リモート通知設定是非の確認
        /// </summary>
        bool NotificationEnabled();

        /// <summary>
        /// デバイストークン
        /// </summary>
        string deviceToken { get; }

        /// <summary>
        /// デバイストークン受領
        /// </summary>
        bool   tokenReceived{ get; }
    }
}
