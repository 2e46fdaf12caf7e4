/*
 * Asks the server to add the listed item ids in a given amount and holds the user data it sends
 * back. The request packs item_ids and amount and posts them to the debug add-items path. The
 * response is decoded inside the completion lambda, so it is only available once the send has
 * finished. The coroutine overload only stores results, while the callback overloads also hand the
 * finished request to the caller.
 */
using UnityEngine;
using System.Collections;
using Network.Http;
using Network.Util;

using MsgPack.Serialization;

namespace Network.Api
{
    [System.Serializable]
    public class DebugAddItemsRequest : RequestBase<DebugAddItemsRequest, DebugAddItemsResponse>
    {
        /// <summary>
        /// Index 0 carries the id array and index 1 the amount; the receiver relies on these
        /// positions, not on the field names.
        /// </summary>
        [MessagePackMember(0)]
        public int[] item_ids;

        [MessagePackMember(1)]
        public int amount;

        /// <summary>
        /// Remains null until a send completes with a non-null body.
        /// </summary>
        private DebugAddItemsResponse _response;

        /// <summary>
        /// Prepares the type with MsgPackManager once, before the first instance is created or
        /// packed.
        /// </summary>
        static DebugAddItemsRequest()
        {
            MsgPackManager.PrepareType<DebugAddItemsRequest>();
        }

        public DebugAddItemsRequest()
        {
        }

        /// <summary>
        /// Stores the array reference as given; it is not copied, so later edits by the caller show
        /// up in what Pack serializes.
        /// </summary>
        public DebugAddItemsRequest(int[] item_ids, int amount)
        {
            this.item_ids = item_ids;
            this.amount = amount;
        }

        public override string GetUrl()
        {
            return Config.ApiEndPoint + "/api/debug_add_items";
        }

        public override IEnumerator Call()
        {
            // The lambda only records the results; the caller must drive the returned enumerator
            // and then read GetResponse.
            return RpcHttpClient.Instance.SendMessage<DebugAddItemsRequest>(this,
                (apiError, responseHeader, bytes) =>
                {
                    _apiError = apiError;
                    _responseHeader = responseHeader;
                    _response = DebugAddItemsResponse.UnPack(bytes, this.GetSerializeType());
                }
                );
        }

        public override void Call(System.Action<DebugAddItemsRequest> callback)
        {
            Call(callback, (System.Action<float>)null);
        }

        public override void Call(System.Action<DebugAddItemsRequest> callback, System.Action<float> progressCallback)
        {
            RpcHttpClient.Instance.SendMessageCoroutine<DebugAddItemsRequest>(this,
                (apiError, responseHeader, bytes) =>
                {
                    _apiError = apiError;
                    _responseHeader = responseHeader;
                    _response = DebugAddItemsResponse.UnPack(bytes, this.GetSerializeType());

                    // Called last, after the error, header and response are stored, so the
                    // callback sees a complete result.
                    callback(this);
                },
                progressCallback
                );
        }

        /// <summary>
        /// Packs this instance in the format GetSerializeType returns; the same value is used to
        /// decode the reply.
        /// </summary>
        public override byte[] Pack()
        {
            return SerializationUtil.Pack<DebugAddItemsRequest>(this, this.GetSerializeType());
        }

        public override DebugAddItemsResponse GetResponse()
        {
            return _response;
        }
    }

    [System.Serializable]
    public class DebugAddItemsResponse : MessageBase
    {

        [MessagePackMember(0)]
		public UserData user_data;

        static DebugAddItemsResponse()
        {
            MsgPackManager.PrepareType<DebugAddItemsResponse>();
        }

        public DebugAddItemsResponse()
        {
        }

        public static DebugAddItemsResponse UnPack(byte[] bytes, SerializeType serializeType)
        {
            // Short-circuits a null body to a null response instead of passing it to the
            // deserializer.
            if (bytes == null) return null;
            return SerializationUtil.Unpack<DebugAddItemsResponse>(bytes, serializeType);
        }
    }

}
