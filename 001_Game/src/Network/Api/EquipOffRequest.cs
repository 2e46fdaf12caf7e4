/*
 * Builds, sends and reads back the equip_off call, which carries a unit id and one slot type. Pack
 * serializes the fields with GetSerializeType(), and either Call overload hands the request to
 * RpcHttpClient.Instance. When the reply arrives, a lambda stores the error and header in
 * base-class fields and unpacks the body into _response. GetResponse returns that value, so it is
 * null until the coroutine ends or the callback runs.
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
    public class EquipOffRequest : RequestBase<EquipOffRequest, EquipOffResponse>
    {
#pragma warning disable 0414, 0649

        /// <summary>
        /// The MessagePackMember index fixes each field's slot in the packed message, so
        /// renumbering or reordering fields changes what the endpoint receives.
        /// </summary>
        [MsgPack.Serialization.MessagePackMember(0)]
        public Int64 user_unit_id;
		[MsgPack.Serialization.MessagePackMember(1)]
		public EquipmentSlotType slot_type;

#pragma warning restore 0414, 0649

        /// <summary>
        /// Runs once for this type before its first use, so the type is prepared with
        /// MsgPackManager before any instance can be packed.
        /// </summary>
        static EquipOffRequest()
        {
            MsgPackManager.PrepareType<EquipOffRequest>();
        }

        public EquipOffRequest()
        {
        }

		public EquipOffRequest(
			Int64 user_unit_id,
			EquipmentSlotType slot_type
		)
		{
			this.user_unit_id = user_unit_id;
			this.slot_type = slot_type;
		}

        private EquipOffResponse _response;

        public override string GetUrl()
        {
            return Config.ApiEndPoint + "/api/equip_off";
        }

        public override IEnumerator Call()
        {
            return RpcHttpClient.Instance.SendMessage(this, (apiError, responseHeader, bytes) =>
            {
                this._apiError = apiError;
                this._responseHeader = responseHeader;
                this._response = EquipOffResponse.UnPack(bytes, GetSerializeType());
            });
        }

        public override void Call(Action<EquipOffRequest> callback)
        {
            Call(callback, null);
        }

        public override void Call(Action<EquipOffRequest> callback, Action<float> progressCallback)
        {
            RpcHttpClient.Instance.SendMessageCoroutine(this, (apiError, responseHeader, bytes) =>
            {
                this._apiError = apiError;
                this._responseHeader = responseHeader;
                this._response = EquipOffResponse.UnPack(bytes, GetSerializeType());
                // The callback fires only after all three fields are set, so it can read
                // GetResponse and the stored error directly.
                callback(this);
            }, progressCallback);
        }

        public override Byte[] Pack()
        {
            return SerializationUtil.Pack(this, GetSerializeType());
        }

        public override EquipOffResponse GetResponse()
        {
            return this._response;
        }
    }
}
