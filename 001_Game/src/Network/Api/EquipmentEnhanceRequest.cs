/*
 * Sends an equipment_enhance request that names one piece of user equipment and an array of
 * further user equipment ids. Both are packed under indexes 0 and 1 with GetSerializeType() and
 * posted by RpcHttpClient.Instance. When the exchange finishes, the completion lambda records the
 * error and header and unpacks the reply into _response. GetResponse then returns that reply, or
 * null before completion or when the body was null.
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
    public class EquipmentEnhanceRequest : RequestBase<EquipmentEnhanceRequest, EquipmentEnhanceResponse>
    {
#pragma warning disable 0414, 0649

        [MsgPack.Serialization.MessagePackMember(0)]
        public Int64 user_equipment_id;
		/// <summary>
		/// The list is sent unchanged. This class does not check whether it includes the single id
		/// above, or whether it is null or empty.
		/// </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public Int64[] user_equipment_ids;

#pragma warning restore 0414, 0649

        static EquipmentEnhanceRequest()
        {
            MsgPackManager.PrepareType<EquipmentEnhanceRequest>();
        }

        public EquipmentEnhanceRequest()
        {
        }

		public EquipmentEnhanceRequest(
			Int64 user_equipment_id,
			Int64[] user_equipment_ids
		)
		{
			this.user_equipment_id = user_equipment_id;
			// The array is kept by reference, so it should not be changed after construction if
			// the sent list must match what was passed.
			this.user_equipment_ids = user_equipment_ids;
		}

        private EquipmentEnhanceResponse _response;

        public override string GetUrl()
        {
            return Config.ApiEndPoint + "/api/equipment_enhance";
        }

        public override IEnumerator Call()
        {
            return RpcHttpClient.Instance.SendMessage(this, (apiError, responseHeader, bytes) =>
            {
                this._apiError = apiError;
                this._responseHeader = responseHeader;
                this._response = EquipmentEnhanceResponse.UnPack(bytes, GetSerializeType());
            });
        }

        public override void Call(Action<EquipmentEnhanceRequest> callback)
        {
            Call(callback, null);
        }

        public override void Call(Action<EquipmentEnhanceRequest> callback, Action<float> progressCallback)
        {
            RpcHttpClient.Instance.SendMessageCoroutine(this, (apiError, responseHeader, bytes) =>
            {
                this._apiError = apiError;
                this._responseHeader = responseHeader;
                this._response = EquipmentEnhanceResponse.UnPack(bytes, GetSerializeType());
                // The callback is invoked even when apiError is set, so it must check the error
                // before trusting GetResponse.
                callback(this);
            }, progressCallback);
        }

        public override Byte[] Pack()
        {
            return SerializationUtil.Pack(this, GetSerializeType());
        }

        public override EquipmentEnhanceResponse GetResponse()
        {
            return this._response;
        }
    }
}
