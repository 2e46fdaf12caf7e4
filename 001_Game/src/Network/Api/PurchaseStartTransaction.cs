/*
 * Sends an item_id and an is_restore flag to purchase_start_transaction and reads back a
 * purchase_id string. The request packs both fields in member order, and RpcHttpClient sends it. A
 * completion lambda stores the error, the header and the unpacked response on the request. The
 * returned purchase_id is a string, the same type that the cancel and end-transaction requests
 * send.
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
    public class PurchaseStartTransactionRequest : RequestBase<PurchaseStartTransactionRequest, PurchaseStartTransactionResponse>
    {
        /// <summary>
        /// Member index 0.
        /// </summary>
        [MessagePackMember(0)]
        public int item_id;

        /// <summary>
        /// Member index 1, packed after item_id; the order is set by these indices.
        /// </summary>
        [MessagePackMember(1)]
        public bool is_restore;

        static PurchaseStartTransactionRequest()
        {
            MsgPackManager.PrepareType<PurchaseStartTransactionRequest>();
        }

        public PurchaseStartTransactionRequest() {}
        /// <summary>
        /// Both values are required by this constructor; the parameterless one leaves 0 and false.
        /// </summary>
        public PurchaseStartTransactionRequest(int item_id, bool is_restore)
        {
            this.item_id = item_id;
            this.is_restore = is_restore;
        }

        public override string GetUrl()
        {
            return Network.Config.ApiEndPoint + "/api/purchase_start_transaction";
        }

        public override IEnumerator Call()
        {
            return RpcHttpClient.Instance.SendMessage(this, (apiError, responseHeader, bytes) => {
                _apiError = apiError;
                _responseHeader = responseHeader;
                // When the reply bytes are null, _response stays null and no purchase_id is
                // available.
                _response = PurchaseStartTransactionResponse.UnPack(bytes, GetSerializeType());
            });
        }

        public override void Call(Action<PurchaseStartTransactionRequest> callback)
        {
            Call(callback, null);
        }

        public override void Call(Action<PurchaseStartTransactionRequest> callback, Action<float> progressCallback)
        {
            RpcHttpClient.Instance.SendMessageCoroutine(this,
                (apiError, responseHeader, bytes) => {
                    _apiError = apiError;
                    _responseHeader = responseHeader;
                    _response = PurchaseStartTransactionResponse.UnPack(bytes, GetSerializeType());
                    // The callback receives the request itself; the purchase_id is read from
                    // GetResponse inside it.
                    callback(this);
                }, progressCallback
            );
        }

        public override byte[] Pack()
        {
            return SerializationUtil.Pack(this, GetSerializeType());
        }

        private PurchaseStartTransactionResponse _response;
        public override PurchaseStartTransactionResponse GetResponse()
        {
            return _response;
        }
    }

    [Serializable]
    public class PurchaseStartTransactionResponse : MessageBase
    {
        /// <summary>
        /// The reply's only field, at member index 0.
        /// </summary>
        [MessagePackMember(0)]
        public string purchase_id;

        static PurchaseStartTransactionResponse()
        {
            MsgPackManager.PrepareType<PurchaseStartTransactionResponse>();
        }

        public PurchaseStartTransactionResponse(){}
        public static PurchaseStartTransactionResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            // Null bytes return null before the serializer is reached.
            if (bytes == null)
                return null;
            return bytes.Unpack<PurchaseStartTransactionResponse>(serializeType);
        }
    }
}
