/*
 * Sends an item_sell call that holds an array of ItemSet entries. Pack serializes the array as
 * member 0, and a Call overload delivers it through RpcHttpClient.Instance. The completion lambda
 * then records the API error and header and unpacks the reply into _response for GetResponse. The
 * response is null until that lambda has run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Network.Http;
using Network.Util;

namespace Network.Api
{
    // Request
    [Serializable]
    public class ItemSellRequest : RequestBase<ItemSellRequest, ItemSellResponse>
    {
#pragma warning disable 0414, 0649

        /// <summary>
        /// Entries are sent in array order without checks. A null or empty array reaches the
        /// endpoint as it is.
        /// </summary>
        [MsgPack.Serialization.MessagePackMember(0)]
        public ItemSet[] items;

#pragma warning restore 0414, 0649

        static ItemSellRequest()
        {
            MsgPackManager.PrepareType<ItemSellRequest>();
        }

        public ItemSellRequest()
        {
        }

		public ItemSellRequest(
			ItemSet[] items
		)
		{
			// The array is stored by reference, so later edits by the caller show up in the packed
			// request.
			this.items = items;
		}

        private ItemSellResponse _response;

        public override string GetUrl()
        {
            return Config.ApiEndPoint + "/api/item_sell";
        }

        public override IEnumerator Call()
        {
            return RpcHttpClient.Instance.SendMessage(this, (apiError, responseHeader, bytes) =>
            {
                this._apiError = apiError;
                this._responseHeader = responseHeader;
                this._response = ItemSellResponse.UnPack(bytes, GetSerializeType());
            });
        }

        public override void Call(Action<ItemSellRequest> callback)
        {
            Call(callback, null);
        }

        public override void Call(Action<ItemSellRequest> callback, Action<float> progressCallback)
        {
            RpcHttpClient.Instance.SendMessageCoroutine(this, (apiError, responseHeader, bytes) =>
            {
                this._apiError = apiError;
                this._responseHeader = responseHeader;
                this._response = ItemSellResponse.UnPack(bytes, GetSerializeType());
                callback(this);
            }, progressCallback);
        }

        public override Byte[] Pack()
        {
            return SerializationUtil.Pack(this, GetSerializeType());
        }

        public override ItemSellResponse GetResponse()
        {
            return this._response;
        }
    }
}
