/*
 * Sends a time string to /api/debug_server_time_set and creates an empty response once reply bytes
 * arrive. Pack serializes the single time field. The string is not parsed or checked on the
 * client, so the only format rules are the ones the server applies. The response type carries no
 * data: UnPack returns null for null bytes and a new instance otherwise. The reply handler stores
 * that instance together with the API error and header before calling back.
 */
using System;
using System.Collections;
using Network.Http;
using Network.Util;
using MsgPack.Serialization;
using System.Collections.Generic;

/// <summary>
/// サーバーの日時を任意に設定する。
/// </summary>
namespace Network.Api
{
    [Serializable]
    public class DebugServerTimeSetRequest : RequestBase<DebugServerTimeSetRequest, DebugServerTimeSetResponse>
    {
        /// <summary>
        /// yyyyMMddHHmmss形式の日付か、+nn秒のように「現在時刻から任意に進める」指定
        /// </summary>
        [MessagePackMember(0)]
        public string time;

        private DebugServerTimeSetResponse _response;

		static DebugServerTimeSetRequest()
		{
			MsgPackManager.PrepareType<DebugServerTimeSetRequest>();
		}

        public DebugServerTimeSetRequest(){}

        public DebugServerTimeSetRequest(string time)
        {
            // Stored as given with no format check; for example, "+3600" is packed exactly as
            // typed.
            this.time = time;
        }

        public override string GetUrl()
        {
            return Config.ApiEndPoint + "/api/debug_server_time_set";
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
                _response = DebugServerTimeSetResponse.UnPack(bytes, GetSerializeType());
                return;
            });
        }

        public override void Call(Action<DebugServerTimeSetRequest> callback)
        {
            Call(callback, null);
        }

        public override void Call(Action<DebugServerTimeSetRequest> callback, Action<float> progressCallback)
        {
            RpcHttpClient.Instance.SendMessageCoroutine(
                this,
                (apiError, responseHeader, bytes) =>
                {
                    _apiError = apiError;
                    _responseHeader = responseHeader;
                    // The response holds no server data, so the callback can learn nothing from it
                    // beyond its presence; results come from the stored error and header.
                    _response = DebugServerTimeSetResponse.UnPack(bytes, GetSerializeType());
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

        public override DebugServerTimeSetResponse GetResponse()
        {
            return _response;
        }
    }

    [Serializable]
    public class DebugServerTimeSetResponse : MessageBase
    {
        public DebugServerTimeSetResponse(){}

        public static DebugServerTimeSetResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            if (bytes == null) return null;
            // The bytes are not read, so a non-null array of any length gives an empty instance.
            return new DebugServerTimeSetResponse();
        }
    }
}
