/*
 * Requests a swap between two equipment slots of one unit via equip_swap. The three fields are
 * packed as members 0 to 2 with the request's serialize type and posted by RpcHttpClient.Instance.
 * The completion lambda, shared in form by both Call paths, stores the API error, the response
 * header and the unpacked EquipSwapResponse. The reply is then read through GetResponse, which
 * stays null until the lambda has run or when the body was null.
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
    public class EquipSwapRequest : RequestBase<EquipSwapRequest, EquipSwapResponse>
    {
#pragma warning disable 0414, 0649

        [MsgPack.Serialization.MessagePackMember(0)]
        public Int64 user_unit_id;
		/// <summary>
		/// The two slots are sent as separate members 1 and 2. Nothing here checks that they
		/// differ, so equal values go out exactly as given.
		/// </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public EquipmentSlotType slot_type_1;
		[MsgPack.Serialization.MessagePackMember(2)]
		public EquipmentSlotType slot_type_2;

#pragma warning restore 0414, 0649

        static EquipSwapRequest()
        {
            MsgPackManager.PrepareType<EquipSwapRequest>();
        }

        public EquipSwapRequest()
        {
        }

		public EquipSwapRequest(
			Int64 user_unit_id,
			EquipmentSlotType slot_type_1,
			EquipmentSlotType slot_type_2
		)
		{
			this.user_unit_id = user_unit_id;
			this.slot_type_1 = slot_type_1;
			this.slot_type_2 = slot_type_2;
		}

        private EquipSwapResponse _response;

        public override string GetUrl()
        {
            return Config.ApiEndPoint + "/api/equip_swap";
        }

        public override IEnumerator Call()
        {
            return RpcHttpClient.Instance.SendMessage(this, (apiError, responseHeader, bytes) =>
            {
                this._apiError = apiError;
                this._responseHeader = responseHeader;
                // The reply is unpacked with the same serialize type that Pack used, so both
                // directions stay in one format.
                this._response = EquipSwapResponse.UnPack(bytes, GetSerializeType());
            });
        }

        public override void Call(Action<EquipSwapRequest> callback)
        {
            Call(callback, null);
        }

        public override void Call(Action<EquipSwapRequest> callback, Action<float> progressCallback)
        {
            RpcHttpClient.Instance.SendMessageCoroutine(this, (apiError, responseHeader, bytes) =>
            {
                this._apiError = apiError;
                this._responseHeader = responseHeader;
                this._response = EquipSwapResponse.UnPack(bytes, GetSerializeType());
                // The request itself is passed to the callback, which reads the result through
                // GetResponse.
                callback(this);
            }, progressCallback);
        }

        public override Byte[] Pack()
        {
            return SerializationUtil.Pack(this, GetSerializeType());
        }

        public override EquipSwapResponse GetResponse()
        {
            return this._response;
        }
    }
}
