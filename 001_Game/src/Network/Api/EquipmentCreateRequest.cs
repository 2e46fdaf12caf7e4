/*
 * Asks the equipment_create endpoint to make equipment from a recipe id and a list of user
 * equipment ids. Pack serializes both fields, and a Call overload sends the request through
 * RpcHttpClient.Instance, by iterator or by callback. On completion, the error and header go into
 * base-class fields and the body becomes an EquipmentCreateResponse that GetResponse hands back.
 * Until then, or when no body arrived, GetResponse returns null.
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
    public class EquipmentCreateRequest : RequestBase<EquipmentCreateRequest, EquipmentCreateResponse>
    {
#pragma warning disable 0414, 0649

        [MsgPack.Serialization.MessagePackMember(0)]
        public Int32 recipe_id;
		/// <summary>
		/// The array goes out exactly as held. A null or empty array is not rejected here, and
		/// duplicate ids are not removed.
		/// </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public Int64[] user_equipment_ids;

#pragma warning restore 0414, 0649

        static EquipmentCreateRequest()
        {
            MsgPackManager.PrepareType<EquipmentCreateRequest>();
        }

        public EquipmentCreateRequest()
        {
        }

		public EquipmentCreateRequest(
			Int32 recipe_id,
			Int64[] user_equipment_ids
		)
		{
			this.recipe_id = recipe_id;
			// Only the array reference is stored, so changes the caller makes to that array before
			// Pack runs appear in the packed message.
			this.user_equipment_ids = user_equipment_ids;
		}

        private EquipmentCreateResponse _response;

        public override string GetUrl()
        {
            return Config.ApiEndPoint + "/api/equipment_create";
        }

        public override IEnumerator Call()
        {
            return RpcHttpClient.Instance.SendMessage(this, (apiError, responseHeader, bytes) =>
            {
                this._apiError = apiError;
                this._responseHeader = responseHeader;
                this._response = EquipmentCreateResponse.UnPack(bytes, GetSerializeType());
            });
        }

        public override void Call(Action<EquipmentCreateRequest> callback)
        {
            Call(callback, null);
        }

        public override void Call(Action<EquipmentCreateRequest> callback, Action<float> progressCallback)
        {
            RpcHttpClient.Instance.SendMessageCoroutine(this, (apiError, responseHeader, bytes) =>
            {
                this._apiError = apiError;
                this._responseHeader = responseHeader;
                this._response = EquipmentCreateResponse.UnPack(bytes, GetSerializeType());
                callback(this);
            }, progressCallback);
        }

        public override Byte[] Pack()
        {
            return SerializationUtil.Pack(this, GetSerializeType());
        }

        public override EquipmentCreateResponse GetResponse()
        {
            return this._response;
        }
    }
}
