/*
 * Posts a list of user equipment ids to equipment_sell. The single array field is packed as member
 * 0 and sent by RpcHttpClient.Instance through either Call overload. The completion step saves the
 * error and header and unpacks the body into an EquipmentSellResponse, which GetResponse returns.
 * Before that step runs, GetResponse yields null.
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
    public class EquipmentSellRequest : RequestBase<EquipmentSellRequest, EquipmentSellResponse>
    {
#pragma warning disable 0414, 0649

        /// <summary>
        /// A null or empty array, or one with repeated ids, is packed as is. This class does no
        /// filtering.
        /// </summary>
        [MsgPack.Serialization.MessagePackMember(0)]
        public Int64[] user_equipment_ids;

#pragma warning restore 0414, 0649

        static EquipmentSellRequest()
        {
            MsgPackManager.PrepareType<EquipmentSellRequest>();
        }

        public EquipmentSellRequest()
        {
        }

		public EquipmentSellRequest(
			Int64[] user_equipment_ids
		)
		{
			// The caller's array is stored by reference and not copied.
			this.user_equipment_ids = user_equipment_ids;
		}

        private EquipmentSellResponse _response;

        public override string GetUrl()
        {
            return Config.ApiEndPoint + "/api/equipment_sell";
        }

        public override IEnumerator Call()
        {
            return RpcHttpClient.Instance.SendMessage(this, (apiError, responseHeader, bytes) =>
            {
                this._apiError = apiError;
                this._responseHeader = responseHeader;
                this._response = EquipmentSellResponse.UnPack(bytes, GetSerializeType());
            });
        }

        public override void Call(Action<EquipmentSellRequest> callback)
        {
            Call(callback, null);
        }

        public override void Call(Action<EquipmentSellRequest> callback, Action<float> progressCallback)
        {
            RpcHttpClient.Instance.SendMessageCoroutine(this, (apiError, responseHeader, bytes) =>
            {
                this._apiError = apiError;
                this._responseHeader = responseHeader;
                this._response = EquipmentSellResponse.UnPack(bytes, GetSerializeType());
                callback(this);
            }, progressCallback);
        }

        public override Byte[] Pack()
        {
            return SerializationUtil.Pack(this, GetSerializeType());
        }

        public override EquipmentSellResponse GetResponse()
        {
            return this._response;
        }
    }
}
