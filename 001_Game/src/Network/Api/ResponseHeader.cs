/*
 * Response header from the API, holding version strings, the server time as an unsigned 32-bit
 * value, a compression flag, an optional ApiError and two UserDataType lists, all keyed 0 to 7 for
 * MessagePack. An error here can carry maintenance details through ApiError.maintenance_setting.
 */
using System;
using MsgPack.Serialization;
using Network.Util;

#pragma warning disable 0660,0661

namespace Network.Api
{
    /// <summary>
    /// Keys 0 to 2 match RequestHeader's version fields; from key 3 on, the two headers hold
    /// different fields.
    /// </summary>
    [Serializable]
    public class ResponseHeader
    {
        // マスタデータバージョン
        [MessagePackMember(0)]
        public string master_version;

        // クライアントバージョン
        [MessagePackMember(1)]
        public string client_version;

        // アセットバージョン
        [MessagePackMember(2)]
        public string asset_version;

        // サーバーunix時刻
        [MessagePackMember(3)]
        public UInt32 server_time;

        // gzip圧縮ON/OFF
        [MessagePackMember(4)]
        public bool compressed;

        // response errorの内容があったらセット
        [MessagePackMember(5)]
        public ApiError error;

        // 更新されたユーザーデータ群
        [MessagePackMember(6)]
        public UserDataType[] updated_user_data_types;

        // マスタを上書きしたユーザーデータ群
        [MessagePackMember(7)]
        public UserDataType[] overwrite_user_data_types;

        /// <summary>
        /// Prepares ResponseHeader once, before its first use. ApiError's own static constructor
        /// runs separately, when that type is first used.
        /// </summary>
        static ResponseHeader()
        {
            MsgPackManager.PrepareType<ResponseHeader>();
        }

        public ResponseHeader()
        {
        }

        /// <summary>
        /// Sets the fields in key order; error and both arrays are stored as given, so a null
        /// argument leaves that field null.
        /// </summary>
        public ResponseHeader(string master_version, string client_version, string asset_version, UInt32 server_time, bool compressed, ApiError error, UserDataType[] updated_user_data_types, UserDataType[] overwrite_user_data_types)
        {
            this.master_version = master_version;
            this.client_version = client_version;
            this.asset_version = asset_version;
            this.server_time = server_time;
            this.compressed = compressed;
            this.error = error;
            this.updated_user_data_types = updated_user_data_types;
            this.overwrite_user_data_types = overwrite_user_data_types;
        }

    }
}
