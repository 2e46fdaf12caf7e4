/*
 * Sends an offset in seconds to /api/debug_server_time_offset_set and builds a response object
 * that has no fields. Pack serializes offset_seconds, but the response's UnPack ignores the reply
 * content: it returns null for null bytes and a new empty instance otherwise. GetResponse can
 * therefore only tell a caller whether bytes arrived, and anything more comes from the stored API
 * error and header.
 */
using System;
using System.Collections;
using Network.Http;
using Network.Util;
using MsgPack.Serialization;
using System.Collections.Generic;

/// <summary>
/// サーバーの日時に、時差（オフセット＝秒）分のオフセットをつける
/// 負数を指定することにより、昔の日時を指定することもできます
/// 2015/11/22
/// </summary>
namespace Network.Api
{
    [Serializable]
    public class DebugServerTimeOffsetSetRequest : RequestBase<DebugServerTimeOffsetSetRequest, DebugServerTimeOffsetSetResponse>
    {
        /// <summary>
        /// Int32 seconds, which covers about 68 years either way; for example, 86400 shifts the
        /// time forward one day and -3600 shifts it back one hour.
        /// </summary>
        [MessagePackMember(0)]
        public Int32 offset_seconds;

        private DebugServerTimeOffsetSetResponse _response;

		static DebugServerTimeOffsetSetRequest()
		{
			MsgPackManager.PrepareType<DebugServerTimeOffsetSetRequest>();
		}

        public DebugServerTimeOffsetSetRequest(){}

        public DebugServerTimeOffsetSetRequest(Int32 offset_seconds)
        {
            this.offset_seconds = offset_seconds;
        }

        public override string GetUrl()
        {
            return Config.ApiEndPoint + "/api/debug_server_time_offset_set";
        }

        /**
        * 多分使われないコルーチン
        */
        public override IEnumerator Call()
        {
            return RpcHttpClient.Instance.SendMessage(this, (apiError, responseHeader, bytes) =>
            {
                _apiError = apiError;
                _responseHeader = responseHeader;
                _response = DebugServerTimeOffsetSetResponse.UnPack(bytes, GetSerializeType());
                return;
            });
        }

        public override void Call(Action<DebugServerTimeOffsetSetRequest> callback)
        {
            Call(callback, null);
        }

        public override void Call(Action<DebugServerTimeOffsetSetRequest> callback, Action<float> progressCallback)
        {
            RpcHttpClient.Instance.SendMessageCoroutine(
                this,
                (apiError, responseHeader, bytes) =>
                {
                    _apiError = apiError;
                    _responseHeader = responseHeader;
                    // Produces a marker object rather than parsed data, so a non-null GetResponse
                    // only means that bytes were received.
                    _response = DebugServerTimeOffsetSetResponse.UnPack(bytes, GetSerializeType());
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

        public override DebugServerTimeOffsetSetResponse GetResponse()
        {
            return _response;
        }
    }

    [Serializable]
    public class DebugServerTimeOffsetSetResponse : MessageBase
    {
        public DebugServerTimeOffsetSetResponse(){}

        public static DebugServerTimeOffsetSetResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            // Any non-null byte array, even an empty one, yields a new empty instance, because the
            // bytes are not decoded.
            if (bytes == null) return null;
            return new DebugServerTimeOffsetSetResponse();
        }
    }
}
