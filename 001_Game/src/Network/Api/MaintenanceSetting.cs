/*
 * Describes a maintenance period as a MessagePack object: a title and message for display, a
 * MaintenanceStatusType, unsigned 32-bit start and end values, and a list of user IDs. It reaches
 * the client through ApiError.maintenance_setting.
 */
using System;
using MsgPack.Serialization;
using Network.Util;

#pragma warning disable 0660,0661

namespace Network.Api
{
    [Serializable]
    public class MaintenanceSetting
    {
        // お知らせなどに表示するタイトル
        [MessagePackMember(0)]
        public string title;

        // お知らせなどに表示するメッセージ
        [MessagePackMember(1)]
        public string message;

        // メンテナンスステータス
        [MessagePackMember(2)]
        public MaintenanceStatusType status;

        // メンテナンス予約時の開始日時
        [MessagePackMember(3)]
        public UInt32 start_date;

        // メンテナンス予約時の終了日時
        [MessagePackMember(4)]
        public UInt32 end_date;

        // メンテナンス時に実施除外するUID一覧
        [MessagePackMember(5)]
        public System.Int64[] thru_user_ids;

        /// <summary>
        /// Prepares the type once, before its first use.
        /// </summary>
        static MaintenanceSetting()
        {
            MsgPackManager.PrepareType<MaintenanceSetting>();
        }

        public MaintenanceSetting()
        {
        }

        /// <summary>
        /// thru_user_ids is kept by reference, so later changes to the caller's array show up in
        /// this object.
        /// </summary>
        public MaintenanceSetting(string title, string message, MaintenanceStatusType status, UInt32 start_date, UInt32 end_date, long[] thru_user_ids)
        {
            this.title = title;
            this.message = message;
            this.status = status;
            this.start_date = start_date;
            this.end_date = end_date;
            this.thru_user_ids = thru_user_ids;
        }

    }
}
