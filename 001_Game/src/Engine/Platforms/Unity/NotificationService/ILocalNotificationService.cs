using System;

namespace Engine.Platforms.Unity.NotificationService
{
    /// <summary>
    /// ローカルプッシュ通知送信サービスインターフェイスです。
    /// </summary>
    public interface ILocalNotificationService
    {
        /// <summary>
        /// 初期化を行います。
        /// </summary>
        void Initialize();

        ///<summary>
        ///指定した日付のローカル通知を登録します。
        ///</summary>
        void RegisterLocalNotification(DateTime fireDate, string body, string title = "");

        ///<summary>
        ///指定した時間のローカル通知を登録します。
        ///</summary>
        void RegisterLocalNotification(int seconds, string body, string title = "");

        /// <summary>
        /// 登録されている全てのローカル通知をキャンセルします。
        /// </summary>
        void CancelAllLocalNotifications();

        /// <summary>
        /// ローカル通知設定是非の確認
        /// </summary>
        bool NotificationEnabled();
    }
}
