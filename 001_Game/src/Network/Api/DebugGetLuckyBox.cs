/*
 * Sends a lucky_box_id to debug_get_lucky_box and reads back UserData. Each Call overload gives
 * RpcHttpClient a lambda that records the error, the header and the unpacked response on the
 * request. The request serves as both the outgoing message and the holder of its own result.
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
    public class DebugGetLuckyBoxRequest : RequestBase<DebugGetLuckyBoxRequest, DebugGetLuckyBoxResponse>
    {
        /// <summary>
        /// Member index 0; the packed body is only this id.
        /// </summary>
        [MessagePackMember(0)]
        public int lucky_box_id;

        static DebugGetLuckyBoxRequest()
        {
            MsgPackManager.PrepareType<DebugGetLuckyBoxRequest>();
        }

        public DebugGetLuckyBoxRequest() {}
        public DebugGetLuckyBoxRequest(int lucky_box_id)
        {
            this.lucky_box_id = lucky_box_id;
        }

        public override string GetUrl()
        {
            return Network.Config.ApiEndPoint + "/api/debug_get_lucky_box";
        }

        public override IEnumerator Call()
        {
            // The caller must drive the returned IEnumerator to completion before the result
            // fields hold anything.
            return RpcHttpClient.Instance.SendMessage(this, (apiError, responseHeader, bytes) => {
                _apiError = apiError;
                _responseHeader = responseHeader;
                _response = DebugGetLuckyBoxResponse.UnPack(bytes, GetSerializeType());
            });
        }

        public override void Call(Action<DebugGetLuckyBoxRequest> callback)
        {
            Call(callback, null);
        }

        public override void Call(Action<DebugGetLuckyBoxRequest> callback, Action<float> progressCallback)
        {
            // This overload returns nothing, so the caller learns of completion only through the
            // callback.
            RpcHttpClient.Instance.SendMessageCoroutine(this,
                (apiError, responseHeader, bytes) => {
                    _apiError = apiError;
                    _responseHeader = responseHeader;
                    _response = DebugGetLuckyBoxResponse.UnPack(bytes, GetSerializeType());
                    callback(this);
                }, progressCallback
            );
        }

        public override byte[] Pack()
        {
            return SerializationUtil.Pack(this, GetSerializeType());
        }

        /// <summary>
        /// Backing field for GetResponse, written only by the Call lambdas.
        /// </summary>
        private DebugGetLuckyBoxResponse _response;
        public override DebugGetLuckyBoxResponse GetResponse()
        {
            return _response;
        }
    }

    [Serializable]
    public class DebugGetLuckyBoxResponse : MessageBase
    {
        [MessagePackMember(0)]
        public UserData user_data;

        static DebugGetLuckyBoxResponse()
        {
            MsgPackManager.PrepareType<DebugGetLuckyBoxResponse>();
        }

        public DebugGetLuckyBoxResponse(){}
        public static DebugGetLuckyBoxResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            // Null input yields null; other bytes are unpacked in the format the caller passes,
            // which the Call lambdas take from GetSerializeType.
            if (bytes == null)
                return null;
            return bytes.Unpack<DebugGetLuckyBoxResponse>(serializeType);
        }
    }
}
