/*
 * Asks the debug_add_gem endpoint to add the item given by item_id and reads back UserData. Pack
 * serializes the request in the format from GetSerializeType, and RpcHttpClient sends it. The
 * completion lambda in either Call overload fills the request's result fields, and GetResponse
 * then returns the unpacked DebugAddGemResponse.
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
    public class DebugAddGemRequest : RequestBase<DebugAddGemRequest, DebugAddGemResponse>
    {
        /// <summary>
        /// The request's only serialized field, at MessagePack member index 0.
        /// </summary>
        [MessagePackMember(0)]
        public int item_id;

        static DebugAddGemRequest()
        {
            MsgPackManager.PrepareType<DebugAddGemRequest>();
        }

        public DebugAddGemRequest() {}
        public DebugAddGemRequest(int item_id)
        {
            this.item_id = item_id;
        }

        public override string GetUrl()
        {
            return Network.Config.ApiEndPoint + "/api/debug_add_gem";
        }

        public override IEnumerator Call()
        {
            // The IEnumerator comes straight from SendMessage; the result fields are set when its
            // completion lambda runs, not when Call returns.
            return RpcHttpClient.Instance.SendMessage(this, (apiError, responseHeader, bytes) => {
                _apiError = apiError;
                _responseHeader = responseHeader;
                _response = DebugAddGemResponse.UnPack(bytes, GetSerializeType());
            });
        }

        public override void Call(Action<DebugAddGemRequest> callback)
        {
            // Delegates to the two-argument overload with no progress callback.
            Call(callback, null);
        }

        public override void Call(Action<DebugAddGemRequest> callback, Action<float> progressCallback)
        {
            RpcHttpClient.Instance.SendMessageCoroutine(this,
                (apiError, responseHeader, bytes) => {
                    _apiError = apiError;
                    _responseHeader = responseHeader;
                    _response = DebugAddGemResponse.UnPack(bytes, GetSerializeType());
                    callback(this);
                }, progressCallback
            );
        }

        public override byte[] Pack()
        {
            // Uses the same GetSerializeType value that the Call lambdas pass to UnPack, so the
            // request and the reply are handled in one format.
            return SerializationUtil.Pack(this, GetSerializeType());
        }

        private DebugAddGemResponse _response;
        public override DebugAddGemResponse GetResponse()
        {
            return _response;
        }
    }

    [Serializable]
    public class DebugAddGemResponse : MessageBase
    {
        [MessagePackMember(0)]
        public UserData user_data;

        static DebugAddGemResponse()
        {
            MsgPackManager.PrepareType<DebugAddGemResponse>();
        }

        public DebugAddGemResponse(){}
        public static DebugAddGemResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            // Returns null for null bytes; otherwise the serializer builds the response from the
            // bytes in the given format.
            if (bytes == null)
                return null;
            return bytes.Unpack<DebugAddGemResponse>(serializeType);
        }
    }
}
