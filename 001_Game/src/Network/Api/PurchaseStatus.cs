/*
 * Calls purchase_status with no parameters and reads one bool from the reply. Pack returns an
 * empty array, so the request carries no body fields. The completion lambdas unpack the reply into
 * PurchaseStatusResponse and store it with the error and the header for GetResponse.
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
    public class PurchaseStatusRequest : RequestBase<PurchaseStatusRequest, PurchaseStatusResponse>
    {

        /// <summary>
        /// The request has no fields, so it has only this constructor.
        /// </summary>
        public PurchaseStatusRequest() {}

        public override string GetUrl()
        {
            return Network.Config.ApiEndPoint + "/api/purchase_status";
        }

        public override IEnumerator Call()
        {
            return RpcHttpClient.Instance.SendMessage(this, (apiError, responseHeader, bytes) => {
                _apiError = apiError;
                _responseHeader = responseHeader;
                // Unpacks in the serialize type from GetSerializeType, even though Pack sent
                // nothing.
                _response = PurchaseStatusResponse.UnPack(bytes, GetSerializeType());
            });
        }

        public override void Call(Action<PurchaseStatusRequest> callback)
        {
            Call(callback, null);
        }

        public override void Call(Action<PurchaseStatusRequest> callback, Action<float> progressCallback)
        {
            RpcHttpClient.Instance.SendMessageCoroutine(this,
                (apiError, responseHeader, bytes) => {
                    _apiError = apiError;
                    _responseHeader = responseHeader;
                    _response = PurchaseStatusResponse.UnPack(bytes, GetSerializeType());
                    // Runs once the fields are stored.
                    callback(this);
                }, progressCallback
            );
        }

        public override byte[] Pack()
        {
            // A zero-length body; no serializer call is made for this request.
            return new byte[0];
        }

        private PurchaseStatusResponse _response;
        public override PurchaseStatusResponse GetResponse()
        {
            return _response;
        }
    }

    [Serializable]
    public class PurchaseStatusResponse : MessageBase
    {
        /// <summary>
        /// The only value in the reply, at member index 0; while GetResponse is null there is no
        /// value to read.
        /// </summary>
        [MessagePackMember(0)]
        public bool vaid;

        static PurchaseStatusResponse()
        {
            MsgPackManager.PrepareType<PurchaseStatusResponse>();
        }

        public PurchaseStatusResponse(){}
        public static PurchaseStatusResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            // Null bytes give a null response instead of a false flag.
            if (bytes == null)
                return null;
            return bytes.Unpack<PurchaseStatusResponse>(serializeType);
        }
    }
}
