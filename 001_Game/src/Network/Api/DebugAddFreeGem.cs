/*
 * Sends an integer amount to the debug_add_free_gem endpoint and turns the reply bytes into a
 * response that holds UserData. The request packs itself with SerializationUtil and hands itself
 * to RpcHttpClient. A completion lambda then stores the error, the header and the unpacked
 * response on the request, and GetResponse reads the response from there. Both types call
 * MsgPackManager.PrepareType from a static constructor before first use.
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
    public class DebugAddFreeGemRequest : RequestBase<DebugAddFreeGemRequest, DebugAddFreeGemResponse>
    {
        /// <summary>
        /// Member index 0 in the MessagePack order, and the only value the packed request carries.
        /// </summary>
        [MessagePackMember(0)]
        public int amount;

        /// <summary>
        /// A static constructor runs once, before the first instance or static member is used, so
        /// PrepareType has run before any Pack call on this type.
        /// </summary>
        static DebugAddFreeGemRequest()
        {
            MsgPackManager.PrepareType<DebugAddFreeGemRequest>();
        }

        public DebugAddFreeGemRequest() {}
        public DebugAddFreeGemRequest(int amount)
        {
            this.amount = amount;
        }

        public override string GetUrl()
        {
            return Network.Config.ApiEndPoint + "/api/debug_add_free_gem";
        }

        public override IEnumerator Call()
        {
            // The lambda writes the inherited _apiError and _responseHeader plus _response; until
            // it runs, GetResponse returns null.
            return RpcHttpClient.Instance.SendMessage(this, (apiError, responseHeader, bytes) => {
                _apiError = apiError;
                _responseHeader = responseHeader;
                _response = DebugAddFreeGemResponse.UnPack(bytes, GetSerializeType());
            });
        }

        public override void Call(Action<DebugAddFreeGemRequest> callback)
        {
            Call(callback, null);
        }

        public override void Call(Action<DebugAddFreeGemRequest> callback, Action<float> progressCallback)
        {
            RpcHttpClient.Instance.SendMessageCoroutine(this,
                (apiError, responseHeader, bytes) => {
                    _apiError = apiError;
                    _responseHeader = responseHeader;
                    _response = DebugAddFreeGemResponse.UnPack(bytes, GetSerializeType());
                    // The callback fires only after all three fields are set, so it can read the
                    // error and GetResponse from the request it receives.
                    callback(this);
                }, progressCallback
            );
        }

        public override byte[] Pack()
        {
            return SerializationUtil.Pack(this, GetSerializeType());
        }

        private DebugAddFreeGemResponse _response;
        public override DebugAddFreeGemResponse GetResponse()
        {
            return _response;
        }
    }

    [Serializable]
    public class DebugAddFreeGemResponse : MessageBase
    {
        [MessagePackMember(0)]
        public UserData user_data;

        static DebugAddFreeGemResponse()
        {
            MsgPackManager.PrepareType<DebugAddFreeGemResponse>();
        }

        public DebugAddFreeGemResponse(){}
        public static DebugAddFreeGemResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            // Null bytes give a null response, so GetResponse can still be null after the call
            // completes.
            if (bytes == null)
                return null;
            return bytes.Unpack<DebugAddFreeGemResponse>(serializeType);
        }
    }
}
