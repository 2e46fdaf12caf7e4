/*
 * Sends a user unit id and an array of ItemSet entries to the unit_enhance endpoint. Pack
 * serializes both members under the request's serialize type. The reply bytes go to
 * UnitEnhanceResponse.UnPack with that same type, and the result is stored with the API error and
 * header on the request. Both the enumerator path and the callback path store the results the same
 * way.
 */
using System;
using System.Collections.Generic;

using Network.Util;
using MsgPack;
using MsgPack.Serialization;
using LZ4;

namespace Network.Api
{
    [Serializable]
    public class UnitEnhanceRequest : RequestBase<UnitEnhanceRequest, UnitEnhanceResponse>
    {
        [MessagePackMember(0)]
        public long user_unit_id;

        /// <summary>
        /// Packed as given at index 1; this class does not check the array for null or emptiness.
        /// </summary>
        [MessagePackMember(1)]
        public ItemSet[] items;

        private UnitEnhanceResponse _response;


        static UnitEnhanceRequest()
        {
            MsgPackManager.PrepareType<UnitEnhanceRequest>();
        }

        public UnitEnhanceRequest()
        {
        }

        /// <summary>
        /// Assigns both packed members. The parameterless constructor leaves user_unit_id at 0 and
        /// items null.
        /// </summary>
        public UnitEnhanceRequest(long user_unit_id, ItemSet[] items)
        {
            this.user_unit_id = user_unit_id;
            this.items = items;
        }

        public override string GetUrl()
        {
            return Config.ApiEndPoint + "/api/unit_enhance";
        }

        public override System.Collections.IEnumerator Call()
        {
            return Http.RpcHttpClient.Instance.SendMessage(this, (apiError, responseHeader, bytes) =>
            {
                this._apiError = apiError;
                this._responseHeader = responseHeader;
                this._response = UnitEnhanceResponse.UnPack(bytes, this.GetSerializeType());
            });
        }

        public override void Call(Action<UnitEnhanceRequest> callback)
        {
            Call(callback, null);
        }

        public override void Call(Action<UnitEnhanceRequest> callback, Action<float> progressCallback)
        {
            Http.RpcHttpClient.Instance.SendMessageCoroutine(this, (apiError, responseHeader, bytes) =>
            {
                this._apiError = apiError;
                this._responseHeader = responseHeader;
                this._response = UnitEnhanceResponse.UnPack(bytes, this.GetSerializeType());
                // The callback runs after the three fields are set, so it reads the outcome from
                // this request.
                callback(this);
            }, progressCallback);
        }

        public override byte[] Pack()
        {
            // Packs indices 0 and 1 with the serialize type that is later passed to UnPack.
            return SerializationUtil.Pack<UnitEnhanceRequest>(this, this.GetSerializeType());
        }

        public override UnitEnhanceResponse GetResponse()
        {
            return _response;
        }
    }

}
