/*
 * Sends a purchase_id together with Apple and Google purchase data to purchase_end_transaction and
 * reads back UserData. The constructor fills all three fields, which pack at member indices 0, 1
 * and 2. RpcHttpClient sends the packed request, and the completion lambda stores the error, the
 * header and the unpacked response on the request for GetResponse.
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
    public class PurchaseEndTransactionRequest : RequestBase<PurchaseEndTransactionRequest, PurchaseEndTransactionResponse>
    {
        /// <summary>
        /// Member index 0; a string, the same type as the purchase_id returned by the
        /// start-transaction reply.
        /// </summary>
        [MessagePackMember(0)]
        public string purchase_id;

        /// <summary>
        /// Member index 1; the indices fix the order of the three fields in the packed message.
        /// </summary>
        [MessagePackMember(1)]
        public PurchaseAppleData apple_data;

        /// <summary>
        /// Member index 2, after apple_data.
        /// </summary>
        [MessagePackMember(2)]
        public PurchaseGoogleData google_data;

        static PurchaseEndTransactionRequest()
        {
            MsgPackManager.PrepareType<PurchaseEndTransactionRequest>();
        }

        public PurchaseEndTransactionRequest() {}
        /// <summary>
        /// Assigns the references as given; nothing here checks whether either store's data is
        /// null.
        /// </summary>
        public PurchaseEndTransactionRequest(string purchase_id, PurchaseAppleData apple_data, PurchaseGoogleData google_data)
        {
            this.purchase_id = purchase_id;
            this.apple_data = apple_data;
            this.google_data = google_data;
        }

        public override string GetUrl()
        {
            return Network.Config.ApiEndPoint + "/api/purchase_end_transaction";
        }

        public override IEnumerator Call()
        {
            return RpcHttpClient.Instance.SendMessage(this, (apiError, responseHeader, bytes) => {
                _apiError = apiError;
                _responseHeader = responseHeader;
                // The reply is unpacked in the same serialize type that Pack used for the request.
                _response = PurchaseEndTransactionResponse.UnPack(bytes, GetSerializeType());
            });
        }

        public override void Call(Action<PurchaseEndTransactionRequest> callback)
        {
            Call(callback, null);
        }

        public override void Call(Action<PurchaseEndTransactionRequest> callback, Action<float> progressCallback)
        {
            RpcHttpClient.Instance.SendMessageCoroutine(this,
                (apiError, responseHeader, bytes) => {
                    _apiError = apiError;
                    _responseHeader = responseHeader;
                    _response = PurchaseEndTransactionResponse.UnPack(bytes, GetSerializeType());
                    // Runs after the fields are stored, so the callback can read the updated
                    // UserData through GetResponse.
                    callback(this);
                }, progressCallback
            );
        }

        public override byte[] Pack()
        {
            return SerializationUtil.Pack(this, GetSerializeType());
        }

        private PurchaseEndTransactionResponse _response;
        public override PurchaseEndTransactionResponse GetResponse()
        {
            return _response;
        }
    }

    [Serializable]
    public class PurchaseEndTransactionResponse : MessageBase
    {
        /// <summary>
        /// The reply's only field, at member index 0.
        /// </summary>
        [MessagePackMember(0)]
        public UserData user_data;

        static PurchaseEndTransactionResponse()
        {
            MsgPackManager.PrepareType<PurchaseEndTransactionResponse>();
        }

        public PurchaseEndTransactionResponse(){}
        public static PurchaseEndTransactionResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            // A null byte array gives a null response, so a caller must check for null before
            // using user_data.
            if (bytes == null)
                return null;
            return bytes.Unpack<PurchaseEndTransactionResponse>(serializeType);
        }
    }
}
