/*
 * Sends an array of transaction ids to purchase_transaction_status_get and reads back an array of
 * PurchaseTransactionStatus. The request packs the whole array as member 0 and is sent through
 * RpcHttpClient. The completion lambda stores the error, the header and the unpacked response on
 * the request. No code here pairs entries of status with the ids that were sent.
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
    public class PurchaseTransactionStatusGetRequest : RequestBase<PurchaseTransactionStatusGetRequest, PurchaseTransactionStatusGetResponse>
    {
        /// <summary>
        /// Member index 0; the whole array is packed as one field.
        /// </summary>
        [MessagePackMember(0)]
        public string[] transaction_ids;

        static PurchaseTransactionStatusGetRequest()
        {
            MsgPackManager.PrepareType<PurchaseTransactionStatusGetRequest>();
        }

        public PurchaseTransactionStatusGetRequest() {}
        /// <summary>
        /// Stores the array reference as given, so changes the caller makes to that array before
        /// Pack show up in the packed request.
        /// </summary>
        public PurchaseTransactionStatusGetRequest(string[] transaction_ids)
        {
            this.transaction_ids = transaction_ids;
        }

        public override string GetUrl()
        {
            return Network.Config.ApiEndPoint + "/api/purchase_transaction_status_get";
        }

        public override IEnumerator Call()
        {
            return RpcHttpClient.Instance.SendMessage(this, (apiError, responseHeader, bytes) => {
                _apiError = apiError;
                _responseHeader = responseHeader;
                // Unpacked in the same format used to pack transaction_ids.
                _response = PurchaseTransactionStatusGetResponse.UnPack(bytes, GetSerializeType());
            });
        }

        public override void Call(Action<PurchaseTransactionStatusGetRequest> callback)
        {
            Call(callback, null);
        }

        public override void Call(Action<PurchaseTransactionStatusGetRequest> callback, Action<float> progressCallback)
        {
            RpcHttpClient.Instance.SendMessageCoroutine(this,
                (apiError, responseHeader, bytes) => {
                    _apiError = apiError;
                    _responseHeader = responseHeader;
                    _response = PurchaseTransactionStatusGetResponse.UnPack(bytes, GetSerializeType());
                    // The callback fires after the fields are set, so the status array is already
                    // available through GetResponse.
                    callback(this);
                }, progressCallback
            );
        }

        public override byte[] Pack()
        {
            // Serializes transaction_ids through SerializationUtil in the GetSerializeType format.
            return SerializationUtil.Pack(this, GetSerializeType());
        }

        private PurchaseTransactionStatusGetResponse _response;
        public override PurchaseTransactionStatusGetResponse GetResponse()
        {
            return _response;
        }
    }

    [Serializable]
    public class PurchaseTransactionStatusGetResponse : MessageBase
    {
        /// <summary>
        /// Member index 0; elements are deserialized as PurchaseTransactionStatus.
        /// </summary>
        [MessagePackMember(0)]
        public PurchaseTransactionStatus[] status;

        static PurchaseTransactionStatusGetResponse()
        {
            MsgPackManager.PrepareType<PurchaseTransactionStatusGetResponse>();
        }

        public PurchaseTransactionStatusGetResponse(){}
        public static PurchaseTransactionStatusGetResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            // Returns null for null bytes, so callers must check the response before reading
            // status.
            if (bytes == null)
                return null;
            return bytes.Unpack<PurchaseTransactionStatusGetResponse>(serializeType);
        }
    }
}
