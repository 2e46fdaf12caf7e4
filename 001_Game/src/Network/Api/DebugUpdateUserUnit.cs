/*
 * Asks /api/debug_update_user_unit to change an owned unit, identified by user_unit_id, to the
 * given level and unit_id, and decodes a reply with the updated user_data. Pack serializes the
 * three fields as MsgPack members 0 to 2. RpcHttpClient.Instance sends the packed request and
 * returns the error, header and bytes to a handler that stores them here. GetResponse then returns
 * the stored response, and reusing one instance for a second Call overwrites the first reply.
 */
using System;
using System.Collections;
using Network.Http;
using Network.Util;
using MsgPack.Serialization;
using System.Collections.Generic;

/// <summary>
/// 所持ユニットのステータスを更新
/// 2014/12/22
/// </summary>
namespace Network.Api
{
    [Serializable]
    public class DebugUpdateUserUnitRequest : RequestBase<DebugUpdateUserUnitRequest, DebugUpdateUserUnitResponse>
    {
        /// <summary>
        /// The constructor takes user_unit_id, level and unit_id in that order, and the last two
        /// are both Int32, so swapped arguments still compile without error.
        /// </summary>
        [MessagePackMember(0)]
        public long user_unit_id;

        [MessagePackMember(1)]
        public Int32 level;

        [MessagePackMember(2)]
        public Int32 unit_id;

        private DebugUpdateUserUnitResponse _response;

		static DebugUpdateUserUnitRequest()
		{
			MsgPackManager.PrepareType<DebugUpdateUserUnitRequest>();
		}

        public DebugUpdateUserUnitRequest(){}

        public DebugUpdateUserUnitRequest(long user_unit_id, Int32 level, Int32 unit_id)
        {
            this.user_unit_id = user_unit_id;
            this.level = level;
            this.unit_id = unit_id;
        }

        public override string GetUrl()
        {
            return Config.ApiEndPoint + "/api/debug_update_user_unit";
        }

        /**
        * 多分使われないコルーチン
        */
        public override IEnumerator Call()
        {
            // The handler below sets the fields; until it has run, GetResponse returns null or an
            // earlier reply.
            return RpcHttpClient.Instance.SendMessage(this, (apiError, responseHeader, bytes) =>
            {
                _apiError = apiError;
                _responseHeader = responseHeader;
                _response = DebugUpdateUserUnitResponse.UnPack(bytes, GetSerializeType());
                return;
            });
        }

        public override void Call(Action<DebugUpdateUserUnitRequest> callback)
        {
            Call(callback, null);
        }

        public override void Call(Action<DebugUpdateUserUnitRequest> callback, Action<float> progressCallback)
        {
            RpcHttpClient.Instance.SendMessageCoroutine(
                this,
                (apiError, responseHeader, bytes) =>
                {
                    _apiError = apiError;
                    _responseHeader = responseHeader;
                    _response = DebugUpdateUserUnitResponse.UnPack(bytes, GetSerializeType());
                    callback(this);
                    return;
                },
                progressCallback
            );
        }

        public override Byte[] Pack()
        {
            return SerializationUtil.Pack(this, GetSerializeType());
        }

        public override DebugUpdateUserUnitResponse GetResponse()
        {
            return _response;
        }
    }

    [Serializable]
    public class DebugUpdateUserUnitResponse : MessageBase
    {
        [MessagePackMember(0)]
        public UserData user_data;

		static DebugUpdateUserUnitResponse()
		{
			MsgPackManager.PrepareType<DebugUpdateUserUnitResponse>();
		}

        public DebugUpdateUserUnitResponse(){}

        public static DebugUpdateUserUnitResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            // Returns null when the bytes are null, so in that case the callback sees a null from
            // GetResponse.
            if (bytes == null) return null;
            return SerializationUtil.Unpack<DebugUpdateUserUnitResponse>(bytes, serializeType);
        }
    }
}
