/*
 * Sends an empty request to /api/debug_do_nothing and decodes the reply's user_data. The request
 * has no fields and Pack returns a zero-length array, so only the URL sets this request apart.
 * Reply handling matches the other debug requests: the error, the header and the unpacked response
 * are stored on the instance, and then the callback, if one was given, receives it.
 */
using System;
using System.Collections;
using Network.Http;
using Network.Util;
using MsgPack.Serialization;
using System.Collections.Generic;

namespace Network.Api
{
    [Serializable]
    public class DebugDoNothingRequest : RequestBase<DebugDoNothingRequest, DebugDoNothingResponse>
    {
        private DebugDoNothingResponse _response;

        public DebugDoNothingRequest(){}

        public override string GetUrl()
        {
            return Config.ApiEndPoint + "/api/debug_do_nothing";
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
                _response = DebugDoNothingResponse.UnPack(bytes, GetSerializeType());
                return;
            });
        }

        public override void Call(Action<DebugDoNothingRequest> callback)
        {
            Call(callback, null);
        }

        public override void Call(Action<DebugDoNothingRequest> callback, Action<float> progressCallback)
        {
            RpcHttpClient.Instance.SendMessageCoroutine(
                this,
                (apiError, responseHeader, bytes) =>
                {
                    _apiError = apiError;
                    _responseHeader = responseHeader;
                    _response = DebugDoNothingResponse.UnPack(bytes, GetSerializeType());
                    callback(this);
                    return;
                },
                progressCallback
            );
        }

        public override Byte[] Pack()
        {
            // Returns a new empty array on each call; the request object itself is not serialized.
            return new byte[0];
        }

        public override DebugDoNothingResponse GetResponse()
        {
            return _response;
        }
    }

    [Serializable]
    public class DebugDoNothingResponse : MessageBase
    {
        /// <summary>
        /// The reply's only content; callers reach it through GetResponse, which is null when the
        /// reply had no bytes.
        /// </summary>
        [MessagePackMember(0)]
        public UserData user_data;

		static DebugDoNothingResponse()
		{
			// Runs once before UnPack first creates this type, preparing it with MsgPackManager.
			MsgPackManager.PrepareType<DebugDoNothingResponse>();
		}

        public DebugDoNothingResponse(){}

        public static DebugDoNothingResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            if (bytes == null) return null;
            return SerializationUtil.Unpack<DebugDoNothingResponse>(bytes, serializeType);
        }
    }
}
