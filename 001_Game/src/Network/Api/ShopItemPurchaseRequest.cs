/*
 * Sends a shop purchase to the shop_item_purchase endpoint and keeps the reply. The purchase is a
 * shop_item_id, a price_value and an optional array of user equipment ids. Pack serializes the
 * three fields, and Call sends them through RpcHttpClient.Instance. The response handler stores
 * the error, the header and the decoded ShopItemPurchaseResponse for GetResponse to return.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MsgPack.Serialization;
using Network.Http;
using Network.Util;
using UnityEngine;

namespace Network.Api
{
    [Serializable]
    public class ShopItemPurchaseRequest : RequestBase<ShopItemPurchaseRequest, ShopItemPurchaseResponse>
    {
        /// <summary>
        /// Runs MsgPackManager.PrepareType once, before the type is used.
        /// </summary>
        static ShopItemPurchaseRequest()
        {
            MsgPackManager.PrepareType<ShopItemPurchaseRequest>();
        }


        [MessagePackMember(0)]
        public int shop_item_id;
        [MessagePackMember(1)]
        public int price_value;
        /// <summary>
        /// Packed at position 2 even when null. For example, new ShopItemPurchaseRequest(5, 100)
        /// leaves this field null, and the null is still serialized.
        /// </summary>
        [MessagePackMember(2)]
        public long[] user_equipment_ids;
        public ShopItemPurchaseRequest() {
        }
        /// <summary>
        /// user_equipment_ids defaults to null. When an array is given, its reference is kept, not
        /// a copy.
        /// </summary>
        public ShopItemPurchaseRequest(int shop_item_id, int price_value, long[] user_equipment_ids = null)
        {
            this.shop_item_id = shop_item_id;
            this.price_value = price_value;
            this.user_equipment_ids = user_equipment_ids;
        }

        public override string GetUrl()
        {
            var url = Config.ApiEndPoint + "/api/shop_item_purchase";
            return url;
        }

        public override IEnumerator Call()
        {
            // Returns SendMessage's enumerator with no progress callback. GetResponse stays null
            // until the handler runs.
            return RpcHttpClient.Instance.SendMessage(this, (global::Network.ApiError apiError, ResponseHeader responseHeader, byte[] bytes) =>
            {
                _apiError = apiError;
                _responseHeader = responseHeader;
                _response = ShopItemPurchaseResponse.UnPack(bytes, GetSerializeType());

            }, null);

        }

        public override void Call(Action<ShopItemPurchaseRequest> callback)
        {
            // Forwards with a null progress callback.
            Call(callback, null);
        }

        public override void Call(Action<ShopItemPurchaseRequest> callback, Action<float> progressCallback)
        {
            RpcHttpClient.Instance.SendMessageCoroutine(this, (global::Network.ApiError apiError, ResponseHeader responseHeader, byte[] bytes) =>
            {
                _apiError = apiError;
                _responseHeader = responseHeader;
                _response = ShopItemPurchaseResponse.UnPack(bytes, GetSerializeType());

                // Runs after the fields are stored; it must not be null.
                callback(this);

            }, progressCallback);

        }


        public override byte[] Pack()
        {
            // Packs all three members in index order with GetSerializeType().
            return SerializationUtil.Pack(this, GetSerializeType());
        }


        private ShopItemPurchaseResponse _response;

        public override ShopItemPurchaseResponse GetResponse()
        {
            return _response;
        }

    }
}
