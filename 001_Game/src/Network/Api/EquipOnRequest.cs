/*
 * Sends the equip_on call: a unit id, an equipment id and a slot type, packed in that member
 * order. Callers either drive the IEnumerator from the parameterless Call or pass a callback that
 * RpcHttpClient.Instance invokes through SendMessageCoroutine. Both paths run the same completion
 * step, which saves the error, the header and the unpacked reply on this instance. GetResponse
 * only reads _response back and does not wait for the call to finish.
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
    public class EquipOnRequest : RequestBase<EquipOnRequest, EquipOnResponse>
    {
#pragma warning disable 0414, 0649

        /// <summary>
        /// Indexes 0, 1 and 2 set the wire order. Keep them in step with the fields the endpoint
        /// expects.
        /// </summary>
        [MsgPack.Serialization.MessagePackMember(0)]
        public Int64 user_unit_id;
		[MsgPack.Serialization.MessagePackMember(1)]
		public Int64 user_equipment_id;
		[MsgPack.Serialization.MessagePackMember(2)]
		public EquipmentSlotType slot_type;

#pragma warning restore 0414, 0649

        static EquipOnRequest()
        {
            MsgPackManager.PrepareType<EquipOnRequest>();
        }

        public EquipOnRequest()
        {
        }

		public EquipOnRequest(
			Int64 user_unit_id,
			Int64 user_equipment_id,
			EquipmentSlotType slot_type
		)
		{
			this.user_unit_id = user_unit_id;
			this.user_equipment_id = user_equipment_id;
			this.slot_type = slot_type;
		}

        private EquipOnResponse _response;

        public override string GetUrl()
        {
            return Config.ApiEndPoint + "/api/equip_on";
        }

        public override IEnumerator Call()
        {
            return RpcHttpClient.Instance.SendMessage(this, (apiError, responseHeader, bytes) =>
            {
                this._apiError = apiError;
                this._responseHeader = responseHeader;
                // When the transport passes null bytes, EquipOnResponse.UnPack returns null, so
                // _response stays null even though the error and header are set.
                this._response = EquipOnResponse.UnPack(bytes, GetSerializeType());
            });
        }

        public override void Call(Action<EquipOnRequest> callback)
        {
            // A null progress callback is forwarded, so callers that pass only a completion
            // callback get no progress reports.
            Call(callback, null);
        }

        public override void Call(Action<EquipOnRequest> callback, Action<float> progressCallback)
        {
            RpcHttpClient.Instance.SendMessageCoroutine(this, (apiError, responseHeader, bytes) =>
            {
                this._apiError = apiError;
                this._responseHeader = responseHeader;
                this._response = EquipOnResponse.UnPack(bytes, GetSerializeType());
                callback(this);
            }, progressCallback);
        }

        public override Byte[] Pack()
        {
            return SerializationUtil.Pack(this, GetSerializeType());
        }

        public override EquipOnResponse GetResponse()
        {
            return this._response;
        }
    }
}
