/*
 * Uploads an array of JSON strings to /api/debug_save_log and receives, in log_ids, the ids the
 * server assigned to them. Each string is sent as an opaque element of jsons, and nothing here
 * parses or validates the JSON. The request serializes itself and is sent through
 * RpcHttpClient.Instance. The reply handler stores the error, the header and the unpacked response
 * before the optional callback receives this instance.
 */
using System;
using System.Collections;
using Network.Http;
using Network.Util;
using MsgPack.Serialization;
using System.Collections.Generic;

/// <summary>
/// json形式のログを保存する。
/// 2015/11/27
/// </summary>
namespace Network.Api
{
    [Serializable]
    public class DebugSaveLogRequest : RequestBase<DebugSaveLogRequest, DebugSaveLogResponse>
    {
        /// <summary>
        /// The strings are packed unchanged, with no JSON check on the client.
        /// </summary>
        [MessagePackMember(0)]
        public string[] jsons;

        private DebugSaveLogResponse _response;

		static DebugSaveLogRequest()
		{
			MsgPackManager.PrepareType<DebugSaveLogRequest>();
		}

        public DebugSaveLogRequest(){}

        public DebugSaveLogRequest(string[] jsons)
        {
            this.jsons = jsons;
        }

        public override string GetUrl()
        {
            return Config.ApiEndPoint + "/api/debug_save_log";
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
                _response = DebugSaveLogResponse.UnPack(bytes, GetSerializeType());
                return;
            });
        }

        public override void Call(Action<DebugSaveLogRequest> callback)
        {
            Call(callback, null);
        }

        public override void Call(Action<DebugSaveLogRequest> callback, Action<float> progressCallback)
        {
            RpcHttpClient.Instance.SendMessageCoroutine(
                this,
                (apiError, responseHeader, bytes) =>
                {
                    _apiError = apiError;
                    _responseHeader = responseHeader;
                    // A caller that matches log_ids to jsons by index should check both the
                    // response and each id for null before using them.
                    _response = DebugSaveLogResponse.UnPack(bytes, GetSerializeType());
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

        public override DebugSaveLogResponse GetResponse()
        {
            return _response;
        }
    }

    [Serializable]
    public class DebugSaveLogResponse : MessageBase
    {
        /// <summary>
        /// mongoDBの_id (リクエストのjsonsと同じ順序でつけて返す。保存に失敗したものはnull) 
        /// </summary>
        [MessagePackMember(0)]
        public string[] log_ids;
        /// <summary>
        /// Prepares the response type with MsgPackManager once, before UnPack first deserializes
        /// it.
        /// </summary>
        static DebugSaveLogResponse()
		{
			MsgPackManager.PrepareType<DebugSaveLogResponse>();
		}

        public DebugSaveLogResponse(){}

        public static DebugSaveLogResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            // Null bytes give a null response, which is distinct from a response whose log_ids
            // contain nulls for failed saves.
            if (bytes == null) return null;
            return SerializationUtil.Unpack<DebugSaveLogResponse>(bytes, serializeType);
        }
    }
}
