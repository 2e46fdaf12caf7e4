/*
 * Carries an error reported by the API as a MessagePack object whose four fields are keyed 0 to 3,
 * one of which is an optional MaintenanceSetting. ResponseHeader holds one of these in its error
 * field.
 */
using System;
using MsgPack.Serialization;
using Network.Util;

#pragma warning disable 0660,0661

namespace Network.Api
{
    [Serializable]
    public class ApiError
    {
        // 例外コード情報
        [MessagePackMember(0)]
        public string code;

        // 例外タイプ情報
        [MessagePackMember(1)]
        public Int32 type;

        // 例外補足情報
        [MessagePackMember(2)]
        public string detail;

        // 例外補足情報
        [MessagePackMember(3)]
        public MaintenanceSetting maintenance_setting;

        /// <summary>
        /// Runs once, before the first use of ApiError, to prepare the type with MsgPackManager.
        /// </summary>
        static ApiError()
        {
            MsgPackManager.PrepareType<ApiError>();
        }

        public ApiError()
        {
        }

        /// <summary>
        /// Stores each argument as given, so maintenance_setting refers to the caller's object.
        /// </summary>
        public ApiError(string code, Int32 type, string detail, MaintenanceSetting maintenance_setting)
        {
            this.code = code;
            this.type = type;
            this.detail = detail;
            this.maintenance_setting = maintenance_setting;
        }

    }
}
