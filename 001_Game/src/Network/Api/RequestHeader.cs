/*
 * Request header for the API, holding the master, client and asset version strings, a UserDataType
 * list, session and request IDs and the platform, serialized under MessagePack keys 0 to 6. Its
 * first three fields use the same keys and names as ResponseHeader.
 */
using System;
using MsgPack.Serialization;
using Network.Util;

#pragma warning disable 0660,0661

namespace Network.Api
{
    /// <summary>
    /// The MessagePackMember numbers fix each field's key in the serialized form, so renumbering or
    /// reusing one breaks reading on the other side.
    /// </summary>
    [Serializable]
    public class RequestHeader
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

        // 最終ユーザデータ取得状態にあるUserDataType
        [MessagePackMember(3)]
        public UserDataType[] update_user_data_types;

        // セッションID
        [MessagePackMember(4)]
        public string session_id;

        // リクエストID
        [MessagePackMember(5)]
        public string request_id;

        // platform_type(bit3 > tablet/phone, bit2-0 > sp/dev/ios/gp)
        [MessagePackMember(6)]
        public PlatformType platform_type;

        static RequestHeader()
        {
            MsgPackManager.PrepareType<RequestHeader>();
        }

        public RequestHeader()
        {
        }

        /// <summary>
        /// Assigns the arguments unchanged; the UserDataType array is held by reference and is not
        /// copied.
        /// </summary>
        public RequestHeader(string master_version, string client_version, string asset_version, UserDataType[] update_user_data_types, string session_id, string request_id, PlatformType platform_type)
        {
            this.master_version = master_version;
            this.client_version = client_version;
            this.asset_version = asset_version;
            this.update_user_data_types = update_user_data_types;
            this.session_id = session_id;
            this.request_id = request_id;
            this.platform_type = platform_type;
        }

    }
}
