/*
 * Sends a user_id to debug_signup and reads an auth_code string from the reply. The request packs
 * itself and is sent through RpcHttpClient. Either Call overload stores the outcome on the
 * request, and after that GetResponse returns the unpacked DebugSignupResponse or null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Network.Util;
using MsgPack.Serialization;
using ApiError = Network.ApiError;
using Network.Http;

namespace Network.Api
{
    [Serializable]
    public class DebugSignupRequest : RequestBase<DebugSignupRequest, DebugSignupResponse>
    {
        /// <summary>
        /// A 64-bit id at member index 0.
        /// </summary>
        [MessagePackMember(0)]
        public long user_id;

        /// <summary>
        /// The static constructor guarantees PrepareType runs for this type before any instance
        /// exists.
        /// </summary>
        static DebugSignupRequest()
        {
            MsgPackManager.PrepareType<DebugSignupRequest>();
        }

        public DebugSignupRequest() {}
        public DebugSignupRequest(long user_id)
        {
            this.user_id = user_id;
        }

        public override string GetUrl()
        {
            return Network.Config.ApiEndPoint + "/api/debug_signup";
        }

        public override IEnumerator Call()
        {
            // The lambda records the outcome; GetResponse stays null until the returned
            // IEnumerator has run far enough for SendMessage to invoke it.
            return RpcHttpClient.Instance.SendMessage(this, (apiError, responseHeader, bytes) => {
                _apiError = apiError;
                _responseHeader = responseHeader;
                _response = DebugSignupResponse.UnPack(bytes, GetSerializeType());
            });
        }

        public override void Call(Action<DebugSignupRequest> callback)
        {
            Call(callback, null);
        }

        public override void Call(Action<DebugSignupRequest> callback, Action<float> progressCallback)
        {
            RpcHttpClient.Instance.SendMessageCoroutine(this,
                (apiError, responseHeader, bytes) => {
                    _apiError = apiError;
                    _responseHeader = responseHeader;
                    _response = DebugSignupResponse.UnPack(bytes, GetSerializeType());
                    // Invoked last, after the error, header and response are stored, so the
                    // callback sees a complete result.
                    callback(this);
                }, progressCallback
            );
        }

        public override byte[] Pack()
        {
            return SerializationUtil.Pack(this, GetSerializeType());
        }

        private DebugSignupResponse _response;
        public override DebugSignupResponse GetResponse()
        {
            return _response;
        }
    }

    [Serializable]
    public class DebugSignupResponse : MessageBase
    {
        /// <summary>
        /// The only value in the reply, at member index 0.
        /// </summary>
        [MessagePackMember(0)]
        public string auth_code;

        static DebugSignupResponse()
        {
            MsgPackManager.PrepareType<DebugSignupResponse>();
        }

        public DebugSignupResponse(){}
        public static DebugSignupResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            // Null bytes short-circuit to null before the serializer is reached.
            if (bytes == null)
                return null;
            return bytes.Unpack<DebugSignupResponse>(serializeType);
        }
    }
}
