/*
 * Sends a purchase_id to purchase_cancel. The response type has no fields and does not read the
 * reply. Its UnPack returns null for null bytes and a new empty instance for any others, so a
 * non-null GetResponse only shows that some bytes arrived. The request side follows the same pack,
 * send and store pattern as the other calls.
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
    public class PurchaseCancelRequest : RequestBase<PurchaseCancelRequest, PurchaseCancelResponse>
    {
        /// <summary>
        /// Member index 0; the only value packed into the request.
        /// </summary>
        [MessagePackMember(0)]
        public string purchase_id;

        /// <summary>
        /// Runs PrepareType once for the request type; the response type has no static constructor.
        /// </summary>
        static PurchaseCancelRequest()
        {
            MsgPackManager.PrepareType<PurchaseCancelRequest>();
        }

        public PurchaseCancelRequest() {}
        public PurchaseCancelRequest(string purchase_id)
        {
            this.purchase_id = purchase_id;
        }

        public override string GetUrl()
        {
            return Network.Config.ApiEndPoint + "/api/purchase_cancel";
        }

        public override IEnumerator Call()
        {
            return RpcHttpClient.Instance.SendMessage(this, (apiError, responseHeader, bytes) => {
                _apiError = apiError;
                _responseHeader = responseHeader;
                _response = PurchaseCancelResponse.UnPack(bytes, GetSerializeType());
            });
        }

        public override void Call(Action<PurchaseCancelRequest> callback)
        {
            Call(callback, null);
        }

        public override void Call(Action<PurchaseCancelRequest> callback, Action<float> progressCallback)
        {
            RpcHttpClient.Instance.SendMessageCoroutine(this,
                (apiError, responseHeader, bytes) => {
                    _apiError = apiError;
                    _responseHeader = responseHeader;
                    // Since UnPack ignores the content, this only records whether any reply bytes
                    // came back.
                    _response = PurchaseCancelResponse.UnPack(bytes, GetSerializeType());
                    callback(this);
                }, progressCallback
            );
        }

        public override byte[] Pack()
        {
            return SerializationUtil.Pack(this, GetSerializeType());
        }

        private PurchaseCancelResponse _response;
        public override PurchaseCancelResponse GetResponse()
        {
            return _response;
        }
    }

    [Serializable]
    public class PurchaseCancelResponse : MessageBase
    {
        public PurchaseCancelResponse(){}
        /// <summary>
        /// The bytes and serializeType are not read; the only branch is null versus non-null.
        /// </summary>
        public static PurchaseCancelResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            if (bytes == null)
                return null;
            // Returns a fresh empty object, so two successful calls never share a response
            // instance.
            return new PurchaseCancelResponse();
        }
    }
}
